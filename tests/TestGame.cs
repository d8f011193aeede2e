// Test helper: starts the game as the Player does (one GameLoad object, frames run by the engine stand-in), after
// putting every static of the game and of the outside stand-ins back to its first value, as a new process would.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MiniFramework;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
    public static readonly string Repo = FindRepo();
    /// <summary>The data folder (persistentDataPath) of the game now running.</summary>
    public static string Data;
    static GameServer server;

    static string FindRepo()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "src", "Game.csproj"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>A first start, with a new data folder, up to the home screen.</summary>
    public static void Start(bool edit = false, Action setup = null)
    {
        Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Restart(edit, setup);
    }

    /// <summary>The game started again on the same data folder; setup runs on the fresh engine before the first frame.</summary>
    public static void Restart(bool edit = false, Action setup = null)
    {
        ResetStatics();
        Engine.Output = null;
        Engine.Settings.Clear();
        if (server == null)
        {
            server = new GameServer(Path.Combine(Repo, "stubs", "Server", "bundles"));
            server.Start();
        }
        Host.Start<GameLoad>(Repo, Data, g =>
        {
            g.isEdit = edit;
            Constant.Get().serverUrl = server.Url;
            setup?.Invoke();
        });
        Assert.True(Until(() => UIManager.IsActiveWindow<HomeView>() && !UIManager.IsActiveWindow<LoadView>()), "home screen");
    }

    /// <summary>Runs frames until done holds (false after maxSeconds of game time).</summary>
    public static bool Until(Func<bool> done, float maxSeconds = 15) { return Engine.RunUntil(done, maxSeconds); }

    public static void Run(float seconds) { Engine.Run(seconds); }

    /// <summary>Clicks the active object at a path from the UI root, then lets a few frames run.</summary>
    public static void Click(string path)
    {
        Assert.True(Host.Click(path), "no active object at " + path);
        Engine.Run(0.2f);
    }

    public static bool Shown(string path)
    {
        var go = Host.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public static bool Reported(string part) { lock (Engine.Reports) return Engine.Reports.Any(r => r.Contains(part)); }

    /// <summary>What a process start gives: each static field of the game and the outside stand-ins at its first value.
    /// The engine stand-in's own state is reset by Host.Start.</summary>
    static void ResetStatics()
    {
        foreach (var asm in new[] { typeof(GameLoad).Assembly, typeof(WJUtils).Assembly })
            foreach (var t in asm.GetTypes())
            {
                if (t.IsGenericTypeDefinition || t.Name.Contains('<') || t.Namespace == "UnityStub"
                    || (t.Namespace ?? "").StartsWith("UnityEngine")) continue;
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                t.TypeInitializer?.Invoke(null, null);
            }
    }
}
