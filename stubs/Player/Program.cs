// Stand-in for the Unity player (not Unity): starts the game's first scene (GameLoad) on the engine stand-in with the
// game server stand-in, runs frames in real time and takes typed commands between frames (see Usage).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityStub;

static class Program
{
    const string Commands = "commands: click PATH | show | wait SECONDS | pause | resume | back | net off | net on | quit";
    const string Usage = "usage: Player [--data DIR] [--edit] [--set name=value]... [--no-server] [--upgrade 0|1] [--offline]\n" + Commands;

    static int Main(string[] args)
    {
        var repo = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
        string data = Path.Combine(repo, "PlayerData");
        bool edit = false, server = true, offline = false;
        int? upgrade = null;
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--data" when value != null: data = value; i++; break;
                case "--edit": edit = true; break;
                case "--set" when value != null && value.IndexOf('=') > 0:
                    Engine.Settings[value.Substring(0, value.IndexOf('='))] = value.Substring(value.IndexOf('=') + 1); i++; break;
                case "--no-server": server = false; break;
                case "--offline": offline = true; break;
                case "--upgrade" when value == "0" || value == "1": upgrade = int.Parse(value); i++; break;
                default: Console.Error.WriteLine("bad argument: " + args[i] + "\n" + Usage); return 2;
            }
        }

        Host.Start<GameLoad>(repo, data, g => g.isEdit = edit);
        // The device starts without network (until `net on`).
        if (offline) Engine.Reachability = UnityEngine.NetworkReachability.NotReachable;
        GameServer gameServer = null;
        if (server)
        {
            var url = Constant.Get().serverUrl;
            gameServer = new GameServer(Path.Combine(repo, "src", "Resources", "Room"), new Uri(url).Port, upgrade);
            try { gameServer.Start(); Engine.Output("[server] listening at " + gameServer.Url); }
            catch (Exception e) { Engine.Output("[server] cannot listen at " + url + ": " + e.Message); gameServer = null; }
        }

        // A reader thread queues the typed lines; null marks the end of input.
        var commands = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) commands.Enqueue(line);
            commands.Enqueue(null);
        }) { IsBackground = true }.Start();

        const double frame = 1 / 30.0;
        var clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        bool paused = false;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            // Unity's player caps a frame's deltaTime at a third of a second.
            if (!paused) Engine.Tick((float)Math.Min(now - last, 1 / 3.0));
            last = now;

            if (now >= waitUntil && commands.TryDequeue(out var command))
            {
                if (command == null) { Engine.Output("> quit (end of input)"); break; }
                if (!Run(command.Trim(), now, ref waitUntil, ref paused)) break;
            }

            double rest = frame - (clock.Elapsed.TotalSeconds - now);
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }

        Engine.Quit();
        gameServer?.Stop();
        return 0;
    }

    /// <summary>Runs one typed command; false on quit.</summary>
    static bool Run(string command, double now, ref double waitUntil, ref bool paused)
    {
        if (command.Length == 0) return true;
        Engine.Output("> " + command);
        var parts = command.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "quit": return false;
            case "click" when arg.Length > 0:
                if (!Host.Click(arg)) Engine.Output("no active object at " + arg);
                break;
            case "show": Engine.Output(Host.Show()); break;
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && seconds >= 0:
                waitUntil = now + seconds; break;
            // Here a pause comes only from this typed command, while in Unity the operating system
            // sends OnApplicationPause when the app leaves or returns to the foreground.
            case "pause": paused = true; Engine.ApplicationPause(true); break;
            case "resume": paused = false; Engine.ApplicationPause(false); break;
            case "back": Engine.PressKey(KeyCode.Escape); break;
            case "net" when arg == "off": Engine.Reachability = NetworkReachability.NotReachable; break;
            case "net" when arg == "on": Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            default: Engine.Output("unknown command: " + command + " (" + Commands + ")"); break;
        }
        return true;
    }
}
