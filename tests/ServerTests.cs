using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// [Server]: the config from the game's server, downloaded levels, no network or no server, the upgrade prompt.
// Each test has its own server stand-in on a free loopback port, packing its own copy of the stages.
public class ServerTests : IDisposable
{
    readonly string stages = Path.Combine(Path.GetTempPath(), "server-test-" + Guid.NewGuid().ToString("N"));
    readonly GameServer server;

    public ServerTests()
    {
        Directory.CreateDirectory(stages);
        CopyStage(1006);
        server = new GameServer(stages, 0);
        server.Start();
    }

    public void Dispose() { server.Stop(); Directory.Delete(stages, true); }

    string Stage(int id) { return Path.Combine(stages, "stage" + id + ".prefab"); }
    void CopyStage(int id) { File.Copy(Path.Combine(TestGame.Repo, "src", "Resources", "Room", "stage" + id + ".prefab"), Stage(id)); }
    /// <summary>The md5 of the level's bundle as the server packs it now: the asset name Stage{id} mapped to the prefab.</summary>
    string Md5(int id) { return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes("{\"Stage" + id + "\":\n" + File.ReadAllText(Stage(id)) + "}\n"))); }

    /// <summary>A first start against this server, up to the home screen with the config answered.</summary>
    void Start() { TestGame.Start(setup: () => Constant.Get().serverUrl = server.Url); Settle(); }
    void Restart(Action setup = null) { TestGame.Restart(setup: () => { Constant.Get().serverUrl = server.Url; setup?.Invoke(); }); Settle(); }

    static int Count(string part) { lock (Engine.Reports) return Engine.Reports.Count(r => r.Contains(part)); }
    static int Posts() { return Count("[server] POST /getconf"); }
    static int Gets(int id) { return Count("[server] GET /bundles/Stage" + id + ".bundle"); }
    /// <summary>Runs frames until done holds, with time for the real requests in flight (false after 2 minutes of game time).</summary>
    static bool Until(Func<bool> done) { return TestGame.Until(done, 120); }
    /// <summary>Runs frames until no request is in flight and none follows within half a second.</summary>
    static void Settle() { do Until(() => Engine.requestsInFlight == 0); while (TestGame.Until(() => Engine.requestsInFlight > 0, 0.5f)); }

    /// <summary>The level's bundle as the server has it now is kept under persistentDataPath and recorded.</summary>
    bool Kept(int id)
    {
        return ResItem.GetMD5(id) == Md5(id) && File.Exists(Path.Combine(TestGame.Data, "Res", Md5(id)));
    }

    static string Message() { return TestGame.Shown("MessageBox/Text") ? Host.Find("MessageBox/Text").GetComponent<Text>().text : null; }

    static void StartLevel(int level)
    {
        UserData.Single.currLevel = level;
        TestGame.Click("HomeView/ClickArea");
    }

    static bool Playing(int level) { return Map.currRoomId == level && UIManager.IsActiveWindow<MainView>(); }

    [Fact]
    public void TheConfigIsStoredAndASecondStartSendsItsCversion()
    {
        server.CVersion = 7;
        server.DownloadStageCount = 2;
        server.MinStageReserve = 1;
        Start();
        Assert.Equal(7, GameSetting.GetConfig_Int("cversion", -999));
        Assert.True(TestGame.Reported("\"ugroup\":0,\"cversion\":-999}"));
        Assert.Equal(2, WebApi.GetDownloadStageCount());
        Assert.Equal(1, WebApi.GetMinStageReserver());
        Assert.Equal(1, WebApi.GetMaxLevel());
        var stage = WebApi.GetLevelConfig(1006).resources.Single();
        Assert.Equal(server.Url + "/bundles/Stage1006.bundle", stage.url);
        Assert.Equal(Md5(1006), stage.md5);

        Restart();
        Assert.True(TestGame.Reported("\"cversion\":7}"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADownloadedLevelShowsItsProgressIsKeptAndPlaysAndASecondStartUsesTheKeptFile()
    {
        Start();
        UserData.Single.currLevel = 1006;
        Assert.True(Host.Click("HomeView/ClickArea"));
        Assert.Equal("0%", Host.Find("ResLoadView/Tex").GetComponent<Text>().text);
        Assert.True(Until(() => Playing(1006)));
        Assert.False(TestGame.Shown("ResLoadView"));
        Assert.True(Kept(1006));
        Assert.Equal(1, Gets(1006));

        Restart();
        StartLevel(1006);
        Assert.False(TestGame.Shown("ResLoadView"));
        Assert.True(Until(() => Playing(1006)));
        Assert.Equal(0, Gets(1006));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OfflineALevelNotKeptShowsNoNetworkAndTheConfigIsFetchedOnceTheNetworkIsBack()
    {
        Start();
        Engine.Reachability = NetworkReachability.NotReachable;
        StartLevel(1006);
        Assert.Equal(Common.GetString("10013"), Message());
        TestGame.Run(2);
        Assert.True(UIManager.IsActiveWindow<HomeView>());
        Assert.False(Kept(1006));

        // Started offline, the config is not ready: the start is told it failed and waits for the config, which
        // is sent for once the network is back; then the level that the player started downloads and plays.
        Restart(() => Engine.Reachability = NetworkReachability.NotReachable);
        StartLevel(1006);
        Assert.Equal(Common.GetString("10040"), Message());
        Assert.Equal(0, Posts());
        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(Until(() => Posts() == 1));
        Assert.True(Until(() => Playing(1006)));
        Assert.True(Kept(1006));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void AnUpgradeOpensItsDialogWithCancelUnlessForcedAndOkOpensTheDownloadAddress(int forced)
    {
        server.UpgradeForced = forced;
        Start();
        Assert.True(Until(() => TestGame.Shown("DialogBox/btns/sure")));
        Assert.Equal(forced == 0, TestGame.Shown("DialogBox/btns/cancel"));
        TestGame.Click("DialogBox/btns/sure");
        Assert.True(TestGame.Reported("[url] " + server.Url + "/download"));
        Assert.False(TestGame.Shown("DialogBox"));
        Assert.Empty(Engine.Exceptions);
    }

    // An answer other than rt 0 (stored) and 9 (busy, asked again) is taken as it is, storing nothing.
    [Fact]
    public void AnotherConfigAnswerStoresNothing()
    {
        server.Rt = 1;
        server.CVersion = 5;
        Start();
        Assert.Equal(1, Posts());
        Assert.Equal(-999, GameSetting.GetConfig_Int("cversion", -999));
        Assert.Null(WebApi.GetLevelConfig(1006));
    }

    [Fact]
    public void AfterTheRetriesABusyServerLeavesTheStoredConfigInUse()
    {
        Start();
        server.Rt = 9;
        Restart();
        Assert.Equal(3, Posts());
        StartLevel(1006);
        Assert.True(Until(() => Playing(1006)));
        Assert.True(Kept(1006));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFailedDownloadIsTriedThreeTimes()
    {
        Start();
        File.Delete(Stage(1006));
        StartLevel(1006);
        Assert.True(Until(() => !string.IsNullOrEmpty(Message())));
        Settle();
        Assert.Equal(3, Gets(1006));
        Assert.Equal(Common.GetString("10040"), Message());
        Assert.False(TestGame.Shown("ResLoadView"));
        Assert.True(UIManager.IsActiveWindow<HomeView>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABundleWhoseMd5ChangedIsDownloadedAgainAndTheOldFileRemoved()
    {
        Start();
        StartLevel(1006);
        Assert.True(Until(() => Kept(1006)));
        var old = Path.Combine(TestGame.Data, "Res", Md5(1006));

        File.AppendAllText(Stage(1006), "\n");
        Restart();
        StartLevel(1006);
        Assert.True(Until(() => Playing(1006)));
        Assert.Equal(1, Gets(1006));
        Assert.True(Kept(1006));
        Assert.False(File.Exists(old));
        Assert.Empty(Engine.Exceptions);
    }

    // Starting one of the last built-in levels (within min_stage_reserve of 1005) or a downloaded one fetches
    // the next download_stage_count levels in the background.
    [Theory]
    [InlineData(1001, new int[0])]
    [InlineData(1002, new[] { 1006 })]
    [InlineData(1006, new[] { 1006, 1007 })]
    public void WhichLevelsArePreloaded(int current, int[] kept)
    {
        CopyStage(1007);
        CopyStage(1008);
        server.DownloadStageCount = 1;
        Start();
        StartLevel(current);
        Assert.True(Until(() => kept.All(Kept)));
        Settle();
        Assert.Equal(kept, new[] { 1006, 1007, 1008 }.Where(Kept).ToArray());
        Assert.Empty(Engine.Exceptions);
    }
}
