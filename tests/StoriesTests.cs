/*
 * Covers the level picker and the side-story chapters: cell sprites for current, passed and locked
 * levels, unlocking chapters by video or by the no-ads purchase, their progress bars, and what a
 * declined revive does. Cells and Chapters are path prefixes for the two scroll lists; cells are
 * named by level number and chapters by position. StartWithConfig waits for the server config, and
 * Playing counts a level as started only once it is on screen.
 */
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// [Stories]: the level picker and the side stories (branch levels).
public class StoriesTests
{
    const string Cells = "LevelView/Con/ScrollView/Viewport/Content/";
    const string Chapters = "StoriesView/Con/ScrollView/Viewport/Content/";

    static string Sprite(string path) { return Host.Find(path).GetComponent<Image>().sprite.name; }
    /// <summary>
    /// The value is the progress bar's Image fill, from 0 to 1.
    /// </summary>
    static float Progress(int chapter) { return Host.Find(Chapters + "Item[" + chapter + "]/pro/Value").GetComponent<Image>().fillAmount; }
    static bool HomeAnimator(string state) { return Host.Find("HomeView/Level").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

    /// <summary>
    /// The room id alone is not enough, because it can change while a dialog still blocks play, so
    /// the first action must also be shown.
    /// </summary>
    static bool Playing(int room) { return Map.currRoomId == room && TestGame.Shown("MainView/Actions/actionItem[0]"); }

    /// <summary>A first start, once the server's config (where branch stages are downloaded from) is in.</summary>
    static void StartWithConfig()
    {
        TestGame.Start();
        // A loaded config for level 2006 is the sign that the download has finished.
        Assert.True(TestGame.Until(() => WebApi.GetLevelConfig(2006) != null, 120), "config");
    }

    /// <summary>Opens the chapter at index from the home screen.</summary>
    static void OpenChapter(int index)
    {
        TestGame.Click("HomeView/Plot");
        TestGame.Click(Chapters + "Item[" + index + "]");
    }

    [Fact]
    public void LevelPickerShowsLockedLevelsPlaysAnUnlockedOneAndCloses()
    {
        TestGame.Start();
        // currLevel stays at 1001, so 1001 gets level_curr while 1003, the highest unlocked level,
        // gets level_finish and 1004 is locked.
        UserData.Single.maxUnlockLevel = 1003;
        TestGame.Click("HomeView/Level");
        Assert.Equal("level_curr", Sprite(Cells + "1001/Image"));
        Assert.Equal("level_finish", Sprite(Cells + "1003/Image"));
        Assert.Equal("3", Host.Find(Cells + "1003/Name").GetComponent<Text>().text);
        Assert.Equal("level_lock", Sprite(Cells + "1004/Image"));
        // A locked cell hides its number.
        Assert.False(TestGame.Shown(Cells + "1004/Name"));
        // The home Level animator is in "start" while the picker is open and in "reset" after it
        // closes; the coin bar is hidden and then shown to match.
        Assert.True(HomeAnimator("start"));
        Assert.False(TestGame.Shown("GoldView/con"));

        TestGame.Click(Cells + "1004");
        Assert.Equal(Common.GetString("10016"), Host.Find("MessageBox/Text").GetComponent<Text>().text);
        TestGame.Click("LevelView/Con/CloseBtn");
        Assert.False(TestGame.Shown("LevelView"));
        Assert.True(HomeAnimator("reset"));
        Assert.True(TestGame.Shown("GoldView/con"));

        TestGame.Click("HomeView/Level");
        TestGame.Click(Cells + "1003");
        Assert.True(TestGame.Until(() => Playing(1003)));
        Assert.Equal(1003, UserData.Single.currLevel);

        // 1003 now pulses; once 1001 is picked again, 1003 is back at its size.
        TestGame.Click("MainView/Home");
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home");
        TestGame.Click("HomeView/Level");
        TestGame.Run(0.3f);
        TestGame.Click(Cells + "1001");
        Assert.True(TestGame.Until(() => Playing(1001)));
        TestGame.Click("MainView/Home");
        Assert.True(TestGame.Until(() => TestGame.Shown("HomeView")), "home");
        TestGame.Click("HomeView/Level");
        // After 1001 is picked, cell 1003 is back at scale 1.
        Assert.Equal(1f, Host.Find(Cells + "1003").transform.localScale.x);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StoryChapterUnlocksByVideoAndItsWinIsListedAfterARestart()
    {
        StartWithConfig();
        UserData.Single.maxUnlockLevel = UserData.Single.currLevel = 1003;
        TestGame.Click("HomeView/Plot");
        Assert.Equal("Story 1", Host.Find(Chapters + "Item[0]/Name").GetComponent<Text>().text);
        // The first story is unlocked by video and the endless chapter, item 2, by purchase.
        Assert.True(TestGame.Shown(Chapters + "Item[0]/Video"));
        Assert.Equal("Endless", Host.Find(Chapters + "Item[2]/Name").GetComponent<Text>().text);
        Assert.True(TestGame.Shown(Chapters + "Item[2]/Gold"));

        TestGame.Click(Chapters + "Item[0]");
        // Confirming plays the video, then loads branch level 2001 with isBranchMap set.
        TestGame.Click("DialogBox/btns/sure");
        Assert.True(TestGame.Reported("[ads] rewarded video ThirdOption completed"));
        Assert.True(TestGame.Until(() => Playing(2001)));
        Assert.True(UserData.isBranchMap);
        TestGame.Click("MainView/Actions/actionItem[0]");
        Assert.True(TestGame.Until(() => TestGame.Shown("ResultCView/btns/Continue")));
        // A branch win leaves maxUnlockLevel at 1003, and the skin progress reads 66%.
        Assert.Equal(1003, UserData.Single.maxUnlockLevel);
        Assert.Equal("66%", Host.Find("ResultCView/skinProgress/Text").GetComponent<Text>().text);

        TestGame.Click("ResultCView/btns/Continue");
        Assert.True(TestGame.Until(() => TestGame.Shown("StoriesView")));
        // One win puts chapter 0 at half progress and removes its video badge.
        Assert.Equal(0.5f, Progress(0));
        Assert.False(TestGame.Shown(Chapters + "Item[0]/Video"));
        TestGame.Click("StoriesView/Con/CloseBtn");
        // Closing the stories view clears isBranchMap.
        Assert.False(UserData.isBranchMap);
        Assert.False(TestGame.Shown("StoriesView"));

        TestGame.Restart();
        TestGame.Click("HomeView/Plot");
        // After the restart the progress is still there, and chapter 1 remains empty.
        Assert.Equal(0.5f, Progress(0));
        Assert.Equal(0f, Progress(1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EndlessChapterOpensOnlyAfterTheNoAdsPurchase()
    {
        StartWithConfig();
        // Template 3 is the endless chapter, shown at list index 2.
        var endless = BranchTemplate.Tem(3);
        OpenChapter(2);
        // A cancelled purchase leaves level 2005 locked, and a second later no level has opened.
        Assert.True(TestGame.Reported("[store] purchase st20200318stgnoads: cancelled"));
        Assert.False(UserData.Single.CheckBranchLevelUnlokck(endless, 2005));
        TestGame.Run(1);
        Assert.False(TestGame.Shown("MainView"));

        WJUtils.storePays = true;
        TestGame.Click(Chapters + "Item[2]");
        Assert.True(UserData.Single.CheckBranchLevelUnlokck(endless, 2005));
        Assert.True(TestGame.Until(() => Playing(2005)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LaterStoryLevelWaitsForItsVideoAndADeclineGoesHome()
    {
        StartWithConfig();
        var story = BranchTemplate.Tem(1);
        // With 2001 unlocked and passed, the chapter resumes at 2002. The room is already set
        // while the video dialog waits.
        UserData.Single.UnlockBranch(story, 2001);
        UserData.Single.PassBranch(story, 2001);
        OpenChapter(0);
        Assert.True(TestGame.Until(() => TestGame.Shown("DialogBox/btns/cancel")));
        Assert.Equal(2002, Map.currRoomId);
        // Cancelling returns to the stories view with 2002 still locked.
        TestGame.Click("DialogBox/btns/cancel");
        Assert.True(TestGame.Until(() => TestGame.Shown("StoriesView")));
        Assert.False(UserData.Single.CheckBranchLevelUnlokck(story, 2002));

        TestGame.Click(Chapters + "Item[0]");
        Assert.True(TestGame.Until(() => TestGame.Shown("DialogBox/btns/sure")));
        // Until the video is confirmed, the level's actions are not shown.
        Assert.False(TestGame.Shown("MainView/Actions/actionItem[0]"));
        TestGame.Click("DialogBox/btns/sure");
        Assert.True(UserData.Single.CheckBranchLevelUnlokck(story, 2002));
        Assert.True(TestGame.Until(() => Playing(2002)));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(1, 2002, false)]
    [InlineData(3, 2006, true)]
    public void DecliningTheReviveResetsTheChapterButKeepsAnEndlessUnlock(int chapter, int level, bool unlockKept)
    {
        StartWithConfig();
        var bt = BranchTemplate.Tem(chapter);
        // Unlocking through bt.end and passing bt.begin makes the chapter resume at the data's
        // level: 2002 for the story and 2006 for the endless chapter.
        UserData.Single.UnlockBranch(bt, bt.end);
        UserData.Single.PassBranch(bt, bt.begin);
        OpenChapter(chapter - 1);
        Assert.True(TestGame.Until(() => Playing(level)));
        TestGame.Click("MainView/Actions/actionItem[1]");
        Assert.True(TestGame.Until(() => TestGame.Shown("RelifeView/Thanks")));
        // Declining the revive sends the chapter back to bt.begin and empties its bar. The story
        // chapter loses its unlock, while the endless chapter keeps it.
        TestGame.Click("RelifeView/Thanks");
        Assert.True(TestGame.Until(() => TestGame.Shown("StoriesView")));
        Assert.Equal(bt.begin, UserData.Single.GetBranchCurrLevel(bt));
        Assert.Equal(unlockKept, UserData.Single.CheckBranchLevelUnlokck(bt, bt.begin));
        Assert.Equal(0f, Progress(chapter - 1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheReopenedStoriesAndLevelPickerHideTheGuideAndARestoreInStoriesHidesItsButton()
    {
        TestGame.Start();
        // As in the guide test, 200 coins opens the guide at the restart.
        UserData.Single.gold = 200;
        TestGame.Restart();
        TestGame.Click("HomeView/Plot");
        TestGame.Click("StoriesView/Con/CloseBtn");
        // The guide image shows after the stories view first closes, then stays hidden once the
        // stories view or the level picker is reopened.
        Assert.True(TestGame.Shown("GuidView/Image"));
        TestGame.Click("HomeView/Plot");
        Assert.False(TestGame.Shown("GuidView/Image"));
        TestGame.Click("StoriesView/Con/CloseBtn");
        TestGame.Click("HomeView/Level");
        TestGame.Click("LevelView/Con/CloseBtn");
        TestGame.Click("HomeView/Level");
        Assert.False(TestGame.Shown("GuidView/Image"));
        TestGame.Click("LevelView/Con/CloseBtn");
        TestGame.Click("HomeView/Plot");
        // A restore from the stories view grants no-ads and hides that view's ReStore button.
        WJUtils.storeOwned.Add("st20200318stgnoads");
        TestGame.Click("StoriesView/Con/ReStore");
        Assert.True(UserData.Single.isNoADS);
        Assert.False(TestGame.Shown("StoriesView/Con/ReStore"));
        Assert.Empty(Engine.Exceptions);
    }
}
