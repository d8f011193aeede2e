// Stand-in for DOTween (not DOTween): tweens that move their value over frames on the engine's loop, with the members
// the game's scripts call: DOTween.To, the Transform and Camera shortcuts, delay, ease, loops, OnUpdate, OnComplete,
// Pause, Play, Rewind and Kill. A DontDestroyOnLoad object "[DOTween]" advances every tween by Time.deltaTime in its Update;
// it is made when a tween starts and made again if it is gone (destroyed, or left behind by Engine.Reset: a fresh
// world drops the old world's tweens).
// As in DOTween's safe mode, a tween whose target was destroyed, or whose getter or setter throws, is killed silently.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityStub;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear = 1, InQuad = 5, OutQuad = 6 }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd = 3 }

    public abstract class Tween
    {
        internal float delay, duration, elapsedDelay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad; // DOTween's default
        internal TweenCallback onUpdate, onComplete;
        internal bool active = true, playing = true, started;
        /// <summary>A shortcut's target: once it is destroyed the tween is killed.</summary>
        internal UnityEngine.Object target;

        /// <summary>Reads the start value, when the tween first plays after its delay.</summary>
        internal abstract void Startup();
        /// <summary>Sets the value at the eased fraction t of one loop.</summary>
        internal abstract void Apply(float t);

        internal void Update(float dt)
        {
            if (!active || !playing) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Moves to the given time after the delay: applies the value, calls OnUpdate, and completes when the loops are done.</summary>
        internal void Goto(float to)
        {
            if ((object)target != null && !target) { active = false; return; }
            if (!started)
            {
                started = true;
                if (!Safely(Startup)) return;
            }
            elapsed = to;
            bool complete = loops >= 0 && elapsed >= duration * loops;
            int loop = 0;
            float fraction = 1;
            if (complete) loop = loops - 1;
            else if (duration > 0) { loop = (int)(elapsed / duration); fraction = elapsed / duration - loop; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) fraction = 1 - fraction;
            if (!Safely(() => Apply(Evaluate(ease, fraction)))) return;
            Call(onUpdate);
            if (complete)
            {
                active = false;
                Call(onComplete);
            }
        }

        bool Safely(Action action)
        {
            try { action(); return true; }
            catch (Exception) { active = false; return false; }
        }

        static void Call(TweenCallback callback)
        {
            try { callback?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
        }

        /// <summary>Kills every tween (completing those with finite loops first if asked) and returns how many were killed.</summary>
        public static int KillAll(bool complete = false)
        {
            int killed = 0;
            foreach (var t in tweens.ToArray())
                if (t.active) { t.Kill(complete); killed++; }
            tweens.RemoveAll(t => !t.active);
            return killed;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null || !Engine.Roots().Contains(runner.gameObject))
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray()) t.Update(dt);
            tweens.RemoveAll(t => !t.active);
        }
    }

    sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Step(Time.deltaTime); }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Waits this long before the first loop; the start value is read when it ends.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>-1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        /// <summary>Goes back to the start value and pauses.</summary>
        public static void Rewind(this Tween t) { if (t.active && t.started) t.Goto(0); t.playing = false; }

        /// <summary>Stops the tween for good; with complete, one with finite loops first goes to its end (OnUpdate and OnComplete are called).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active) return;
            if (complete && t.loops >= 0) t.Goto(t.duration * t.loops);
            t.active = false;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(target, DOTween.To(() => target.localPosition.x, x => { var p = target.localPosition; p.x = Snap(x, snapping); target.localPosition = p; }, endValue, duration));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(target, DOTween.To(() => target.localPosition.y, y => { var p = target.localPosition; p.y = Snap(y, snapping); target.localPosition = p; }, endValue, duration));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(target, DOTween.To(() => target.position, v => target.position = new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping)), endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration));
        }

        /// <summary>Fast takes the shortest way to the end rotation; FastBeyond360 turns by the full difference of the
        /// euler angles (0 to 360 is a whole turn); LocalAxisAdd turns by endValue about the local axes.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<Quaternion, Vector3, float, Quaternion> lerp;
            if (mode == RotateMode.FastBeyond360) lerp = (a, b, t) => { var s = a.eulerAngles; return Quaternion.Euler(s + (b - s) * t); };
            else if (mode == RotateMode.LocalAxisAdd) lerp = (a, b, t) => a * Quaternion.Euler(b * t);
            else lerp = (a, b, t) => Quaternion.Slerp(a, Quaternion.Euler(b), t);
            return On(target, DOTween.Add(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(() => target.localRotation, q => target.localRotation = q, endValue, duration, lerp)));
        }

        /// <summary>Shakes the camera's local position: vibrato shakes a second, each turned away from the last by up to
        /// randomness degrees (0 = straight back), scaled by strength, fading to nothing if fadeOut; it ends where it began.</summary>
        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var tr = target.transform;
            int n = Mathf.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            var dir = RandomDirection();
            float k = Mathf.Clamp(randomness, 0, 180) / 180;
            for (int i = 1; i < n; i++)
            {
                points[i] = Vector3.Scale(strength, dir) * (fadeOut ? 1 - i / (float)n : 1);
                dir = (-dir * (1 - k) + RandomDirection() * k).normalized;
            }
            var tween = DOTween.To(() => tr.localPosition, v => tr.localPosition = v, Vector3.zero, duration);
            tween.lerp = (start, end, t) =>
            {
                float x = t * n;
                int i = Mathf.Min((int)x, n - 1);
                return start + Vector3.LerpUnclamped(points[i], points[i + 1], x - i);
            };
            tween.ease = Ease.Linear;
            return On(tr, tween);
        }

        static Vector3 RandomDirection()
        {
            return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
        }

        static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }

        static Tweener On(UnityEngine.Object target, Tweener t) { t.target = target; return t; }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween from the getter's value at start to endValue, written through the setter.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T2 endValue;
        internal Func<T1, T2, float, T1> lerp;
        T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup() { startValue = getter(); }
        internal override void Apply(float t) { setter(lerp(startValue, endValue, t)); }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
}
