/*
 * Checks the map scene by driving the game with Play's text commands and then reading the shown
 * labels or the stored PlayerPrefs values. Each test starts from the state Play's constructor
 * sets: cleared prefs, a loaded ad that finishes, purchases that do not pay and the invariant
 * culture. A setting a test changes mid-way applies only to the commands that follow it.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class MapTests : Play
{
    [Fact]
    public void LevelButtonsShowTheirStoredStarsAndOnlyUnlockedOnesPlay()
    {
        // Stars are stored under the level number as key, and the stored 4 is expected to show as
        // three stars while the stored 2 shows as one.
        PlayerPrefs.SetInt("2", 4);
        PlayerPrefs.SetInt("3", 2);
        Do("load Map");
        Assert.StartsWith("1:levelUnlock  2:levelUnlock***  3:levelUnlock*  4:lockLevel(no click)  5:lockLevel(no click)", Seen("levels"));
        Do("click level 4");
        // A click on a locked level must leave the Map scene loaded.
        Assert.Equal("Map", PlayerLoop.Scene);
        Do("click level 3");
        Assert.Equal("limit=4  level=3  score=0  target=70", Seen("texts"));
    }

    [Fact]
    public void TheDailyBonusOpensWithAnAdLoadedAndItsVideoGivesTheDaysGold()
    {
        // With no ad loaded, the daily bonus panel must stay closed when the map loads.
        Advertisement.Loaded = false;
        Do("load Map");
        Assert.DoesNotContain("dailyBonus", Seen("open"));
        Advertisement.Loaded = true;
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Do("load Map");
        Assert.Equal("DailyBonus.dailyBonus", Seen("open"));
        Do("click DailyBonus.WatchVideo");
        // Prefs start empty, so 2 gold is the whole day-one reward, and day1 is set to 1 as
        // claimed.
        Assert.Equal((2, 1), (Stored("Gold"), Stored("day1")));
        Assert.Equal("DailyBonus.dailyBonus Day1.claimed", Seen("open"));
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // the phone's locale changes
        Do("load Map");
        Assert.Equal("", Seen("open"));
        // Only the prefix is checked because the shown seconds depend on how long the test took.
        Assert.Contains("timeText=23:59:5", Seen("texts"));
    }

    [Fact]
    public void ClaimingTheLastDayHidesTheDailyBonus()
    {
        // Keys day1 to day6 are marked claimed, so the next claim is the last day.
        for (int day = 1; day <= 6; day++)
            PlayerPrefs.SetInt("day" + day, 1);
        Do("load Map", "click DailyBonus.WatchVideo");
        Do("click DailyBonus.WatchVideo"); // once the countdown is over, the last day pays no more
        Assert.Equal(10, Stored("Gold"));
        Assert.False(PlayerLoop.Objects.First(o => o.name == "buttonDailyBonus").activeSelf);
        Assert.DoesNotContain("timeText", Seen("texts"));
    }

    [Fact]
    public void BoostsCostGoldAndASecondPressRefunds()
    {
        PlayerPrefs.SetInt("Gold", 20);
        Do("click IAPManager.BuyFireball FireballButton", "click IAPManager.BuyPaddle PaddleButton", "click IAPManager.BuyLimits LimitsButton");
        // The three boosts cost 15 together: 20 - 15 = 5.
        Assert.Equal((5, 1, 1, 1), (Stored("Gold"), Stored("Fireball"), Stored("Paddle"), Stored("Limit")));
        Assert.Contains("FireballButton.selected PaddleButton.selected LimitsButton.selected", Seen("open"));
        Assert.Equal("buyBoost", Seen("last sound"));
        Do("click IAPManager.BuyPaddle PaddleButton");
        // The paddle refund adds 3 back, so 5 + 3 = 8.
        Assert.Equal((8, 0), (Stored("Gold"), Stored("Paddle")));
        Assert.DoesNotContain("PaddleButton", Seen("open"));
    }

    [Fact]
    public void ABoostShortOfGoldOpensTheStoreAndChargesNothing()
    {
        PlayerPrefs.SetInt("Gold", 5);
        Do("click IAPManager.BuyFireball FireballButton");
        // Five gold is short of the fireball's price, so both values stay unchanged.
        Assert.Equal((5, 0), (Stored("Gold"), Stored("Fireball")));
        Assert.Contains("IAPManager.IapStore", Seen("open"));
        Do("click IAPManager.OpenCloseIAP");
        Assert.DoesNotContain("IapStore", Seen("open"));
    }

    [Fact]
    public void GoldPacksShowTheStoresPricesAndAreStoredOnlyWhenPaid()
    {
        Do("click IAPManager.OpenCloseIAP");
        Assert.Contains("price 12_gold=0.99$  price 35_gold=1.99$", Seen("texts"));
        Do("click IAPManager.Buy 35");
        // While UnityPurchasing.Pays is false, a purchase stores nothing.
        Assert.Equal((0, 0), (Stored("Gold"), Stored("NoAds")));
        UnityPurchasing.Pays = true;
        Do("click IAPManager.Buy 35", "click UnityIAP.StarterPack");
        Assert.Equal((85, 1, 1), (Stored("Gold"), Stored("NoAds"), Stored("StarterPack")));
    }

    [Fact]
    public void RestoringPurchasesAnswersPerPlatform()
    {
        // Log captures the console output written while the command runs.
        Assert.Contains("Not supported on this platform", Log("click UnityIAP.RestorePurchases"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("RestorePurchases continuing: True", Log("click UnityIAP.RestorePurchases"));
    }
}
