// Test helper: starts the game as the Player does (one GameLoad object, frames run by the engine stand-in), after
// putting every static of the game and of the outside stand-ins back to its first value, as a new process would.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MiniFramework;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
    public static readonly string Repo = typeof(TestGame).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
    /// <summary>The data folder (persistentDataPath) of the game now running.</summary>
    public static string Data;
    static GameServer server;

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
            // The test holds a pool thread while it runs frames: the web requests and the servers get their own at once.
            System.Threading.ThreadPool.SetMinThreads(16, 16);
            server = new GameServer(Path.Combine(Repo, "src", "Resources", "Room"));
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

    /// <summary>The first value of each static field of the game and of the outside stand-ins, taken once when their
    /// type initializers have run and before any game code; the engine stand-in's own state is reset by Host.Start.</summary>
    static List<KeyValuePair<FieldInfo, object>> firstValues;

    /// <summary>What a process start gives: each of those statics at its first value again.</summary>
    static void ResetStatics()
    {
        if (firstValues == null)
        {
            firstValues = new List<KeyValuePair<FieldInfo, object>>();
            foreach (var asm in new[] { typeof(GameLoad).Assembly, typeof(WJUtils).Assembly })
                foreach (var t in asm.GetTypes())
                {
                    if (t.IsGenericTypeDefinition || t.Name.Contains('<') || t.Namespace == "UnityStub"
                        || (t.Namespace ?? "").StartsWith("UnityEngine")) continue;
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) firstValues.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance))));
                }
        }
        foreach (var first in firstValues) first.Key.SetValue(null, Copy(first.Value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
    }

    static readonly MethodInfo MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>A deep copy, so that what a game run adds to a collection is not in the next run's first value.</summary>
    static object Copy(object v, Dictionary<object, object> done)
    {
        if (v == null || v is string || v is Delegate || v is Type || v is UnityEngine.Object || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
        if (done.TryGetValue(v, out var copied)) return copied;
        var copy = MemberwiseClone.Invoke(v, null);
        done[v] = copy;
        if (copy is Array a)
        {
            for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), done), i);
            return copy;
        }
        for (var t = v.GetType(); t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                f.SetValue(copy, Copy(f.GetValue(copy), done));
        return copy;
    }
}
