// Stand-in for the Unity engine (not Unity): MonoBehaviour, coroutines, Invoke and the yield instructions.
using System;
using System.Collections;
using System.Linq;
using UnityStub;

namespace UnityEngine
{
    /// <summary>
    /// Hands each coroutine, Invoke and cancel call to the Engine class of UnityStub; stopping a
    /// coroutine only sets its routine's done flag.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Engine.StartRoutine(this, e, methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var r in Engine.RoutinesOf(this)) if (r.enumerator == routine) r.done = true; }
        public void StopCoroutine(string methodName) { foreach (var r in Engine.RoutinesOf(this)) if (r.name == methodName) r.done = true; }
        public void StopAllCoroutines() { foreach (var r in Engine.RoutinesOf(this)) r.done = true; }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Engine.Routine routine;
        internal Coroutine(Engine.Routine r) { routine = r; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>An operation that completes on a later frame; a coroutine that yields it waits for isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        bool _done;
        public virtual bool isDone { get { return _done; } }
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            _done = true;
            completed?.Invoke(this);
        }
    }
}
