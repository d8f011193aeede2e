/*
 * Exercises the no-ads purchase, restore, interstitial and rewarded-video rules, and the tracker
 * lines they emit, mostly by reading Engine.Reports. Count tallies the report lines that contain a
 * fragment, so tests compare counts taken before and after an action. AllowInterstitial pushes the
 * last interstitial time past Define.interstitial_delay so the next interstitial is not refused
 * for cooldown. Choose and choicesSeen step through a level's choices in order. WJUtils.storePays,
 * storeOwned and adsReady, together with Engine.Reachability, set how the store, the ads and the
 * network answer.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// [Store and ads]: the remove-ads purchase, restore, ads and trackers.
public class StoreTests
{
    const string NoAdsSku = "st20200318stgnoads";

    /// <summary>
    /// The lock on Engine.Reports is held while LINQ enumerates the whole list.
    /// </summary>
    static int Count(string part) { lock (Engine.Reports) return Engine.Reports.Count(r => r.Contains(part)); }
    static bool RestoreShown() { return Host.Find("HomeView/SettingCon/Up/Restore").activeSelf; }
    /// <summary>The last interstitial ended longer ago than the delay.</summary>
    static void AllowInterstitial() { AdsManager.Time_Last_InsertAds = DateTime.Now.AddSeconds(-Define.interstitial_delay - 1); }

    /// <summary>
    /// Counts the chooseStart lines already used. xUnit makes a new instance for each test, so it
    /// starts at 0 every time.
    /// </summary>
    int choicesSeen;

    /// <summary>Taps option i of the next choice the level asks, once its options take taps.</summary>
    void Choose(int i)
    {
        // The wait needs a chooseStart line newer than the last one used, so a tap never lands on
        // the options of the previous choice.
        Assert.True(TestGame.Until(() => Count(" chooseStart ") > choicesSeen && TestGame.Shown("MainView/Actions/actionItem")), "choices");
        choicesSeen = Count(" chooseStart ");
        TestGame.Run(0.1f);
        TestGame.Click("MainView/Actions/actionItem[" + i + "]");
    }

    [Fact]
    public void NoAdsPurchaseIsRefusedTrackedAsFailedAndAdsGoOn()
    {
        TestGame.Start();
        TestGame.Click("HomeView/NoAds");
        Assert.True(TestGame.Reported("[store] purchase " + NoAdsSku + ": cancelled"));
        Assert.True(TestGame.Reported("level 1001 iap 2, 1, 1, 1"));   // FAIL, NoAds, 1 = cancelled, from home
        Assert.False(UserData.Single.isNoADS);
        Assert.True(TestGame.Shown("HomeView/NoAds"));
        Assert.True(RestoreShown());

        int banners = Count("[ads] banner shown");
        // After HideAds the banner comes back within 2.1 s, adding exactly one "banner shown"
        // line.
        WJUtils.HideAds();
        TestGame.Run(2.1f);
        Assert.Equal(banners + 1, Count("[ads] banner shown"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APaidNoAdsPurchaseIsTrackedOnceStopsTheAdsAndIsKeptAfterARestart()
    {
        TestGame.Start(setup: () => Engine.Settings["facebook"] = "on");
        // From here the store accepts purchases, so the NoAds click grants the product instead of
        // cancelling.
        WJUtils.storePays = true;
        TestGame.Click("HomeView/NoAds");
        Assert.True(UserData.Single.isNoADS);
        Assert.False(TestGame.Shown("HomeView/NoAds"));
        Assert.False(RestoreShown());
        Assert.True(TestGame.Reported("level 1001 iap 1, 1, , 1"));
        Assert.True(TestGame.Reported("level 1001 pay 1, NoAds, 299.USD"));
        // The purchase reaches that tracker exactly once.
        Assert.Equal(1, Count("[Facebook] purchase 2.99 USD"));

        // Even with the delay passed, no banner and no interstitial appear once isNoADS is set.
        int banners = Count("[ads] banner shown");
        TestGame.Run(4);
        AllowInterstitial();
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelWin);
        Assert.Equal(banners, Count("[ads] banner shown"));
        Assert.False(TestGame.Reported("[ads] interstitial"));

        // The endless chapter is bought the same way, and unlocks.
        var endless = BranchTemplate.Lis().First(b => b.type != 1);
        TestGame.Click("HomeView/Plot");
        // The item index is the endless chapter's position in BranchTemplate.Lis(). storePays is
        // still true, so the click pays for it.
        TestGame.Click("StoriesView/Con/ScrollView/Viewport/Content/Item[" + BranchTemplate.Lis().IndexOf(endless) + "]");
        Assert.True(UserData.Single.CheckBranchLevelUnlokck(endless, endless.begin));
        Assert.Empty(Engine.Exceptions);

        TestGame.Restart();
        Assert.True(UserData.Single.isNoADS);
        Assert.False(TestGame.Shown("HomeView/NoAds"));
        Assert.False(RestoreShown());
        TestGame.Run(4);
        Assert.False(TestGame.Reported("[ads] banner shown"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RestoreFindsNothingAndChangesNothingThenRestoresWhatTheAccountOwns()
    {
        TestGame.Start();
        TestGame.Click("HomeView/LeftUp/Setting");
        TestGame.Click("HomeView/SettingCon/Up/Restore");
        Assert.True(TestGame.Reported("[store] restore: nothing to restore"));
        Assert.False(UserData.Single.isNoADS);
        Assert.True(TestGame.Shown("HomeView/NoAds"));
        Assert.True(RestoreShown());

        // Once the account owns the SKU, restore grants no-ads and hides both buttons.
        WJUtils.storeOwned.Add(NoAdsSku);
        TestGame.Click("HomeView/SettingCon/Up/Restore");
        Assert.True(UserData.Single.isNoADS);
        Assert.False(TestGame.Shown("HomeView/NoAds"));
        Assert.False(RestoreShown());
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(IapManager.IapResult.RepeatedPurchase, true, "iap 2, 1, 3, 1")]
    [InlineData(IapManager.IapResult.Other, false, "iap 2, 1, 2, 1")]
    public void PurchaseResultDecidesTheGrantAndWhatIsTracked(IapManager.IapResult result, bool granted, string tracked)
    {
        TestGame.Start();
        // The store's answer finds no receiver, so the purchase waits for the result given here.
        IapManager.instance.gameObject.SetActive(false);
        bool called = false;
        // The callback and the grant follow the result passed by hand below. RepeatedPurchase
        // grants and is tracked with code 3; Other grants nothing and is tracked with code 2.
        UserData.Single.Buy("NoAds", UserData.IapType.NoAds, NoAdsSku, 1, () => called = true);
        IapManager.purchaseFinishDelegate(NoAdsSku, result);
        Assert.Equal(granted, UserData.Single.isNoADS);
        Assert.Equal(granted, called);
        Assert.True(TestGame.Reported(tracked));
    }

    [Fact]
    public void RestoreGrantsNoAdsOnlyForItsSku()
    {
        TestGame.Start();
        bool called = false;
        UserData.Single.RestorePurchase(() => called = true);
        // A successful restore of a different SKU grants nothing and does not call back.
        IapManager.restoreFinishDelegate("another.sku", IapManager.IapResult.Success);
        Assert.False(UserData.Single.isNoADS);
        Assert.False(called);
    }

    [Fact]
    public void InterstitialWaitsForItsDelayAndNeedsTheNetworkAndAds()
    {
        TestGame.Start();
        bool closed = false;
        AllowInterstitial();
        // The first interstitial is shown once, calls its close callback and restores
        // Time.timeScale to Define.timeScale; it is tracked with reason None.
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelWin, () => closed = true);
        Assert.Equal(1, Count("[ads] interstitial (LevelComplete) shown"));
        Assert.True(closed);
        Assert.Equal(Define.timeScale, Time.timeScale);
        Assert.True(TestGame.Reported("ads interstitial action 2 placement 2 failed None"));

        // A second request right away is refused with Cooldown.
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelFail);
        Assert.True(TestGame.Reported("ads interstitial action 3 placement 1 failed Cooldown"));

        AllowInterstitial();
        Engine.Reachability = NetworkReachability.NotReachable;
        // With the delay passed but no network, the refusal reason is NetworkNotReachable.
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelFail);
        Assert.True(TestGame.Reported("ads interstitial action 3 placement 1 failed NetworkNotReachable"));

        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // With no-ads set, the request shows nothing: the count stays at 1.
        UserData.Single.isNoADS = true;
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelFail);
        Assert.Equal(1, Count("[ads] interstitial (LevelComplete) shown"));
    }

    [Fact]
    public void RewardedVideoNotReadyFailsWithAMessageAndNoReward()
    {
        TestGame.Start();
        // When ads are not ready, ShowRewardAds returns false, never calls back, shows message
        // 10014 and tracks NotReady.
        WJUtils.adsReady = false;
        bool? rewarded = null;
        Assert.False(AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.LevelWin, ok => rewarded = ok, null, null));
        TestGame.Run(0.1f);
        Assert.Null(rewarded);
        Assert.Equal(Common.GetString("10014"), Host.Find("MessageBox/Text").GetComponent<Text>().text);
        Assert.True(TestGame.Reported("ads rewardedVideo action 3 placement 1 failed NotReady"));
        Assert.False(TestGame.Reported("[ads] rewarded video"));
    }

    [Fact]
    public void InterstitialsFollowAWinALossAndADeclineOutsideTheirDelayAndVideosPayOnlyOnline()
    {
        TestGame.Start();
        AllowInterstitial();
        // Options 0 then 1 win level 1001. The interstitial after the win is tracked under level
        // 1002 because the unlock has already moved on.
        TestGame.Click("HomeView/ClickArea");
        Choose(0);
        Choose(1);   // level 1001 won: 1002 unlocked, so interstitials are due from here
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/btns/Double")), "win screen");
        TestGame.Run(0.5f);
        Assert.True(TestGame.Reported("level 1002 ads interstitial action 1 placement 2 failed None"));
        Assert.Equal(1, Count("[ads] interstitial (LevelComplete) shown"));

        TestGame.Click("ResultCView/btns/Double");
        Assert.True(TestGame.Reported("[ads] rewarded video LevelWin completed"));
        Assert.True(TestGame.Until(() => UserData.Single.gold == 200), "the win's coins times four");

        // Three seconds later, which is still within the win interstitial's delay, the replay is
        // lost at its first choice, so the loss is tracked as Cooldown and nothing new is shown.
        TestGame.Run(3);
        TestGame.Click("ResultCView/btns/Reset");
        Choose(1);   // a loss at the first choice: within the delay of the win's interstitial
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home after the loss");
        Assert.True(TestGame.Reported("placement 1 failed Cooldown"));
        Assert.Equal(1, Count("[ads] interstitial (LevelComplete) shown"));

        TestGame.Click("HomeView/ClickArea");
        Choose(0);
        // The network is cut just before the video option, so the option stays locked, message
        // 10013 appears and placement 10 is tracked as unreachable.
        Engine.Reachability = NetworkReachability.NotReachable;
        Choose(2);   // the third option asks for a video
        Assert.Equal(Common.GetString("10013"), Host.Find("MessageBox/Text").GetComponent<Text>().text);
        Assert.False(UserData.Single.CheckThirdOption(1001, 1));
        Assert.True(TestGame.Reported("ads rewardedVideo action 3 placement 10 failed NetworkNotReachable"));
        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        TestGame.Click("MainView/Actions/actionItem[0]");   // a loss at the second choice: the revive offer, declined
        Assert.True(TestGame.Until(() => TestGame.Shown("RelifeView/Thanks")), "revive offer");
        // The delay is cleared before declining the revive, so the decline shows the second
        // interstitial.
        AllowInterstitial();
        TestGame.Click("RelifeView/Thanks");
        Assert.True(TestGame.Reported("ads interstitial action 2 placement 4 failed None"));
        Assert.Equal(2, Count("[ads] interstitial (LevelComplete) shown"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TrackersGetTheLevelTheChoicesTheEndTheCoinsTheAdsAndThePurchase()
    {
        TestGame.Start();
        AllowInterstitial();
        TestGame.Click("HomeView/ClickArea");
        Choose(0);
        Choose(1);
        Assert.True(TestGame.Until(() => UserData.Single.gold == 50), "the win's coins");
        TestGame.Click("ResultCView/Home");
        TestGame.Click("HomeView/NoAds");
        // Each line only has to appear somewhere in the reports; their order is not checked.
        foreach (var line in new[] {
            "[RenveVanHelper] level 1001 levelStart ",
            "[DeltaDNA] level_start {level_id=1001}",
            "[RenveVanHelper] level 1001 chooseStart 0",
            "[RenveVanHelper] level 1001 chooseEnd 0, 0, 1",
            "[RenveVanHelper] level 1001 chooseEnd 1, 1, 1",
            "[RenveVanHelper] level 1001 levelEnd ",
            "[DeltaDNA] level_complete {level_id=1001, player_moves=2}",
            "[DeltaDNA] game_economy {level_id=1002, balance_sc=50, resource_name=Coin, resource_quantity=50, source_type=earned, source_context=GameSuccess}",
            "[RenveVanHelper] level 1002 ads interstitial action 2 placement 2 failed None",
            "[DeltaDNA] interstitial_video {level_id=1002, is_ad_view_fail=False, video_reason=LevelWin}",
            "[RenveVanHelper] level 1002 iap 0, 1, , 1",
            "[RenveVanHelper] level 1002 iap 2, 1, 1, 1" })
            Assert.True(TestGame.Reported(line), line);
    }

    [Fact]
    public void OnAChannelWithoutDeltaDnaAnAdjustAttributionIsDropped()
    {
        // With this channel value, an attribution event produces no line with that tracker's
        // prefix.
        TestGame.Start(setup: () => Engine.Settings["channel"] = "AMAZON");
        DeltaDNAEventHelper.TrackAdjustAttributionEvent("Organic", "", "", "", "", "");
        TestGame.Run(0.1f);
        Assert.False(TestGame.Reported("[DeltaDNA]"));
        Assert.Empty(Engine.Exceptions);
    }
}
