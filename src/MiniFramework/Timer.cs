/*
 * Keeps a list of frame-driven timers, and nothing advances until UpdateTimes is called with each
 * frame's elapsed seconds. A Timer adds up elapsed time and fires at each multiple of its
 * duration. A loopTimes of 0 repeats without end; otherwise, after that many firings, the timer
 * runs onFinish and removes itself from the shared TimerManager.Ins. Timers can also be removed
 * together by the hash of their callback's target object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniFramework
{
    public class TimerManager
    {
        private static TimerManager _ins = null;

        /// <summary>
        /// Calling Init again replaces the instance and drops every registered timer.
        /// </summary>
        public static void Init()
        {
            _ins = new TimerManager();
        }

        public static TimerManager Ins
        {
            get
            {
                if (_ins == null) Init();
                return _ins;
            }
        }
        readonly List<Timer> _timers;

        public TimerManager()
        {
            _timers = new List<Timer>();
        }

        /// <summary>
        ///  注册一个计时器
        /// </summary>
        /// <param name="duration">间隔时间（s）</param>
        /// <param name="loopTimes">循环次数</param>
        /// <param name="onFinish">循环结束回调</param>
        /// <param name="onUpdate">每次循环回调</param>
        public Timer RegisterTimer(float duration, uint loopTimes = 1, Action onFinish = null, Action<float> onUpdate = null)
        {
            // Callers must handle the null return when both callbacks are null.
            if (onFinish == null && onUpdate == null)
            {
                Debug.LogWarning("计时器不允许没有任何回调！");
                return null;
            }

            var t = new Timer(duration, loopTimes, onFinish, onUpdate);
            _timers.Add(t);
            return t;
        }

        public void UnRegisterTimer(Timer timer)
        {
            _timers.RemoveAll(t => t == timer);
        }

        /// <summary>
        /// 根据Hash移除计时器
        /// </summary>
        public void UnRegisterTimer(int hashCode)
        {
            // Every timer whose callback target produces this hash is removed, so all the timers
            // of one object can go in one call.
            _timers.RemoveAll(t => t.hashCode == hashCode);
        }

        public void UpdateTimes(float deltaTime)
        {
            // The loop runs backwards over a copy because timers leave _timers during Update (a
            // finishing timer removes itself, and a callback can unregister others); a timer
            // removed before its turn is skipped.
            var timers = _timers.ToArray();
            for (int i = timers.Length - 1; i >= 0; i--)
                if (_timers.Contains(timers[i])) timers[i].Update(deltaTime);
        }
    }

    public class Timer
    {
        int _hashCode;
        float _duration; //间隔时间
        uint _loopCnt; //循环次数
        uint _totalCnt; //总循环(完成)次数
        float _totalTime; //累计经过的时间
        float _nextTime; //下次回调的时间

        /// <summary>
        /// 用onUpdate做参数时，必须用((Timer)this).Update(f)的方式调用
        /// 这样做的目的是为了获得有效的hashCode，不用new对象的方式
        /// </summary>
        readonly Action _onFinish;

        readonly Action<float> _onUpdate;

        public Timer(float duration, uint loopTimes, Action onFinish, Action<float> onUpdate)
        {
            _duration = duration;
            _loopCnt = loopTimes;
            _nextTime = duration;
            _onFinish = onFinish;
            _onUpdate = onUpdate;
            if (onFinish != null)
                _hashCode = onFinish.Target.GetHashCode();
            else
                _hashCode = onUpdate.Target.GetHashCode();
        }

        /// <summary>
        /// This is taken from onFinish's target when there is one, otherwise from onUpdate's.
        /// </summary>
        public int hashCode
        {
            get { return _hashCode; }
        }

        public void Update(float deTime)
        {
            // Example with duration 0.5, loopTimes 3 and 0.2 s frames: totals 0.2 and 0.4 are
            // below 0.5; 0.6 fires (onUpdate gets 0.6), count becomes 1 and the next time is 1.0.
            // The second firing comes at 1.0 and the third at 1.6, which runs onFinish and removes
            // the timer.
            _totalTime += deTime;
            //已执行时间大于给定时间
            if (_totalTime >= _nextTime)
            {
                //执行每帧回调
                if (_onUpdate != null)
                    _onUpdate(_totalTime);

                // At most one firing happens per Update, so a frame longer than several durations
                // triggers the missed firings on later Updates instead.
                _totalCnt++;

                //下个调用时间更新
                _nextTime = (_totalCnt + 1) * _duration;

                //达到执行次数停止循环
                if (_loopCnt != 0 && _totalCnt >= _loopCnt)
                {
                    //执行回调
                    if (_onFinish != null)
                        _onFinish();

                    // Removal goes through the singleton, so only timers held by TimerManager.Ins
                    // leave a list here.
                    TimerManager.Ins.UnRegisterTimer(this);
                    return;
                }
            }
        }
    }
}
