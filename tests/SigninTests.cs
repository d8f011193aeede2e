/*
 * Drives the home screen's daily sign-in window and the EU consent notice through start and
 * restart cycles, then checks PlayerPrefs, UserData and the lines the game reports. SaveSignDate
 * seeds the stored date and index that UserData.signinAward reads. StartAt1005 makes the window
 * due, because a fresh start at level 1 shows no window. The consent tests turn the "eu" engine
 * setting on before the start, then check the notice's click, its timed close and
 * UserData.isSHowGdprTip.
 */
using System;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// [Sign-in]: the daily sign-in reward and the GDPR notice on the home screen.
public class SigninTests
{
    /// <summary>
    /// The date is stored as three separate ints, so the due check compares year, month and day.
    /// The index is the last paid cell. Yesterday with index 2 shows Day2 masked and Day3 current,
    /// and signinAward then returns that index, or -1 when nothing is due.
    /// </summary>
    static void SaveSignDate(DateTime date, int index)
    {
        PlayerPrefs.SetInt("SIGN_YEAR", date.Year);
        PlayerPrefs.SetInt("SIGN_MONTH", date.Month);
        PlayerPrefs.SetInt("SIGN_DAY", date.Day);
        PlayerPrefs.SetInt("SIGN_INDEX", index);
    }

    /// <summary>A player past level 1004 (a first start, then a start with level 1005 unlocked).</summary>
    static void StartAt1005(Action setup = null)
    {
        TestGame.Start();
        Assert.False(TestGame.Shown("SigninView"));
        // The caller's setup runs inside the same restart as the level write, so a seeded sign-in
        // date is in place before the window decides whether to open.
        TestGame.Restart(setup: () => { PlayerPrefs.SetInt("MAX_UNLOCK_LEVEL", 1005); setup?.Invoke(); });
    }

    [Fact]
    public void SignInPaysTodayThenTheNextDayByVideoAndNotAgainToday()
    {
        StartAt1005();
        Assert.True(TestGame.Shown("SigninView/con/Day1/Curr"));
        Assert.Equal("Day 1", Host.Find("SigninView/con/Day1/Day").GetComponent<Text>().text);

        // Day 1 pays 50 coins, and the stored index moves from 0 to 1, which makes Day2 the
        // current cell.
        TestGame.Click("SigninView/btns/Award");
        Assert.True(TestGame.Until(() => UserData.Single.gold == 50));
        Assert.Equal(1, PlayerPrefs.GetInt("SIGN_INDEX"));
        Assert.True(TestGame.Shown("SigninView/con/Day2/Curr"));

        // The next day's reward is taken early by video: gold goes from 50 to 150, the window
        // closes and the index reaches 2.
        TestGame.Click("SigninView/btns/NextAward");
        Assert.True(TestGame.Reported("rewarded video SIGN_NEXT_AWARD completed"));
        Assert.True(TestGame.Until(() => UserData.Single.gold == 150 && !TestGame.Shown("SigninView")));
        Assert.Equal(2, PlayerPrefs.GetInt("SIGN_INDEX"));

        // The stored date is now today, so a same-day restart opens no window.
        TestGame.Restart();
        Assert.False(TestGame.Shown("SigninView"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnALaterDayTheNextCellIsCurrentAndDoublePaysTwice()
    {
        StartAt1005(() => SaveSignDate(DateTime.Now.AddDays(-1), 2));
        Assert.True(TestGame.Shown("SigninView/con/Day2/Mask"));
        Assert.True(TestGame.Shown("SigninView/con/Day3/Curr"));

        // Yesterday's date with index 2 makes Day3 due. The doubled reward takes gold from 0 to
        // 300 and moves the index to 3.
        TestGame.Click("SigninView/btns/DoubleAward");
        Assert.True(TestGame.Reported("rewarded video SIGN_DOUBLE completed"));
        Assert.True(TestGame.Until(() => UserData.Single.gold == 300));
        Assert.Equal(3, PlayerPrefs.GetInt("SIGN_INDEX"));

        // Thanks only closes the window; two more seconds pass with gold still at 300, so no
        // second payment follows.
        TestGame.Click("SigninView/btns/Thanks");
        Assert.False(TestGame.Shown("SigninView"));
        TestGame.Run(2);
        Assert.Equal(300, UserData.Single.gold);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SignInIsDueFromLevel1005OnceADayAndWrapsAfterSevenDays()
    {
        TestGame.Start();
        var now = DateTime.Now;
        SaveSignDate(now.AddDays(-1), 4);
        // Below level 1005 nothing is due even with yesterday's date; raising maxUnlockLevel alone
        // makes index 4 due.
        Assert.Equal(-1, UserData.Single.signinAward);
        UserData.Single.maxUnlockLevel = 1005;
        Assert.Equal(4, UserData.Single.signinAward);

        SaveSignDate(now, 4);
        Assert.Equal(-1, UserData.Single.signinAward);
        // An earlier month or year counts, whatever its day number.
        SaveSignDate(new DateTime(now.Year, now.Month, 1).AddDays(-1), 4);
        Assert.Equal(4, UserData.Single.signinAward);
        // December 31 has a larger day number than today, but the earlier year still makes it due.
        SaveSignDate(new DateTime(now.Year - 1, 12, 31), 4);
        Assert.Equal(4, UserData.Single.signinAward);

        // Index 6 is the seventh cell. Paying it wraps the index to 0 and stores today, so nothing
        // is due; yesterday's date with index 0 then makes cell 0 due.
        SaveSignDate(now.AddDays(-1), 6);
        UserData.Single.AwardSignin();
        Assert.Equal(0, PlayerPrefs.GetInt("SIGN_INDEX"));
        Assert.Equal(-1, UserData.Single.signinAward);
        SaveSignDate(now.AddDays(-1), 0);
        Assert.Equal(0, UserData.Single.signinAward);
    }

    [Fact]
    public void GdprNoticeHandsAClickToTheConsentModuleAndDoesNotOpenAgain()
    {
        TestGame.Start(setup: () => Engine.Settings["eu"] = "on");
        Assert.True(TestGame.Shown("GDPRView/con/bg"));

        TestGame.Click("GDPRView/con/bg");
        // A click on the notice body hands over to the consent module's page 3, closes the view
        // and clears the flag.
        Assert.True(TestGame.Reported("[Gdpr] consent page 3"));
        Assert.False(TestGame.Shown("GDPRView"));
        Assert.False(UserData.isSHowGdprTip);

        // A later return from the dress scene to the home screen does not bring the notice back.
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        TestGame.Run(0.5f);
        Assert.True(TestGame.Shown("HomeView"));
        Assert.False(TestGame.Shown("GDPRView"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GdprNoticeLeftAloneSlidesUpAndClosesAfterAboutSixSeconds()
    {
        TestGame.Start(setup: () => Engine.Settings["eu"] = "on");
        // At 5.5 s the notice is still open with its background in the bg_up state, and it must
        // close within the next 1.5 s.
        TestGame.Run(5.5f);
        Assert.True(Host.Find("GDPRView/con/bg").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("bg_up"));
        Assert.True(UserData.isSHowGdprTip);
        Assert.True(TestGame.Until(() => !TestGame.Shown("GDPRView"), 1.5f));
        Assert.False(UserData.isSHowGdprTip);
    }

    [Fact]
    public void GdprNoticeIsOnlyForTheEuAndItsFlagClearsWhenClosedWithTheOtherWindows()
    {
        TestGame.Start();
        Assert.False(TestGame.Shown("GDPRView"));
        Assert.False(UserData.isSHowGdprTip);

        TestGame.Restart(setup: () => Engine.Settings["eu"] = "on");
        // CloseAllWindows clears the flag along with closing the notice.
        UIManager.CloseAllWindows();
        TestGame.Run(0.1f);
        Assert.False(TestGame.Shown("GDPRView"));
        Assert.False(UserData.isSHowGdprTip);
    }
}
