/*
 * In-game HUD and end-of-level panels, driven by polling. Update reads GameManager's state and
 * score every frame, refreshes the score, slider, move limit and stars, and opens the lose or win
 * panel while the state is Lose or Won. Init first waits for LevelsManager, then copies the level
 * number, limit and three star targets that the rest of the class compares against. A lost level
 * can be continued once through a rewarded video: ShowRewarded starts it, RewardCallback swaps in
 * the reward panel, and AgainLevel either grants more moves in place or reloads the Game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiManager : MonoBehaviour {

    [SerializeField]
    Slider _sliderBar;
    [SerializeField]
    Text _limit;
    [SerializeField]
    Text _level;
    [SerializeField]
    Text _score;
    [SerializeField]
    Text _target;
    [SerializeField]
    Text _levelTextLose;

    [SerializeField]
    Image _barImage;
    [SerializeField]
    Image _star1;
    [SerializeField]
    Image _star2;
    [SerializeField]
    Image _star3;

    [SerializeField]
    GameObject _winCanvas;
    [SerializeField]
    GameObject _loseCanvas;
    [SerializeField]
    GameObject _pauseCanvas;
    [SerializeField]
    GameObject _rewardCanvas;
    [SerializeField]
    GameObject _iapStore;
    [SerializeField]
    GameObject _rateUsCanvas;

    [Header("WinCanvas UI")]
    [SerializeField]
    Image _winStar1;
    [SerializeField]
    Image _winStar2;
    [SerializeField]
    Image _winStar3;
    [SerializeField]
    Text _winScore;

    [Header("LoseCanvas UI")]
    [SerializeField]
    Text _loseScore;
    [SerializeField]
    Text _loseTarget;
    [SerializeField]
    Text _loseBricks;
    [SerializeField]
    Button _rewardButton;
    [SerializeField]
    Button _againButton;
    [SerializeField]
    GameObject _rewardSuccsess;
    [SerializeField]
    GameObject _rewardUnSuccsess;

    /// <summary>
    /// Score thresholds for one, two and three stars. Init copies them from LevelsManager, and
    /// CheckTargetStars and ScoreRun compare against them.
    /// </summary>
    int _targetstar1;
    int _targetstar2;
    int _targetstar3;

    /// <summary>
    /// Set once a rewarded continue is used. It blocks a second reward button and a second limit
    /// bonus.
    /// </summary>
    bool _watchRewarded;
    /// <summary>
    /// When true, GameWin skips the rate-us panel. Start loads it from the rateus preference and
    /// CloseRateUs sets it.
    /// </summary>
    bool _showedRateUs;

    [SerializeField]
    Sprite _soundOn;
    [SerializeField]
    Sprite _soundOff;
    [SerializeField]
    Sprite _musicOn;
    [SerializeField]
    Sprite _musicOff;
    [SerializeField]
    Button _soundButton;
    [SerializeField]
    Button _musicButton;

    void Awake()
    {
    }
    // Use this for initialization
    void Start () {
        StartCoroutine(Init(0));
        // A stored 0, which is also what PlayerPrefs returns for a missing key, counts as on for
        // both sound and music.
        if (PlayerPrefs.GetInt("SoundOn") == 0)
        {
            _soundButton.image.sprite = _soundOn;
        }

        else
        {
            _soundButton.image.sprite = _soundOff;
        }
        if (PlayerPrefs.GetInt("MusicOn") == 0)
        {
            _musicButton.image.sprite = _musicOn;
        }
        else
        {
            _musicButton.image.sprite = _musicOff;
        }
        if (PlayerPrefs.GetInt("rateus") == 1)
            _showedRateUs = true;
        else
            _showedRateUs = false;
    }

    IEnumerator Init(float waitTime)
    {
        // Polls once per frame until LevelsManager reports ready, so every value below is read
        // only after it is set.
        while (!LevelsManager.Instance.isReady) { yield return null; }
        _level.text = LevelsManager.Instance.LevelNumber.ToString();

        //Last Level
        if (_level.text.Equals("0"))
            _level.text = PlayerPrefs.GetInt("CurrentLevel").ToString();

        _limit.text = LevelsManager.Instance.LimitLevel.ToString();

        _targetstar1 = LevelsManager.Instance.TargetStar1;
        _targetstar2 = LevelsManager.Instance.TargetStar2;
        _targetstar3 = LevelsManager.Instance.TargetStar3;

        _target.text = _targetstar1.ToString();
        // The slider spans 0 up to the third target, so the bar is full at the three-star score.
        _sliderBar.maxValue = _targetstar3;
        print(_targetstar1 + " , " + _targetstar2 + " , " + _targetstar3);
        if (UnityAds.Instance)
        {
            // Clears any finished-video flag left on the persistent ad object from an earlier
            // scene, so AgainLevel cannot grant a continue that was not earned here.
            UnityAds.Instance.Result = false;
        }
    }


    /// <summary>
    /// Runs every frame. The lose and win calls reopen nothing once their panel is up, because
    /// GameOver and ShowWinPopup test the canvases first.
    /// </summary>
    void Update () {

        //GameOver
        if (GameManager.Instance.CurrentGameState == GameManager.GameState.Lose)
        {
            GameOver();
        }

        //WinGame
        if (GameManager.Instance.CurrentGameState == GameManager.GameState.Won)
        {
            GameWin();
        }

        //Limit fix for reward play
        if (LevelsManager.Instance.LimitLevel >= 0)
            _limit.text = LevelsManager.Instance.LimitLevel.ToString();
        


        int tmpScore = GameManager.Instance.Score;

        _score.text = tmpScore.ToString();
        _sliderBar.value = tmpScore;

        // Star Target
        CheckTargetStars(tmpScore);   
    }

    /// <summary>
    /// Nested strict comparisons light the stars in order and advance the shown target. For
    /// example, with targets 100, 200 and 300, a score of 150 lights star 1 and shows 200, while a
    /// score of exactly 100 lights nothing. Stars are never hidden here.
    /// </summary>
    void CheckTargetStars(int scoreGame)
    {
        if (scoreGame > _targetstar1)
        {
            _star1.gameObject.SetActive(true);
            _target.text = _targetstar2.ToString();

            if (scoreGame > _targetstar2)
            {
                _star2.gameObject.SetActive(true);
                _target.text = _targetstar3.ToString();

                if (scoreGame > _targetstar3)
                {
                    _star3.gameObject.SetActive(true);
                }
            }
        }
    }

    void GameOver()
    {
        // This runs on each Lose frame. The guard opens the panel only once and keeps it closed
        // while the reward panel or the store is showing.
        if (!_rewardCanvas.active && !_loseCanvas.active && !_iapStore.active)
        {
            _loseCanvas.gameObject.SetActive(true);
            _loseCanvas.gameObject.GetComponent<Animator>().SetBool("playCanvas", true);

            _levelTextLose.text = _level.text;
            _loseScore.text = GameManager.Instance.Score.ToString();
            _loseTarget.text = _targetstar1.ToString();
            _loseBricks.text = GameManager.Instance.bricksNumber.ToString() + "  / " + GameManager.Instance.startBricks.ToString();
            // The reward button appears only when an ad is ready and no rewarded continue has been
            // used yet.
            if (UnityAds.Instance != null && !_watchRewarded)
            {
                _rewardButton.gameObject.SetActive(UnityAds.Instance.IsAdReady());
            }
        }
    }
    /// <summary>
    /// Once the flag is set, the next Update's GameWin goes on to ShowWinPopup.
    /// </summary>
    public void CloseRateUs()
    {
        _showedRateUs = true;
        _rateUsCanvas.SetActive(false);
    }
    void GameWin()
    {
        // On levels 6, 26 and 67 the win popup waits behind the rate-us panel until CloseRateUs
        // sets _showedRateUs.
        if ((LevelsManager.Instance.LevelNumber == 6 || LevelsManager.Instance.LevelNumber == 26 || LevelsManager.Instance.LevelNumber == 67) && !_showedRateUs)
        {
            if (!_rateUsCanvas.active)
            {
                _rateUsCanvas.gameObject.SetActive(true);
                _rateUsCanvas.gameObject.GetComponent<Animator>().SetBool("playCanvas", true);
            }
        }
        else
            ShowWinPopup();
    }
    void ShowWinPopup()
    {
        // Update calls this on every Won frame, so the active check keeps the count-up coroutine
        // from starting twice.
        if (!_winCanvas.gameObject.active)
        {
            _winCanvas.gameObject.SetActive(true);
            _winCanvas.gameObject.GetComponent<Animator>().SetBool("playCanvas", true);
            StartCoroutine(ScoreRun(0.03f));
        }
    }

    IEnumerator ScoreRun(float time)
    {
        _winScore.text = "0";
        yield return new WaitForSeconds(0.5f);
        // The count advances by 3% of the score, at least 1. For example, a score of 250 steps by
        // 7: 0, 7, ..., 245, then 252 is clamped to 250, and the next value, 257, ends the loop.
        int increaseI = Mathf.FloorToInt(GameManager.Instance.Score * 0.03f);
        if (increaseI < 1)
            increaseI = 1;
        bool star1Sound = false;
        bool star2Sound = false;
        bool star3Sound = false;
        for (int i = 0; i < GameManager.Instance.Score + increaseI; i += increaseI)
        {
            // The last step is the score itself, so a target between two steps is still reached.
            if (i > GameManager.Instance.Score)
                i = GameManager.Instance.Score;
            yield return new WaitForSeconds(time);
            _winScore.text = i.ToString();

            // Each flag lets its star, sound and reward fire once, even though later counts also
            // pass the target. These checks use >=, while CheckTargetStars uses >.
            if (i >= _targetstar1 && !star1Sound)
            {
                star1Sound = true;
                _winStar1.gameObject.SetActive(true);
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlayStar1();
                }
            }
            if (i >= _targetstar2 && !star2Sound)
            {
                star2Sound = true;
                _winStar2.gameObject.SetActive(true);

                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlayStar2();
                }

            }
            if (i >= _targetstar3 && !star3Sound)
            {
                star3Sound = true;
                _winStar3.gameObject.SetActive(true);
                // Reaching the third target during the count adds 3 Gold to the stored total, once
                // per run of this coroutine.
                PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 3);

                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlayStar3();
                }
            }

        }
        _winScore.text = GameManager.Instance.Score.ToString();
    }

    public void ShowPause()
    {
        // Pause toggling is ignored while the win, lose or reward panel is up, and while the state
        // is Start.
        if (!_rewardCanvas.active && !_loseCanvas.active && !_winCanvas.active)
        {
            if (GameManager.Instance.CurrentGameState != GameManager.GameState.Start)
            {

                if (!_pauseCanvas.gameObject.active)
                {
                    if(SoundManager.Instance != null)
                        SoundManager.Instance.PlaySound();
                    _pauseCanvas.gameObject.SetActive(true);
                    _pauseCanvas.gameObject.GetComponent<Animator>().SetBool("playCanvas", true);
                    GameManager.Instance.CurrentGameState = GameManager.GameState.Pause;
                    
                }
                else
                {
                    _pauseCanvas.gameObject.SetActive(false);
                    GameManager.Instance.CurrentGameState = GameManager.GameState.Playing;
                    if (SoundManager.Instance != null)
                        SoundManager.Instance.PlaySound();
                }
            }
        }
    }
    public void ShowRewarded()
    {
        Debug.Log(" tracer Clicked Rewarded");
        // Both buttons are disabled during the video. The retry button comes back after 2 seconds
        // through Invoke, or when RewardCallback runs; the reward button stays disabled.
        _rewardButton.interactable = false;
        _againButton.interactable = false;
        Invoke("ChangeAgainButton", 2f);
        UnityAds.Instance.ShowVideo(RewardCallback);
    }
    void ChangeAgainButton()
    {
        _againButton.interactable = true;
    }
    public void RewardCallback(bool result)
    {
        _againButton.interactable = true;
        // Only a callback that arrives while the level is lost and the reward panel is closed
        // swaps the lose panel for the reward panel, showing its success or failure part according
        // to result.
        if (!_rewardCanvas.active)
        {
            if (GameManager.Instance.CurrentGameState == GameManager.GameState.Lose)
            {
                _loseCanvas.SetActive(false);
                _rewardCanvas.SetActive(true);

                if (result)
                {
                    _rewardSuccsess.SetActive(true);
                    _rewardUnSuccsess.SetActive(false);
                }
                else
                {
                    _rewardSuccsess.SetActive(false);
                    _rewardUnSuccsess.SetActive(true);
                }

            }


        }
    }
    /// <summary>
    /// Closes the pause panel and resumes play without ShowPause's guards.
    /// </summary>
    public void ContinueGame()
    {
        if(SoundManager.Instance != null)
            SoundManager.Instance.PlaySound();
        _pauseCanvas.gameObject.SetActive(false);
        GameManager.Instance.CurrentGameState = GameManager.GameState.Playing;
    }
    public void SoundClick()
    {
        if (SoundManager.Instance)
        {
            // The icon follows the bool that SoundOnOff returns: true shows _soundOn.
            if (SoundManager.Instance.SoundOnOff())
            {
                _soundButton.image.sprite = _soundOn;
            }
            else
            {
                _soundButton.image.sprite = _soundOff;
            }
        }
    }
    public void MusicClick()
    {
        if (SoundManager.Instance)
        {
            if (SoundManager.Instance.MusicOnOff())
            {
                _musicButton.image.sprite = _musicOn;
            }
            else
            {
                _musicButton.image.sprite = _musicOff;
            }
        }
    }
    public void RetryLevel()
    {
        // Lowers the stored CurrentLevel by one before reloading. For example, 8 becomes 7, while
        // 1 is left as it is.
        int RetryLevelNumber = PlayerPrefs.GetInt("CurrentLevel");
        RetryLevelNumber--;
        // A win at maxLevel leaves CurrentLevel on the level just won.
        if (RetryLevelNumber >= 1 && LevelsManager.Instance.LevelNumber < GameManager.Instance.maxLevel)
            PlayerPrefs.SetInt("CurrentLevel", RetryLevelNumber);
        AgainLevel();
    }
    public void AgainLevel()
    {
        if (_rewardCanvas.active)
        {
            _rewardCanvas.SetActive(false);
        }
        // A finished rewarded video grants one continue in place. The ball and paddle reset, a
        // negative limit is lifted to 0 and then raised by 5 (-2 gives 5, 3 gives 8), and clearing
        // Result and setting _watchRewarded stop a second grant.
        if (UnityAds.Instance != null && UnityAds.Instance.Result && !_watchRewarded)
        {
            GameManager.Instance.RestBallPaddle();
            if (LevelsManager.Instance.LimitLevel < 0)
                LevelsManager.Instance.LimitLevel = 0;
            LevelsManager.Instance.LimitLevel += 5;
            UnityAds.Instance.Result = false;
            _watchRewarded = true;
            if (_loseCanvas.active)
                _loseCanvas.SetActive(false);
            return;
        }
        // RandomRange over integers excludes 3, so an ad is attempted on about one retry in three
        // before the Game scene reloads.
        if(Random.RandomRange(0,3) == 0)
        {
            if (UnityAds.Instance != null)
                UnityAds.Instance.ShowVideo();
        }
        if (SoundManager.Instance != null)
            SoundManager.Instance.PlaySound();
        Application.LoadLevel("Game");
    }
    public void NextLevel()
    {
        if (UnityAds.Instance != null)
            UnityAds.Instance.ShowVideo();
        if (SoundManager.Instance != null)
            SoundManager.Instance.PlaySound();
        Application.LoadLevel("Game");
    }
    public void GoMap()
    {
        if (SoundManager.Instance != null)
            SoundManager.Instance.PlaySound();
        Application.LoadLevel("Map");
    }
}
