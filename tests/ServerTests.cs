using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
    HttpListener files;

    public ServerTests()
    {
        Directory.CreateDirectory(stages);
        CopyStage(1006);
        server = new GameServer(stages, 0);
        server.Start();
    }

    public void Dispose() { server.Stop(); files?.Close(); Directory.Delete(stages, true); }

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

    // A level load before ResManager is made (here before the first frame), with the level's config kept and
    // then its file too, fails and the game starts as usual.
    [Fact]
    public void ALevelLoadBeforeTheDownloaderIsMadeFailsWithoutACrash()
    {
        Action early = () => ResManager.LoadBuiltInLevel(1004);
        Start();
        Restart(early);
        StartLevel(1006);
        Assert.True(Until(() => Kept(1006)));
        Restart(early);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARoomAskedForWhileAnotherDownloadsIsBuiltWithItsOwnLevelData()
    {
        CopyStage(1007);
        Start();
        StartLevel(1001);
        Assert.True(Until(() => Playing(1001)));
        string first = null;
        Map.Ins.LoadRoom(1006, false, t => first = ActionMap.Ins.actionDic[2].n);
        Map.Ins.LoadRoom(1007, false);
        Assert.True(Until(() => first != null));
        Assert.Equal("Action", first);   // level 1006 opens with an action, 1007 with a choice
        Assert.True(Until(() => Playing(1007)));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Serves each file by its name (404 for any other) and counts the names asked for; gives the address.</summary>
    string ServeFiles(Dictionary<string, byte[]> served, ConcurrentDictionary<string, int> gets)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        files = new HttpListener();
        files.Prefixes.Add(url + "/");
        files.Start();
        new System.Threading.Thread(() =>
        {
            try
            {
                for (var c = files.GetContext(); ; c = files.GetContext())
                {
                    var name = Path.GetFileName(c.Request.Url.AbsolutePath);
                    gets.AddOrUpdate(name, 1, (_, n) => n + 1);
                    if (served.TryGetValue(name, out var bytes)) c.Response.OutputStream.Write(bytes);
                    else c.Response.StatusCode = 404;
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        return url;
    }

    // ResourceManager: resources fetched by path from the server's platform folder, checked against its files.txt.
    [Fact]
    public void ResourcesAskedForDuringTheVersionListOrAFailedDownloadLoadAndAnOldOrUncheckedCopyIsDownloadedAgain()
    {
        var a = Encoding.UTF8.GetBytes("{\"a\":" + File.ReadAllText(Stage(1006)) + "}");
        var gets = new ConcurrentDictionary<string, int>();
        var url = ServeFiles(new Dictionary<string, byte[]> {
            ["files.txt"] = Encoding.UTF8.GetBytes("/resources/a|" + Convert.ToHexStringLower(MD5.HashData(a)) + "\n"), ["a"] = a }, gets);
        Start();
        ResourceManager.Init(url);
        string failed = null;
        var got = new List<GameObject>();
        ResourceManager.LoadResAsync<GameObject>("b", failCall: e => failed = e);
        ResourceManager.LoadResAsync<GameObject>("A", r => got.Add(r));
        Assert.True(TestGame.Until(() => got.Count == 1));
        Assert.NotNull(failed);

        // The kept copy is an older one: it is downloaded again, and the unchecked load queued meanwhile too.
        File.WriteAllText(Path.Combine(TestGame.Data, "resources", "a"), "{}");
        ResourceManager.LoadResAsync<GameObject>("a", r => got.Add(r));
        ResourceManager.LoadResAsync<GameObject>("a", r => got.Add(r), false);
        Assert.True(TestGame.Until(() => got.Count == 3));
        Assert.Equal(3, gets["a"]);
        Assert.DoesNotContain(null, got);
        Assert.Empty(Engine.Exceptions);
    }
}
