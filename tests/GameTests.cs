/*
 * Each test sets the game up with Level (a level number plus bought boosts) or Do("load Game"),
 * drives it through Do's named steps (launch, taps, hits, paddle and floor contacts, waits,
 * clicks), then checks text summaries from Seen and stored values from Stored. Drop and
 * ClearBricks are further steps from the same base class. Advertisement.Loaded and
 * Advertisement.Outcome are static switches set by the tests that need a missing or skipped ad.
 * Expected numbers cross-check each other, so changing a level's limit, target or score per hit
 * ripples through several tests.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void ALevelStartsFromTheStoredLevelWithTheBoughtBoosts()
    {
        // Level 2 has a limit of 4 without boosts (the NextLevel test), so the Limit boost adds 5
        // and is used up, leaving the stored count at 0.
        Level(2, "Fireball", "Paddle", "Limit");
        Assert.Equal("limit=9  level=2  score=0  target=45", Seen("texts"));
        // Fireball shows as every brick being a trigger, so the ball passes through instead of
        // bouncing.
        Assert.Equal("0:plain(trigger) 1:bronze(trigger) 2:plain(trigger)", Seen("bricks"));
        Assert.Equal("on the paddle on fire", Seen("balls"));
        Assert.Equal("1.4 x 0.23", Seen("paddle"));
        Assert.Equal(0, Stored("Limit"));
    }

    [Fact]
    public void TheFirstLaunchPlaysLevelOne()
    {
        // With nothing stored yet, the game opens on level 1: limit 3 and target 30.
        Do("load Game");
        Assert.Equal("limit=3  level=1  score=0  target=30", Seen("texts"));
        Assert.Equal("0:plain 1:plain 2:plain", Seen("bricks"));
        Assert.Equal("1.1 x 0.2", Seen("paddle"));
        Do("space");
        ClearBricks();
        // Clearing level 1 stores 3 stars under the key "1" and moves CurrentLevel on to 2.
        Assert.Equal((3, 2), (Stored("1"), Stored("CurrentLevel")));
    }

    [Fact]
    public void ATouchLaunchesTheBallAndBoostTimersCountFromLaunch()
    {
        Level(1, "Fireball", "Paddle");
        // The 20 seconds before the tap check that boost timers do not run before launch.
        Do("wait 20", "tap");
        Assert.Equal("moving on fire", Seen("balls"));
        // The fireball still holds at 9.9 seconds after the tap and is gone at 10.1, while the
        // bigger paddle lasts until somewhere between 10.1 and 35.1 seconds.
        Do("wait 9.9");
        Assert.Equal("0:plain(trigger) 1:plain(trigger) 2:plain(trigger)", Seen("bricks"));
        Do("wait 0.2");
        Assert.Equal("moving", Seen("balls"));
        Assert.Equal("0:plain 1:plain 2:plain", Seen("bricks"));
        Assert.Equal("1.4 x 0.23", Seen("paddle"));
        Do("wait 25");
        Assert.Equal("1.1 x 0.2", Seen("paddle"));
    }

    [Fact]
    public void HitsScoreByKindStepBricksDownAndFloatTheScore()
    {
        Level(4);
        // Brick 2 shows silver after one hit and goes after three more. The list then shrinks from
        // four entries to three, so the later brick moves down to index 2.
        Do("space", "hit 0", "hit 2");
        Assert.Equal("0:block 1:plain 2:silver 3:plain", Seen("bricks"));
        Assert.Equal("silver", GameObject.FindGameObjectsWithTag("Brick")[2].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("100", Seen("floating"));
        Do("hit 2", "hit 2", "hit 2");
        Assert.Equal("0:block 1:plain 2:plain", Seen("bricks"));
        // bricksNumber is 2 while three bricks remain, so the block is not counted among the
        // bricks to clear.
        Assert.Equal((200, 2), (GameManager.Instance.Score, GameManager.Instance.bricksNumber));
        Do("wait 2");
        Assert.Equal("", Seen("floating"));
    }

    [Fact]
    public void BronzeAndPlainBricksRollTheBonusTableOfTheLevelsRange()
    {
        Level(1);
        // Seeding makes the bonus roll repeatable. The same seed drops Live at level 1 and nothing
        // at level 11, so each range of levels has its own table.
        Do("space", "seed 49", "hit 0");
        Assert.Equal("Live", Seen("bonuses"));
        Level(11);
        Do("space", "seed 49", "hit 4");
        Assert.Equal("", Seen("bonuses"));
        Do("seed 62", "hit 4");
        Assert.Equal("LargePaddle", Seen("bonuses"));
    }

    [Fact]
    public void ThePaddleUsesALimitHitPerBounceAndCatchesBonuses()
    {
        Level(1);
        Do("space", "paddle Ball");
        // A single paddle bounce takes the limit from 3 to 2.
        Assert.Equal(2, LevelsManager.Instance.LimitLevel);
        Drop(game => game.BLive);
        Drop(game => game.BStar);
        Drop(game => game.BSuperStar);
        Do("paddle Live", "paddle Star", "paddle SuperStar");
        // Live adds a second ball. Star and SuperStar together add the 300 points.
        Assert.Equal("moving, moving", Seen("balls"));
        Assert.Equal(300, GameManager.Instance.Score);
        Drop(game => game.BFireball);
        Do("paddle FireBall");
        Assert.Equal("moving on fire, moving on fire", Seen("balls"));
        Drop(game => game.BSrink);
        Do("paddle SmallPaddle");
        Assert.Equal("0.7 x 0.18", Seen("paddle"));
        // After 10 seconds the fireball bonus ends on both balls.
        Do("wait 10");
        Assert.Equal("moving, moving", Seen("balls"));
        Drop(game => game.BScale);
        Do("paddle LargePaddle");
        Assert.Equal("1.4 x 0.23", Seen("paddle"));
    }

    [Fact]
    public void APaddleBonusCaughtAtThatSizeDoesNotExtendIt()
    {
        Level(1);
        Drop(game => game.BScale);
        Do("space", "paddle LargePaddle", "wait 20");
        Drop(game => game.BScale);
        // The second catch comes 20 seconds after the first, and 15.1 seconds later the paddle is
        // back to normal, so the second catch did not restart the timer.
        Do("paddle LargePaddle", "wait 15.1");
        Assert.Equal("1.1 x 0.2", Seen("paddle"));
        Assert.Equal("", Seen("bonuses"));
    }

    [Fact]
    public void TheFloorTakesStarsAndBallsAndTheLastBallLoses()
    {
        Level(1);
        Drop(game => game.BStar);
        Drop(game => game.BLive);
        // The floor takes the star. With two balls in play, losing one keeps the game going, and
        // losing the last one loses.
        Do("space", "floor Star", "paddle Live", "floor Ball");
        Assert.Equal("", Seen("bonuses"));
        Assert.Equal("moving", Seen("balls"));
        Assert.Equal(GameManager.GameState.Playing, GameManager.Instance.CurrentGameState);
        Do("floor Ball");
        Assert.Equal(GameManager.GameState.Lose, GameManager.Instance.CurrentGameState);
        Assert.Equal("lose", Seen("last sound"));
    }

    [Fact]
    public void TheLastBrickWinsAndTheWinPopupCountsTheScoreAndStars()
    {
        Level(1);
        Do("space");
        ClearBricks();
        // A win stores 3 stars for level 1, unlocks level 2 with 1, stores level 2's target of 45
        // and makes it current.
        Assert.Equal((3, 1, 45, 2), (Stored("1"), Stored("2"), Stored("TargetLevel2"), Stored("CurrentLevel")));
        Assert.Equal("UiManager.winCanvas UiManager.star1", Seen("open"));
        Do("wait 3");
        // 60 is three level-1 bricks at 20 points each, matching the 20 shown by the lose popup
        // after one hit.
        Assert.Contains("winScore=60", Seen("texts"));
        Assert.Contains("winCanvas.winStar1 winCanvas.winStar2", Seen("open"));
        Assert.DoesNotContain("winStar3", Seen("open"));
        Assert.Equal(0, Stored("Gold"));
    }

    [Fact]
    public void AWinStoresTheBestStarsAndThreeStarsGiveGold()
    {
        Level(3);
        Do("space");
        ClearBricks();
        Assert.Equal(3, Stored("3"));
        Level(3);
        Drop(game => game.BStar);
        Do("space", "paddle Star");
        ClearBricks();
        Do("wait 4");
        // The caught Star raises the result to 4 stars, and the three-star win adds 3 gold. The
        // replay with fewer stars keeps the best result of 4.
        Assert.Equal((4, 3), (Stored("3"), Stored("Gold")));
        Assert.Contains("winStar3", Seen("open"));
        Level(3);
        Do("space");
        ClearBricks();
        Assert.Equal(4, Stored("3"));
    }

    [Fact]
    public void WinningUnlocksTheNextLevelButKeepsItsStarsAndStopsAtTheLastLevel()
    {
        PlayerPrefs.SetInt("2", 4);
        Level(1);
        Do("space");
        ClearBricks();
        // A level that already has stars keeps them when it is unlocked again.
        Assert.Equal(4, Stored("2"));
        Level(12);
        Do("space");
        ClearBricks();
        // Level 12 is last: key "13" gets 1, but CurrentLevel stays 12 and no target is stored for
        // 13.
        Assert.Equal((1, 12, 0), (Stored("13"), Stored("CurrentLevel"), Stored("TargetLevel13")));
        Do("click UiManager.RetryLevel");
        Assert.Contains("level=12", Seen("texts"));
    }

    [Fact]
    public void LevelSixAsksForARatingBeforeTheWinPopup()
    {
        Level(6);
        Do("space");
        ClearBricks();
        Assert.Equal("UiManager.rateUsCanvas UiManager.star1", Seen("open"));
        Do("click UiManager.CloseRateUs");
        Assert.Equal("UiManager.winCanvas UiManager.star1", Seen("open"));
    }

    [Fact]
    public void PastTheLimitTheLosePopupShowsTheLevelAndTheRewardButton()
    {
        Level(1);
        // Limit 3 allows three bounces. The fourth exceeds it, takes the ball away and opens the
        // lose popup.
        Do("space", "hit 0", "paddle Ball", "paddle Ball", "paddle Ball");
        Assert.Equal(GameManager.GameState.Playing, GameManager.Instance.CurrentGameState);
        Do("paddle Ball");
        Assert.Equal("", Seen("balls"));
        Assert.Equal("UiManager.loseCanvas", Seen("open"));
        Assert.StartsWith("levelTextLose=1  loseScore=20  loseTarget=30  loseBricks=2  / 3", Seen("texts"));
        Assert.Contains("rewardButton", Seen("buttons"));
        // With no ad loaded, the lose popup offers no reward button.
        Advertisement.Loaded = false;
        Level(1);
        Do("space", "floor Ball");
        Assert.DoesNotContain("rewardButton", Seen("buttons"));
    }

    [Fact]
    public void AWatchedRewardGivesAFreshBallAndFiveHits()
    {
        Level(1);
        Do("space", "floor Ball", "click UiManager.ShowRewarded");
        Assert.Equal("UiManager.rewardCanvas rewardCanvas.rewardSuccsess", Seen("open"));
        Do("click UiManager.AgainLevel");
        Assert.Equal("", Seen("open"));
        Assert.Equal("on the paddle", Seen("balls"));
        // 8 is the level's limit of 3 plus the five hits the reward grants.
        Assert.Equal(8, LevelsManager.Instance.LimitLevel);
        Do("tap");
        Assert.Equal("moving", Seen("balls"));
    }

    [Fact]
    public void ASkippedRewardFailsAndAgainReloadsTheLevel()
    {
        Advertisement.Outcome = ShowResult.Skipped;
        Level(1);
        Do("space", "hit 0", "floor Ball", "click UiManager.ShowRewarded");
        Assert.Equal("UiManager.rewardCanvas rewardCanvas.rewardUnSuccsess", Seen("open"));
        Do("click UiManager.AgainLevel");
        Assert.Equal("", Seen("open"));
        // A skipped ad leads to a full reload: the state is back to Start and the brick broken by
        // hit 0 is there again.
        Assert.Equal((GameManager.GameState.Start, 3), (GameManager.Instance.CurrentGameState, GameManager.Instance.bricksNumber));
    }

    [Fact]
    public void ThePauseButtonOpensAndClosesThePauseAfterLaunch()
    {
        Level(1);
        // Before launch, the pause button does nothing.
        Do("click UiManager.ShowPause");
        Assert.Equal("", Seen("open"));
        Do("space", "click UiManager.ShowPause");
        Assert.Equal((GameManager.GameState.Pause, "UiManager.pauseCanvas"), (GameManager.Instance.CurrentGameState, Seen("open")));
        Do("click UiManager.ShowPause");
        Assert.Equal((GameManager.GameState.Playing, ""), (GameManager.Instance.CurrentGameState, Seen("open")));
        Do("click UiManager.ShowPause", "click UiManager.ContinueGame");
        Assert.Equal((GameManager.GameState.Playing, ""), (GameManager.Instance.CurrentGameState, Seen("open")));
    }

    [Fact]
    public void SoundAndMusicSwitchOffAndOnAndTheChoiceIsKept()
    {
        Level(1);
        // Muting sound and music silences the brick hit, and the choice survives loading the level
        // again.
        Do("click UiManager.SoundClick", "click UiManager.MusicClick", "space", "hit 0");
        Assert.Equal(("", "True"), (Seen("last sound"), Seen("music muted")));
        Level(1);
        Assert.Equal("soundButton:soundOff  musicButton:musicOff", Seen("buttons"));
        Do("click UiManager.SoundClick", "click UiManager.MusicClick", "space", "hit 0");
        Assert.Equal(("brick", "False", "soundButton:soundOn  musicButton:musicOn"), (Seen("last sound"), Seen("music muted"), Seen("buttons")));
    }

    [Fact]
    public void RetryReplaysTheLevelWonNextPlaysTheNextWithAnAdAndMapGoesToTheMap()
    {
        Do("click DailyBonus.WatchVideo");
        Level(1);
        Do("space");
        ClearBricks();
        Do("click UiManager.RetryLevel");
        Assert.Equal("limit=3  level=1  score=0  target=30", Seen("texts"));
        Do("space");
        ClearBricks();
        // NextLevel plays an ad before the next level loads.
        Assert.Contains("tracer Finished", Log("click UiManager.NextLevel"));
        Assert.Equal("limit=4  level=2  score=0  target=45", Seen("texts"));
        Assert.Equal((0, 2), (Stored("day2"), Stored("Gold"))); // the ad is no daily bonus
        Do("click UiManager.GoMap");
        // The map shows levels 1 and 2 unlocked and level 3 still locked.
        Assert.StartsWith("1:levelUnlock**  2:levelUnlock  3:lockLevel", Seen("levels"));
    }
}
