/*
 * Checks the first start and the home screen: the level and coin labels, the settings panel's
 * switches and links, share, leaderboard, the guide and the back key. Each step is a click on an
 * object path, followed by reading a component or a reported line. Tex and Tog read a component at
 * a path looked up through Host.Find. Most tests end by requiring Engine.Exceptions to be empty,
 * which catches errors thrown during the frames that ran.
 */
using System.IO;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// [Start]: the start, the home screen and its settings.
public class StartTests
{
    static Text Tex(string path) { return Host.Find(path).GetComponent<Text>(); }
    static Toggle Tog(string path) { return Host.Find(path).GetComponent<Toggle>(); }

    [Fact]
    public void StartRunsTheLoadingBarThenShowsLevelOneAndCoins()
    {
        TestGame.Start();
        Assert.Equal("Level 1", Tex("HomeView/LevelTex").text);
        Assert.Equal("0", Tex("GoldView/con/Text").text);
        Assert.False(TestGame.Shown("LoadView"));
        // The config request is only awaited, with a limit of 120, after the home screen is
        // already up.
        Assert.True(TestGame.Until(() => TestGame.Reported("[server] POST /getconf"), 120));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SettingsSwitchesAreInvertedAndKeptAfterARestart()
    {
        TestGame.Start();
        TestGame.Click("HomeView/LeftUp/Setting");
        Assert.True(TestGame.Shown("HomeView/SettingCon"));
        // The switches are inverted: sound is on at start, yet the Voice toggle reads off.
        Assert.False(Tog("HomeView/SettingCon/Up/Voice").isOn);

        // Turning all three switches on disables voice, music and shake, hides the toggle's
        // Background image, and makes a button sound return -1.
        TestGame.Click("HomeView/SettingCon/Up/Voice");
        TestGame.Click("HomeView/SettingCon/Up/Music");
        TestGame.Click("HomeView/SettingCon/Up/Snake");
        Assert.False(Voice.GetVoice());
        Assert.False(Voice.GetMusic());
        Assert.False(UserData.Single.isShake);
        Assert.False(Host.Find("HomeView/SettingCon/Up/Voice/Background").GetComponent<Image>().enabled);
        Assert.Equal(-1, Common.PlaySoundEffect("Common:button"));

        TestGame.Click("HomeView/SettingCon/Close");
        Assert.False(TestGame.Shown("HomeView/SettingCon"));
        // The Setting button both opens and closes the panel, and the coin bar stays hidden while
        // the panel is open.
        TestGame.Click("HomeView/LeftUp/Setting");
        Assert.False(TestGame.Shown("GoldView/con"));
        TestGame.Click("HomeView/LeftUp/Setting");
        Assert.False(TestGame.Shown("HomeView/SettingCon"));
        Assert.True(TestGame.Shown("GoldView/con"));

        // After a restart every toggle reads on, which here means its feature is still off, as
        // isShake confirms.
        TestGame.Restart();
        Assert.True(Tog("HomeView/SettingCon/Up/Voice").isOn);
        Assert.True(Tog("HomeView/SettingCon/Up/Music").isOn);
        Assert.True(Tog("HomeView/SettingCon/Up/Snake").isOn);
        Assert.False(UserData.Single.isShake);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EachLinkOpensItsAddressAndTheGdprSwitchCallsTheConsentModule()
    {
        TestGame.Start(setup: () => Engine.Settings["eu"] = "on");
        TestGame.Click("HomeView/LeftUp/Setting");
        // Each Define.Url entry has a button named by its key, and clicking it reports the entry's
        // value.
        foreach (var link in Define.Url)
        {
            TestGame.Click("HomeView/SettingCon/Url/" + link.Key);
            Assert.True(TestGame.Reported("[url] " + link.Value));
        }
        // The settings switch reaches the same consent page 3 as the notice does.
        TestGame.Click("HomeView/SettingCon/Up/Gdpr");
        Assert.True(TestGame.Reported("[Gdpr] consent page 3"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GdprSwitchIsShownOnlyInTheEu()
    {
        TestGame.Start();
        TestGame.Click("HomeView/LeftUp/Setting");
        Assert.False(TestGame.Shown("HomeView/SettingCon/Up/Gdpr"));
    }

    [Fact]
    public void ShareWritesTheIconOnceAndHandsItOn()
    {
        TestGame.Start();
        TestGame.Click("HomeView/LeftUp/Share");
        var path = Common.GetShareIconPath();
        Assert.True(File.Exists(path));
        Assert.True(TestGame.Reported("SharePhoto " + path + " \"" + Common.GetString("10025") + "\" market://details?id=com.example.savethegirl.cn"));
        // The file is overwritten with one byte. A second share leaves it at one byte, so an
        // existing icon is not written again.
        File.WriteAllBytes(path, new byte[] { 1 });
        TestGame.Click("HomeView/LeftUp/Share");
        Assert.Single(File.ReadAllBytes(path));
    }

    [Fact]
    public void LeaderboardReachesTheStandIn()
    {
        TestGame.Start();
        TestGame.Click("HomeView/LeftUp/Rank");
        Assert.True(TestGame.Reported("[social] ShowLeaderboardUI"));
    }

    [Theory]
    [InlineData(200, 0, true)]
    [InlineData(199, 0, false)]
    [InlineData(500, 1, false)]
    public void GuideOpensWithTwoHundredCoinsUntilItEnds(int gold, int guideEnded, bool shown)
    {
        TestGame.Start();
        Assert.False(UIManager.IsActiveWindow<GuidView>());
        // Gold and GuideActive are set after the first start and only take effect at the restart.
        // 200 coins opens the guide, 199 does not, and 500 with the guide ended does not.
        UserData.Single.gold = gold;
        UserData.Single.GuideActive = guideEnded == 0;
        TestGame.Restart();
        Assert.Equal(shown, UIManager.IsActiveWindow<GuidView>());
    }

    [Fact]
    public void BackKeyReachesTheNativeSide()
    {
        TestGame.Start();
        // Escape is forwarded as native action 16 after a frame has run.
        Engine.PressKey(KeyCode.Escape);
        TestGame.Run(0.1f);
        Assert.True(TestGame.Reported("CallAction_Void 16"));
    }
}
