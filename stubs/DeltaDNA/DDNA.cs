// Stand-in for the DeltaDNA SDK (not the real SDK): events are built with their parameters and reported when
// recorded.
using System.Collections.Generic;
using System.Linq;
using UnityStub;

namespace DeltaDNA
{
    public static class Logger
    {
        public enum Level { ERROR }
    }

    public class GameEvent<T> where T : GameEvent<T>
    {
        internal readonly string name;
        internal readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

        public GameEvent(string name) { this.name = name; }

        public T AddParam(string key, object value)
        {
            parameters.Add(new KeyValuePair<string, object>(key, value));
            return (T)this;
        }
    }

    public class GameEvent : GameEvent<GameEvent>
    {
        public GameEvent(string name) : base(name) { }
    }

    /// <summary>What RecordEvent hands back; src uses nothing of it.</summary>
    public class EventAction
    {
    }

    public class DDNA
    {
        public static DDNA Instance { get; } = new DDNA();

        bool started;

        public string ClientVersion { get; set; }

        /// <summary>
        /// The level is ignored in this stub, while the real SDK uses it to set how much it logs.
        /// </summary>
        public void SetLoggingLevel(Logger.Level level) { }

        public void StartSDK()
        {
            started = true;
            Engine.Report("DeltaDNA", "start, client version " + ClientVersion);
        }

        public EventAction RecordEvent<T>(T gameEvent) where T : GameEvent<T>
        {
            Engine.Report("DeltaDNA", (started ? "" : "(not started) ") + gameEvent.name
                + " {" + string.Join(", ", gameEvent.parameters.Select(p => p.Key + "=" + p.Value)) + "}");
            return new EventAction();
        }
    }
}
