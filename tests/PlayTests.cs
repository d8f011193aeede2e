/*
 * Xunit facts that play whole levels through the UI. Each one starts from the home screen's click
 * area, taps the choice buttons under MainView/Actions, and follows what comes next: the win
 * screen, coins and saved progress, game over and revive, gifts, third-option videos, edit mode
 * and pause timing. The static helpers carry the common paths. Choices reads which buttons are
 * still live, WaitChoices and Pick wait for a given ChooseId before tapping, and Win and LoseLater
 * play two choices to a fixed outcome. Each fact calls TestGame.Start first and checks that
 * Engine.Exceptions stays empty.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// [Play]: a level from the home screen's start area to the win screen, game over and revive.
public class PlayTests
{
    /// <summary>The choices now on screen.</summary>
    static Transform[] Choices()
    {
        var actions = Host.Find("MainView/Actions");
        // A hidden or missing Actions panel yields no choices rather than null.
        if (actions == null || !actions.activeInHierarchy) return new Transform[0];
        // A choice already answered shows its ok or fail child, so those buttons are left out and
        // only untried options count.
        return Enumerable.Range(0, actions.transform.childCount).Select(i => actions.transform.GetChild(i))
            .Where(c => c.gameObject.activeSelf && !c.Find("ok").gameObject.activeSelf && !c.Find("fail").gameObject.activeSelf).ToArray();
    }

    /// <summary>Waits for the count choices of the given choice id, drawn (their Start has run).</summary>
    static void WaitChoices(int choice, int count = 3)
    {
        // Waiting on ChooseId as well as the count keeps a tap from landing on the previous
        // choice's buttons while they are still on screen.
        Assert.True(TestGame.Until(() => Choices().Length == count && UserData.Single.ChooseId == choice), "choices " + choice);
        TestGame.Run(0.1f);
    }

    /// <summary>Waits for the choices of the given choice id, then taps the one at index.</summary>
    static void Pick(int choice, int index, int count = 3)
    {
        WaitChoices(choice, count);
        Pointer.Click(Choices()[index].gameObject);
        // Gives the tapped choice time to start its reaction before the caller checks anything.
        TestGame.Run(0.2f);
    }

    /// <summary>The progress bar's segments lit in a colour ("green" or "red").</summary>
    static int Lit(string colour)
    {
        var bg = Host.Find("MainView/pro/bg").transform;
        // Counts the segments whose child of that colour is active; segments lit in the other
        // colour are not counted.
        return Enumerable.Range(0, bg.childCount).Count(i => bg.GetChild(i).Find(colour).gameObject.activeSelf);
    }

    static void StartLevel()
    {
        TestGame.Click("HomeView/ClickArea");
        Assert.True(TestGame.Until(() => TestGame.Shown("MainView")), "level");
    }

    /// <summary>Plays the current level to its end: choice 1 right at A, choice 2 right at B.</summary>
    static void Win()
    {
        StartLevel();
        Pick(0, 0);
        // Index 0 answers the first choice and index 1 answers the second.
        Pick(1, 1);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView")), "win screen");
    }

    /// <summary>Choice 1 right, choice 2 wrong: game over, then the revive window.</summary>
    static void LoseLater()
    {
        StartLevel();
        Pick(0, 0);
        Pick(1, 0);
        Assert.True(TestGame.Until(() => TestGame.Shown("GameOverView")), "game over");
        // A wrong second choice leads through GameOverView to the revive window.
        Assert.True(TestGame.Until(() => TestGame.Shown("RelifeView")), "revive");
    }

    static string Tex(string path) { return Host.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void ALevelWonAddsItsCoinsAndSavesTheNextLevel()
    {
        TestGame.Start();
        StartLevel();
        // Level 1001's stage prefab is instantiated as the first child of the SceneRoot object.
        Assert.Equal("Stage1001(Clone)", GameObject.FindGameObjectWithTag("SceneRoot").transform.GetChild(0).name);
        Assert.True(TestGame.Reported("levelStart 1, 0"));
        WaitChoices(0);
        Assert.Equal("Hit him with the lamp", Choices()[0].Find("Text").GetComponent<Text>().text);
        Pick(0, 0);
        Assert.True(TestGame.Until(() => Lit("green") == 1), "right choice lights the bar");
        // The bar's count given again starts its fills again at the first segment.
        var lp = (Widget.LevelProgress)typeof(MainView).GetField("lp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UIManager.GetWindow<MainView>());
        lp.cnt = 2;
        TestGame.Run(0.1f);
        lp.progressAdd = true;
        // After cnt is reset to 2, the first segment shows green again.
        Assert.True(Host.Find("MainView/pro/bg").transform.GetChild(0).Find("green").gameObject.activeSelf, "first segment");
        Pick(1, 1);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView")), "win screen");
        Assert.True(TestGame.Until(() => UserData.Single.gold == 50), "coins");
        // Winning level 1001 pays 50 coins and unlocks 1002.
        Assert.Equal(1002, UserData.Single.maxUnlockLevel);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/btns/Continue")));
        TestGame.Click("ResultCView/btns/Continue");
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home");
        // Level 1002 is shown to the player as "Level 2".
        Assert.Equal("Level 2", Tex("HomeView/LevelTex"));

        TestGame.Restart();
        Assert.Equal("Level 2", Tex("HomeView/LevelTex"));
        // The level and the coins survive a restart, so both were saved.
        Assert.Equal(50, UserData.Single.gold);

        // Past the last level the next is one picked before it, which exists and plays.
        UserData.Single.currLevel = UserData.Single.maxUnlockLevel = 1000 + UserData.Single.maxLevelCnt;
        StartLevel();
        // The last level has only two choices.
        Pick(0, 0, 2);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/btns/Continue")), "win screen");
        TestGame.Click("ResultCView/btns/Continue");
        int next = UserData.Single.currLevel;
        // The next level after the last one must fall between 1011 and 1019.
        Assert.InRange(next, 1011, 1019);
        StartLevel();
        // Map loads the level that was picked, not the one past the end.
        Assert.Equal(next, Map.currRoomId);
        WaitChoices(0, 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Level1006OpensWithTheCameraZoom()
    {
        TestGame.Start();
        UserData.Single.currLevel = UserData.Single.maxUnlockLevel = 1006;
        StartLevel();
        Assert.True(TestGame.Until(() => TestGame.Shown("MaskView")), "zoom, then the mask");
        var mask = Host.Find("MaskView").GetComponentInChildren<Image>();
        float last = 0;
        // last starts at 0, so the first check cannot count as falling. The wait ends on the first
        // frame whose alpha is below the previous frame's.
        Assert.True(TestGame.Until(() => { bool falling = mask.color.a < last; last = mask.color.a; return falling; }), "the mask fades out");
        // The alpha on that first falling frame is still above 0.8, which shows the fade began
        // from near full cover.
        Assert.True(mask.color.a > 0.8f, "the fade-out starts from full cover");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WinScreenDoublesTheCoinsReplaysTheLevelAndGoesHome()
    {
        TestGame.Start();
        Win();
        TestGame.Click("ResultCView/btns/Double");
        Assert.True(TestGame.Reported("[ads] rewarded video LevelWin completed"));
        // The rewarded video is simulated as completed, so the 50 coins are multiplied by
        // Define.Vedio_Double.
        Assert.True(TestGame.Until(() => UserData.Single.gold == 50 * Define.Vedio_Double), "doubled coins");
        // A tap after the 1.1 s lock pays nothing more.
        TestGame.Click("ResultCView/btns/Double");
        // Until returning false within 3 s means the gold never moved off the doubled amount.
        Assert.False(TestGame.Until(() => UserData.Single.gold != 50 * Define.Vedio_Double, 3), "paid once");

        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/btns/Reset")));
        TestGame.Click("ResultCView/btns/Reset");
        Assert.False(TestGame.Shown("ResultCView"));
        // Reset replays the same level, so currLevel stays at 1001 even though 1002 is unlocked.
        Assert.Equal(1001, UserData.Single.currLevel);
        Pick(0, 0);
        Pick(1, 1);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/Home")), "won again");
        TestGame.Click("ResultCView/Home");
        Assert.True(TestGame.Shown("HomeView"));
        // Going home from the win screen moves the current level on to 1002.
        Assert.Equal(1002, UserData.Single.currLevel);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EveryThirdLevelPassedFirstGivesTheNextGiftAfterItsVideo()
    {
        TestGame.Start();
        UserData.Single.currLevel = UserData.Single.maxUnlockLevel = 1003;
        // The gift for the first reward row must not be owned before the test, or the ownership
        // assertion would prove nothing.
        string gift = RewardsTemplate.Tem("1").itemId;
        Assert.False(UserData.Single.CheckIsOwn(gift));
        Win();
        Assert.True(TestGame.Until(() => TestGame.Shown("ChangeSkinView")), "gift");
        // The win screen's buttons stay hidden while the gift window is up.
        Assert.False(TestGame.Shown("ResultCView/btns/Continue"));
        TestGame.Click("ChangeSkinView/btns/Reward");
        Assert.True(UserData.Single.CheckIsOwn(gift));
        // The part of the item id before '_' names its DressType slot, and the gift ends up
        // equipped in that slot.
        Assert.Equal(gift, UserData.Single.GetEquipConfigName((UserData.DressType)System.Enum.Parse(typeof(UserData.DressType), gift.Split('_')[0])));
        Assert.False(TestGame.Shown("ChangeSkinView"));
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/btns/Continue")), "buttons back");

        // The gift comes with a first pass only.
        TestGame.Click("ResultCView/btns/Reset");
        Pick(0, 0);
        Pick(1, 1);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/btns/Continue")));
        // Winning the same level again through Reset opens no gift window.
        Assert.False(TestGame.Shown("ChangeSkinView"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CoinReviveCostsTwoHundredAndRewindsToTheChoice()
    {
        TestGame.Start();
        UserData.Single.gold = 250;
        LoseLater();
        // The wrong second choice lit one red segment.
        Assert.Equal(1, Lit("red"));
        Assert.True(TestGame.Shown("RelifeView/Gold"));
        Assert.False(TestGame.Shown("RelifeView/Thanks"));
        TestGame.Click("RelifeView/Gold");
        // The coin revive takes 200 of the 250 coins.
        Assert.Equal(50, UserData.Single.gold);
        Assert.True(TestGame.Until(() => Choices().Length == 3), "choices again");
        // The revive rewinds to the second choice, not to the start of the level.
        Assert.Equal(1, UserData.Single.ChooseId);
        // The red segment from the failed choice is cleared.
        Assert.Equal(0, Lit("red"));
        Assert.False(TestGame.Shown("RelifeView"));
        Pick(1, 1);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView")), "won after the revive");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UnderTwoHundredCoinsOnlyTheVideoRevives()
    {
        TestGame.Start();
        UserData.Single.gold = 199;
        LoseLater();
        // With 199 coins, the coin option is hidden.
        Assert.False(TestGame.Shown("RelifeView/Gold"));
        TestGame.Click("RelifeView/Video");
        Assert.True(TestGame.Reported("[ads] rewarded video Revive completed"));
        Assert.True(TestGame.Until(() => Choices().Length == 3), "choices again");
        // The video revive costs no coins.
        Assert.Equal(199, UserData.Single.gold);
        Assert.Equal(1, UserData.Single.ChooseId);
        Assert.Empty(Engine.Exceptions);
    }

    static float Rate()
    {
        var stage = GameObject.FindGameObjectWithTag("SceneRoot").transform.GetChild(0);
        // Reads the emission rate of the fx particle system on the current stage, to tell whether
        // the particles are shown.
        return stage.Find("fx").GetComponent<ParticleSystem>().emission.rateOverTime.constant;
    }

    [Fact]
    public void HomeFromTheWinScreenPutsTheRolesBackAsTheyLoaded()
    {
        TestGame.Start();
        StartLevel();
        WaitChoices(0);
        // A looping picture just back at its first is marked on its last, and put back there.
        var prop = GameObject.FindGameObjectWithTag("SceneRoot").transform.GetChild(0).Find("prop").GetComponent<EventAction>();
        // Makes the prop's picture loop so that Mark and ResetToMark are tested on a looping
        // picture.
        prop.isImgLoop = true;
        Pick(0, 0);
        prop.Mark();
        prop.ResetToMark();
        Assert.Equal("prop_1", prop.GetComponent<SpriteRenderer>().sprite.name);
        Pick(1, 1);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/Home")), "win screen");
        TestGame.Click("ResultCView/Home");
        // Back home, the particles are emitting at 10 again, as the stage loaded them.
        Assert.Equal(10, Rate());

        // The third options hide the particles twice; put back, they stay shown.
        StartLevel();
        Pick(0, 2);
        Pick(1, 2);
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/Home")), "win screen");
        TestGame.Click("ResultCView/Home");
        // Runs 6 s so any delayed change to the particles would have shown before the rate is
        // checked.
        TestGame.Run(6);
        Assert.Equal(10, Rate());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DecliningOrLettingTheCountdownRunOutGoesHome()
    {
        TestGame.Start();
        LoseLater();
        Assert.True(TestGame.Until(() => TestGame.Shown("RelifeView/Thanks")), "thanks");
        TestGame.Click("RelifeView/Thanks");
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home after thanks");

        LoseLater();
        // With no tap, the revive countdown sends the game home within 6 s.
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView"), 6), "home after the countdown");
        Assert.False(TestGame.Shown("RelifeView"));
        // Losing leaves the current level at 1001.
        Assert.Equal(1001, UserData.Single.currLevel);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWrongFirstChoiceGoesHomeWithoutARevive()
    {
        TestGame.Start();
        StartLevel();
        Pick(0, 1);
        Assert.True(TestGame.Until(() => TestGame.Shown("GameOverView")), "game over");
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home");
        // A wrong first choice skips the revive window.
        Assert.False(TestGame.Shown("RelifeView"));
        // The lost level unlocks nothing.
        Assert.Equal(1001, UserData.Single.maxUnlockLevel);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheThirdOptionAsksForAVideoOncePerLevelAndChoice()
    {
        TestGame.Start();
        StartLevel();
        Pick(0, 2);
        Assert.True(TestGame.Reported("[ads] rewarded video ThirdOption completed"));
        // Watching the video is recorded per level and per choice, here (1001, 0).
        Assert.True(UserData.Single.CheckThirdOption(1001, 0));
        WaitChoices(1);
        // The third option at choice 1 still shows its video mark, since only choice 0 was
        // recorded.
        Assert.True(Choices()[2].Find("video").gameObject.activeSelf);
        TestGame.Click("MainView/Home");
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home");

        TestGame.Restart();
        StartLevel();
        WaitChoices(0);
        // After a restart, the record for (1001, 0) is still kept, so no video mark is shown
        // there.
        Assert.False(Choices()[2].Find("video").gameObject.activeSelf);
        Pick(0, 2);
        Assert.False(TestGame.Reported("rewarded video ThirdOption"));
        Pick(1, 2);
        Assert.True(TestGame.Reported("[ads] rewarded video ThirdOption completed"));
        Assert.True(UserData.Single.CheckThirdOption(1001, 1));
        // The record for level 1001 does not carry over to level 1002.
        Assert.False(UserData.Single.CheckThirdOption(1002, 0));
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView")), "win screen");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheLevelsHomeButtonGoesHome()
    {
        TestGame.Start();
        StartLevel();
        TestGame.Click("MainView/Home");
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home");
        Assert.False(TestGame.Shown("MainView"));
        // Leaving the level clears Map.Ins.
        Assert.True(Map.Ins == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EditModeLoadsTheStageFromResourcesAndEndsInMessageBoxes()
    {
        TestGame.Start(edit: true);
        UserData.Single.currLevel = 1006;
        StartLevel();
        // In edit mode the stage is loaded from Resources and instantiated under SceneRoot.
        Assert.Equal("Stage1006(Clone)", GameObject.FindGameObjectWithTag("SceneRoot").transform.GetChild(0).name);
        Pick(0, 1);
        Assert.True(TestGame.Until(() => TestGame.Shown("MessageBox") && Tex("MessageBox/Text") == "GAME OVER！"), "game over box");
        TestGame.Run(3);
        Assert.False(TestGame.Shown("GameOverView"));
        // In edit mode, game over shows only a message box; neither the game over window nor the
        // home screen follows within 3 s.
        Assert.False(TestGame.Shown("HomeView"));

        TestGame.Click("MainView/Home");
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home");
        // A side story's level: its level data too comes from the levels file.
        var story = BranchTemplate.Tem(1);
        UserData.Single.UnlockBranch(story, story.begin);
        // Waits up to 120 s of game time for the side story's first level config to become
        // available.
        Assert.True(TestGame.Until(() => WebApi.GetLevelConfig(story.begin) != null, 120), "config");
        TestGame.Click("HomeView/Plot");
        // Opens the stories list from home and starts its first entry.
        TestGame.Click("StoriesView/Con/ScrollView/Viewport/Content/Item[0]");
        WaitChoices(0);
        // The stage loaded is the one for the side story's begin level.
        Assert.Equal("Stage" + story.begin + "(Clone)", GameObject.FindGameObjectWithTag("SceneRoot").transform.GetChild(0).name);
        Pick(0, 0);
        Assert.True(TestGame.Until(() => TestGame.Shown("MessageBox") && Tex("MessageBox/Text") == "完成关卡！"), "level end box");
        TestGame.Run(3);
        // The level-end message box replaces the win screen in edit mode.
        Assert.False(TestGame.Shown("ResultCView"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ATalkDelayReadsTheSameUnderACommaDecimalLocale()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            TestGame.Start();
            StartLevel();
            // Level 1001's first bubble is a line for 2 s, then the emoji after a 0.5 s delay.
            Assert.True(TestGame.Until(() => TestGame.Shown("TalkView/Image/TipImg"), 4), "emoji");
            Assert.Empty(Engine.Exceptions);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void PauseTimeIsLeftOutOfTheLevelTime()
    {
        TestGame.Start();
        StartLevel();
        Engine.ApplicationPause(true);
        // Two seconds of real time pass while the game is paused.
        Thread.Sleep(2000);
        Engine.ApplicationPause(false);
        Pick(0, 0);
        Pick(1, 1);
        Assert.True(TestGame.Until(() => TestGame.Reported("levelEnd")), "level end");
        string report;
        // Engine.Reports is read under its lock, and the first levelEnd report is taken.
        lock (Engine.Reports) report = Engine.Reports.First(r => r.Contains("levelEnd"));
        // The first field after "levelEnd " is the level time in seconds, parsed with the
        // invariant culture.
        double seconds = double.Parse(report.Split(new[] { "levelEnd " }, System.StringSplitOptions.None)[1].Split(',')[0], CultureInfo.InvariantCulture);
        // The level time stays under 1.5 s, so the 2 s pause was not counted.
        Assert.InRange(seconds, 0, 1.5);
        Assert.Empty(Engine.Exceptions);
    }
}
