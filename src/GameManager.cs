/*
 * Runs one brick-breaker level. Start loads the stored current level through LevelsManager,
 * applies boosts bought earlier from PlayerPrefs flags, and spawns a ball parked on the paddle.
 * Update runs a small state machine: a key press or touch launches the ball, zero bricks saves
 * progress and sets Won, and a negative LimitLevel clears the balls and sets Lose. The public
 * collision handlers are each given the object hit, and they change Score, bricksNumber,
 * CountBalls and LimitLevel, spawn bonus pickups and score popups, and start timed effects through
 * Invoke. The ball field, CountBalls and the paddle size flags are shared by all these paths.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    public enum GameState
    {
        Start,
        Playing,
        Won,
        Lose,
        LostAllLives,
        Pause,
        Again
    }

    /// <summary>
    /// Only Start, Playing and Again have cases in Update, so in any other state Update does
    /// nothing.
    /// </summary>
    public GameState CurrentGameState;
    
    public GameObject ballInstance;
    public GameObject paddle;
    /// <summary>
    /// The tracked ball. It can be null once destroyed, so several methods look it up again by the
    /// "Ball" tag before using it.
    /// </summary>
    public GameObject ball;
    public GameObject BStar;
    public GameObject BSuperStar;
    public GameObject BFireball;
    public GameObject BScale;
    public GameObject BSrink;
    public GameObject BLive;

    /// <summary>
    /// Its TextMesh text is set just before each Instantiate, so the new copy shows that number.
    /// </summary>
    public GameObject ScoreAnimation;

    public Sprite BBall;

    public int Score=0;

    /// <summary>
    /// Set from LevelsManager.SumBricks. Only destroying a plain brick in BallCollider lowers it,
    /// and Update treats exactly 0 as a win.
    /// </summary>
    public int bricksNumber;
    public int startBricks;

    public int maxLevel;


    private GameObject[] allBricks;
    /// <summary>
    /// Set by the first Start to run. A later GameManager whose Start finds it already set returns
    /// at once and does no setup.
    /// </summary>
    public static GameManager Instance { get; set; }


    private bool paddleIsLarge = false;
    private bool paddleIsSmall = false;

    /// <summary>
    /// The number of balls in play. CreateBall resets it to 1, a Live pickup adds one, and each
    /// ball reaching the floor takes one away.
    /// </summary>
    public int CountBalls;

    void Start()
    {
        if (Instance != null)
            return;
        Instance = this;

        CurrentGameState = GameState.Start;
        int currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        // A missing key reads as 0. Level 1 is played and stored, so later reads of CurrentLevel
        // start from level 1.
        if (currentLevel == 0)
        {
            currentLevel = 1;
            PlayerPrefs.SetInt("CurrentLevel", 1);
        }
         // The level is loaded first, so the brick search by tag and SumBricks below reflect it.
         LevelsManager.Instance.GetLevel(currentLevel);
        
        allBricks = GameObject.FindGameObjectsWithTag("Brick");
        bricksNumber = LevelsManager.Instance.SumBricks;
        startBricks = bricksNumber;
        print(bricksNumber);
       
       // With the Paddle boost the level starts with a large paddle. Otherwise a normal-size reset
       // is scheduled with no delay.
       if(PlayerPrefs.GetInt("Paddle") == 1){
        PaddleLarge();
       }else{
            Invoke("ReturnPaddleScale",0);
      }
       // The ball is made before the fireball boost sets it on fire.
       CreateBall();
       if(PlayerPrefs.GetInt("Fireball") == 1){
           ball.GetComponent<BallScript>().SetFireBall(true);
           becomeBrickToTrigger(true);
       }
       // The Limit boost is used up here: its flag is cleared and the level gets 5 more paddle
       // hits.
       if(PlayerPrefs.GetInt("Limit") == 1){
           PlayerPrefs.SetInt("Limit",0);
           LevelsManager.Instance.LimitLevel += 5;
       }

    }


    void Update()
    {
        switch (CurrentGameState)
        {
            case GameState.Start:
                if (Input.GetKeyDown(KeyCode.Space))
                    StartGame();

                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        StartGame();
                    }
                }
                break;
            case GameState.Playing:
                // SaveLevel runs only once, because the state then leaves Playing.
                if (bricksNumber  == 0)
                {
                    SaveLevel();
                    CurrentGameState = GameState.Won;
                }

                // LimitLevel drops on each paddle hit. At 0 the game goes on, and the next hit
                // makes it -1, which loses. Since this check runs after the win check, Lose
                // replaces Won if both are true in the same frame.
                if(LevelsManager.Instance.LimitLevel < 0){
                    GameObject[] removeBalls = GameObject.FindGameObjectsWithTag("Ball");
                    foreach (var removeBall in removeBalls)
                    {
                        Destroy(removeBall);
                    }
                    CurrentGameState = GameState.Lose;
                }
                break;
            // Only a touch moves the game on here: it returns to Start, and the next completed
            // touch launches the ball.
            case GameState.Again:
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        CurrentGameState = GameState.Start;
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Frees the ball from the paddle and hands it to physics. Boost flags are cleared at launch so
    /// the next level load doesn't apply them again. Fire ends after 10 s and the large paddle
    /// after 35 s.
    /// </summary>
    void StartGame()
    {
        ball.GetComponent<BallScript>().StartBall();
        ball.GetComponent<Rigidbody2D>().isKinematic = false;
        ball.transform.parent = null;
        CurrentGameState = GameState.Playing;
        if (PlayerPrefs.GetInt("Fireball") == 1)
        {
            PlayerPrefs.SetInt("Fireball",0);
            Invoke("ChangeFireBalls",10);
        }
         if (PlayerPrefs.GetInt("Paddle") == 1)
        {
            PlayerPrefs.SetInt("Paddle",0);
            Invoke("ReturnPaddleScale",35);
        }
    }

    /// <summary>
    /// The ball is parented to the paddle so it moves with it until StartGame unparents it, and it
    /// sits 0.4 units above the paddle's position.
    /// </summary>
    private void CreateBall()
    {
        CountBalls = 1;
        ball = Instantiate(ballInstance, paddle.transform.position, Quaternion.identity);
        ball.transform.parent = paddle.transform;
        ball.transform.position = new Vector3(ball.transform.position.x,ball.transform.position.y+0.4f,ball.transform.position.z);
    }

    private void SaveLevel()
    {
            // The key is the level number. The stored value is stars + 1: 0 means locked, 1 means
            // unlocked with no stars, 4 means three stars. Values 0 and 1 are always overwritten
            // on a win, higher ones only by more stars.
            if(PlayerPrefs.GetInt(LevelsManager.Instance.LevelNumber.ToString())==0||PlayerPrefs.GetInt(LevelsManager.Instance.LevelNumber.ToString())==1)
            {
                   PlayerPrefs.SetInt(LevelsManager.Instance.LevelNumber.ToString(),LevelsManager.Instance.GetStarsLevel()+1);
            }else if(LevelsManager.Instance.GetStarsLevel()+1>PlayerPrefs.GetInt(LevelsManager.Instance.LevelNumber.ToString()))
            {
                 PlayerPrefs.SetInt(LevelsManager.Instance.LevelNumber.ToString(),LevelsManager.Instance.GetStarsLevel()+1);

            }     

        // The next level is unlocked (value 1) whether or not maxLevel is reached, but only if it
        // was still locked.
        if (PlayerPrefs.GetInt((LevelsManager.Instance.LevelNumber + 1).ToString()) == 0)
        {
            PlayerPrefs.SetInt((LevelsManager.Instance.LevelNumber + 1).ToString(), 1);
        }
        // Below maxLevel, the next level's target is looked up and stored once, and CurrentLevel
        // moves on by one, for example 5 to 6. A missing key counts as 1.
        if (LevelsManager.Instance.LevelNumber < maxLevel)
        {
            if (PlayerPrefs.GetInt("TargetLevel" + (LevelsManager.Instance.LevelNumber + 1)) == 0)
            {
                int target = LevelsManager.Instance.GetDataLevel(LevelsManager.Instance.LevelNumber + 1);
                PlayerPrefs.SetInt("TargetLevel" + (LevelsManager.Instance.LevelNumber + 1), target);
                Debug.Log(LevelsManager.Instance.LevelNumber + 1 + "   Next Target  "+ target);
            }

        PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel",1)+1);
        }
    }

   

    /// <summary>
    /// Only objects tagged "Brick" count. Gold, silver and bronze call HitMe and score 100, 50 and
    /// 30 without changing bricksNumber. Bronze and plain bricks may drop a bonus, and plain bricks
    /// score 20 and are destroyed.
    /// </summary>
    public void BallCollider(GameObject col)
    {

        string tag = col.gameObject.tag;
        if(tag == "Brick")
        {       
         if(SoundManager.Instance != null){
            SoundManager.Instance.BrickSound();
        }
            // Bricks of type block are left alone: no sound beyond the hit, no score and no HitMe.
            if (col.GetComponent<Block_Script>().CurrentType != Block_Script.TypeBrick.block)
            {
                if (col.GetComponent<Block_Script>().CurrentType == Block_Script.TypeBrick.gold)
                {

                    col.GetComponent<Block_Script>().HitMe();
                    Score+=100;
                    ScoreAnimation.GetComponent<TextMesh>().text = "100";
                    Instantiate(ScoreAnimation,col.transform.position,Quaternion.identity);
                }
            else if (col.GetComponent<Block_Script>().CurrentType == Block_Script.TypeBrick.silver)
            {
                col.GetComponent<Block_Script>().HitMe();
                    ScoreAnimation.GetComponent<TextMesh>().text = "50";
                    Instantiate(ScoreAnimation,col.transform.position,Quaternion.identity);
                    Score+=50;
            }
            else if (col.GetComponent<Block_Script>().CurrentType == Block_Script.TypeBrick.bronze)
            {
                  ChanceToBonus(col.transform.position);
                col.GetComponent<Block_Script>().HitMe();
                    ScoreAnimation.GetComponent<TextMesh>().text = "30";
                    Instantiate(ScoreAnimation,col.transform.position,Quaternion.identity);
                    Score+=30;
            }
            else
            {
                ChanceToBonus(col.transform.position);
                    ScoreAnimation.GetComponent<TextMesh>().text = "20";
                    Instantiate(ScoreAnimation,col.transform.position,Quaternion.identity);
                    // This is the only place bricksNumber goes down, which is what leads to a win
                    // in Update.
                    bricksNumber--;
                    Score+=20;
                    Destroy(col.gameObject);
                    
                }
            
           
            }

     
        }
    }
    /// <summary>
    /// Acts on the tag of whatever touched the paddle: pickups give effects or points, and balls
    /// use up the paddle-hit limit.
    /// </summary>
    public void PaddleCollider(GameObject col)
    {
        string tag = col.gameObject.tag;
        switch (tag)
        {
            // Clones the current ball at the pickup's position and launches the clone.
            // Ball-to-ball collisions are turned off for the whole Ball layer. If no ball is
            // tracked, it is only looked up again and no extra ball is made.
            case "Live":
                if(ball !=null){
                CountBalls++;
                var extraBall = Instantiate(ball,col.transform.position, Quaternion.identity);
                extraBall.GetComponent<BallScript>().MoveFireBehindBall();
                extraBall.GetComponent<BallScript>().StartBall();
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ball"), LayerMask.NameToLayer("Ball"), true);
                
            }else{
                ball = GameObject.FindGameObjectWithTag("Ball");
            }
            
                Destroy(col);
                  if (SoundManager.Instance != null)
                {               
                    SoundManager.Instance.BonusSound();
                }
                break;
            case "Star":
                Score += 100;
                ScoreAnimation.GetComponent<TextMesh>().text = "100";
                Instantiate(ScoreAnimation,col.transform.position,Quaternion.identity);
                Destroy(col);
                  if (SoundManager.Instance != null)
                {               
                    SoundManager.Instance.BonusSound();
                }
                break;
                 case "SuperStar":
                Score += 200;
                ScoreAnimation.GetComponent<TextMesh>().text = "200";
                Instantiate(ScoreAnimation,col.transform.position,Quaternion.identity);
                Destroy(col);
                if ( SoundManager.Instance !=null)
                {               
                    SoundManager.Instance.BonusSound();
                }
                break;
            // Each bounce of a ball on the paddle uses one of the level's LimitLevel hits.
            case "Ball":
                
                if (SoundManager.Instance != null)
                {               
                    SoundManager.Instance.PaddleSound();
                }
                LevelsManager.Instance.LimitLevel--;
                break;
             // Sets every ball on fire and makes every non-block brick a trigger.
             case "FireBall":
                if (SoundManager.Instance != null)
                {               
                    SoundManager.Instance.PaddleSound();
                }
                    GameObject[] allBalls = GameObject.FindGameObjectsWithTag("Ball");
                    if(ball == null){
                        ball = GameObject.FindGameObjectWithTag("Ball");
                         ball.GetComponent<BallScript>().SetFireBall(true);
                    }
                    foreach (var fireball in allBalls)
                    {
                        if(fireball.GetComponent<BallScript>() != null){
                            fireball.GetComponent<BallScript>().SetFireBall(true);
                        }
                    }

                // Each pickup schedules its own ChangeFireBalls call, and the first one due turns
                // the fire off for all balls.
                Invoke("ChangeFireBalls",10);
                Destroy(col);
                becomeBrickToTrigger(true);
                break;
                // A second small pickup while already small is only destroyed. paddleIsLarge isn't
                // checked, so taking this while large switches to small scale. ReturnPaddleScale
                // after 35 s brings back normal size.
                case "SmallPaddle":
                if(SoundManager.Instance != null){
                    SoundManager.Instance.BonusSound();
                }
                    if (!paddleIsSmall)
                    {
                        Debug.Log("SmallPaddle ");
                        PaddleSmall();
                        Destroy(col);
                        Invoke("ReturnPaddleScale", 35f);
                    }else{
                        Destroy(col);
                        print("destroy something");
                    }
                break;
            case "LargePaddle":
               
                   if (SoundManager.Instance != null)
                {               
                    SoundManager.Instance.BonusSound();
                }
                    if (!paddleIsLarge)
                    {
                      Debug.Log("LargePaddle ");
                        PaddleLarge();
                        Destroy(col);
                        Invoke("ReturnPaddleScale", 35f);
                    }else{
                        Destroy(col);
                        print("destroy something");
                    }

                break;
        }


    }

    /// <summary>
    /// Sets the scale to 1.4 by 0.23, compared with the normal 1.1 by 0.2 in ReturnPaddleScale and
    /// the small 0.7 by 0.18. Depth is kept.
    /// </summary>
    private void PaddleLarge()
    {
        paddle.transform.localScale = new Vector3(1.4f, 0.23f,paddle.transform.localScale.z);
        paddleIsLarge = true;
    }

    private void PaddleSmall()
    {
        paddle.transform.localScale = new Vector3(0.7f, 0.18f, paddle.transform.localScale.z);
        paddleIsSmall = true;
    }

    private void ReturnPaddleScale()
    {
        paddle.transform.localScale = new Vector3(1.1f, 0.2f, paddle.transform.localScale.z);
        paddleIsLarge = false;
        paddleIsSmall = false;
    }

    /// <summary>
    /// Clears all balls, parks a new ball on the paddle, ends any fire effect and sets Again, so a
    /// touch must go through Start before the next launch.
    /// </summary>
    public void RestBallPaddle()
    {
        GameObject[] removeBalls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (var removeBall in removeBalls)
        {
            Destroy(removeBall);
        }

        CreateBall();
        ChangeFireBalls();
        CurrentGameState = GameState.Again;
    }

    /// <summary>
    /// Expects each "Ball" object to have a BallScript, since there is no null check. It also turns
    /// bricks back into solid colliders.
    /// </summary>
    private void ChangeFireBalls()
    {
        GameObject[] allBalls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (var fireball in allBalls)
        {
            fireball.GetComponent<BallScript>().SetFireBall(false);
        }
        becomeBrickToTrigger(false);
    }

    /// <summary>
    /// Bricks of type block are skipped, so they stay solid even while the fire effect is on.
    /// </summary>
    private void becomeBrickToTrigger(bool flag)
    {
         GameObject[] allBricks = GameObject.FindGameObjectsWithTag("Brick");
        foreach (var brick in allBricks)
        {
            if (brick.GetComponent<Block_Script>().CurrentType != Block_Script.TypeBrick.block)
            {
                brick.GetComponent<BoxCollider2D>().isTrigger = flag;
            }
        }
    }

    /// <summary>
    /// Star pickups that fall are removed. A ball that falls is removed and counted down, and the
    /// last one lost sets Lose and resets the count to 1 for the next ball.
    /// </summary>
    public void FloorCollider(GameObject col)
    {
        string tag = col.gameObject.tag;
        switch (tag)
        {
            case "Star":
                Destroy(col);
                break;

            case "Ball":
                CountBalls--;
                Destroy(col);
                if(CountBalls <=0){
                        if(SoundManager.Instance != null){
                        SoundManager.Instance.PlayLoseSound();
                        }
                         CurrentGameState = GameState.Lose;
                         Debug.Log("  Count ball ="+ CountBalls);
                         CountBalls =1;
                }else if(CountBalls>=1){
                       // The destroyed ball may have been the tracked one, so another ball is
                       // looked up.
                       ball = GameObject.FindGameObjectWithTag("Ball");
                        Debug.Log(" Try find Ball");
                }
                break;
        }
    }

  /// <summary>
  /// Levels up to 10 use the easy table and levels 11 to 30 the normal one. Later levels chain
  /// rolls: each roll of 0 to n-1 happens only if the one before missed, so a star is 1 in 15 and a
  /// super star is 14/15 times 1/28.
  /// </summary>
  private void ChanceToBonus(Vector3 pos)
    {
        if(LevelsManager.Instance.LevelNumber  <= 10){
            MakeEasyChanceForStart(pos);
        }else if(LevelsManager.Instance.LevelNumber <= 30){
              MakeNormalChanceForStart(pos);
        }else 
        if(Random.RandomRange(0,15) == 0){
            Instantiate(BStar,pos,Quaternion.identity);
        }else if(Random.RandomRange(0,28) == 0){
              Instantiate(BSuperStar,pos,Quaternion.identity);
        }else if(Random.RandomRange(0,160) == 0){
             Instantiate(BScale,pos,Quaternion.identity);  
        }else if(Random.RandomRange(0,200) == 0){
             Instantiate(BSrink,pos,Quaternion.identity);    
        }else if(Random.RandomRange(0,120) == 0 ){
            // The fireball pickup is only dropped when a tracked ball exists that isn't already on
            // fire.
            if(ball ==null){
                 ball = GameObject.FindGameObjectWithTag("Ball");
             }
            if(ball !=null && ball.GetComponent<BallScript>().isFireBall == false){
                   Instantiate(BFireball,pos,Quaternion.identity);
            }
        }else if(Random.RandomRange(0,100) == 0){
                 Instantiate(BLive,pos,Quaternion.identity);
        }

    }
    /// <summary>
    /// Fireball is rolled first at 1 in 40. If that roll hits while the ball is already burning,
    /// nothing drops and the later rolls are skipped.
    /// </summary>
    private void MakeEasyChanceForStart(Vector3 pos)
    {
       if(Random.RandomRange(0,40) == 0 ){
            if(ball ==null){
                 ball = GameObject.FindGameObjectWithTag("Ball");
            }
            if(ball !=null && ball.GetComponent<BallScript>().isFireBall == false){
                   Instantiate(BFireball,pos,Quaternion.identity);
            }
        }
        else if(Random.RandomRange(0,180) == 0){
             Instantiate(BScale,pos,Quaternion.identity);
             
        }else if(Random.RandomRange(0,240) == 0){
             Instantiate(BSrink,pos,Quaternion.identity);
        }else if(Random.RandomRange(0,40) == 0){
                 Instantiate(BLive,pos,Quaternion.identity);
        }else if(Random.RandomRange(0,10) == 0){
            Instantiate(BStar,pos,Quaternion.identity); 
        }else if(Random.RandomRange(0,14) == 0){
              Instantiate(BSuperStar,pos,Quaternion.identity);
        }
    }
    /// <summary>
    /// Same order as the easy table, with mostly lower odds, for example fireball 1 in 75 and star
    /// 1 in 12.
    /// </summary>
    private void MakeNormalChanceForStart(Vector3 pos)
    {
        if(Random.RandomRange(0,75) == 0 ){
            if(ball ==null){
                 ball = GameObject.FindGameObjectWithTag("Ball");
             }
            if(ball !=null && ball.GetComponent<BallScript>().isFireBall == false){
                   Instantiate(BFireball,pos,Quaternion.identity);
            }
        }
        else if(Random.RandomRange(0,90) == 0){
             Instantiate(BScale,pos,Quaternion.identity);
             
        }else if(Random.RandomRange(0,240) == 0){
             Instantiate(BSrink,pos,Quaternion.identity);
        }else if(Random.RandomRange(0,60) == 0){
                 Instantiate(BLive,pos,Quaternion.identity);
        }else if(Random.RandomRange(0,12) == 0){
            Instantiate(BStar,pos,Quaternion.identity); 
        }else if(Random.RandomRange(0,18) == 0){
              Instantiate(BSuperStar,pos,Quaternion.identity);
        }
    }

}
