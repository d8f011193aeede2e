/*
 * A message hub in which listeners are delegates kept in lists keyed by an enum value. Dispatching
 * a key invokes that key's listeners in the order they were added, with the given arguments. The
 * GllobalDelegate family fixes argument counts from zero to five, and the Add and Remove overloads
 * only limit which callbacks can be registered. Dispatcher passes its arguments through
 * DynamicInvoke, so if the argument types or count differ from what a listener takes, the error
 * shows up at dispatch time, not at compile time. Instance is created on first use and can be
 * replaced. Dispose empties every key.
 */
using System;
using System.Collections.Generic;

//定义通用回调
public delegate void GllobalDelegate();
/// <summary>
/// Each arity has its own delegate type, so Add and Remove overloads can pick the right one from
/// the callback's shape.
/// </summary>
public delegate void GllobalDelegate<T0>(T0 arg0);
public delegate void GllobalDelegate<T0, T1>(T0 arg0, T1 arg1);
public delegate void GllobalDelegate<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
public delegate void GllobalDelegate<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
public delegate void GllobalDelegate<T0, T1, T2, T3, T4>(T0 arg0, T1 arg1, T2 arg2, T3 arg3, T4 arg4);

namespace MiniFramework
{
    public class MsgHandle : IDisposable
    {
        private static MsgHandle _Instance;
        /// <summary>
        /// Setting null makes the next read create a fresh hub with no listeners.
        /// </summary>
        public static MsgHandle Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new MsgHandle();
                return MsgHandle._Instance;
            }
            set { MsgHandle._Instance = value; }
        }
        /// <summary>
        /// Boxed enum keys compare by both type and value, so equal numbers from two different enum
        /// types are separate keys. Lists stay in the dictionary after they become empty.
        /// </summary>
        private Dictionary<Enum, List<Delegate>> ListenerDictionary = new Dictionary<Enum, List<Delegate>>();//代理字典

        /// <summary>
        /// 添加监听事件
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="Callback"></param>
        void Listen(Enum eventType, Delegate Callback)
        {
            //自定义消息体，对象不存在的话则登记
            List<Delegate> outer;
            if (ListenerDictionary.TryGetValue(eventType, out outer))
            {
                // Duplicates are kept, so a callback added twice runs twice per dispatch.
                outer.Add(Callback);
            }
            else
            {
                outer = new List<Delegate>();
                outer.Add(Callback);
                ListenerDictionary.Add(eventType, outer);
            }
        }
        
        /// <summary>
        /// This matches the callback by its target object and method, so a static method works too.
        /// </summary>
        void RemoveChild(Enum eventType, Delegate Callback)
        {
            List<Delegate> outer = null;
            // An unknown key or a callback that is not in the list is ignored without error.
            if (ListenerDictionary.TryGetValue(eventType, out outer))
            {
                // The scan runs from the end, so when the same callback was added several times, the
                // most recently added one is removed.
                for (int i = outer.Count - 1; i >= 0; i--)
                {
                    // Two separate lambdas never compare equal even with identical bodies, so
                    // removal needs the same delegate that was added, or one built from the same
                    // method and target.
                    if (outer[i].Equals(Callback))
                    {
                        outer.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        #region 添加入口
        /// <summary>
        /// All Add overloads share one list per key, whatever their arity.
        /// </summary>
        public void Add(Enum eventType, GllobalDelegate Callback)
        {
            Listen(eventType, Callback);
        }
        public void Add<T0>(Enum eventType, GllobalDelegate<T0> Callback)
        {
            Listen(eventType, Callback);
        }
        public void Add<T0, T1>(Enum eventType, GllobalDelegate<T0, T1> Callback)
        {
            Listen(eventType, Callback);
        }
        public void Add<T0, T1, T2>(Enum eventType, GllobalDelegate<T0, T1, T2> Callback)
        {
            Listen(eventType, Callback);
        }
        public void Add<T0, T1, T2, T3>(Enum eventType, GllobalDelegate<T0, T1, T2, T3> Callback)
        {
            Listen(eventType, Callback);
        }
        public void Add<T0, T1, T2, T3, T4>(Enum eventType, GllobalDelegate<T0, T1, T2, T3, T4> Callback)
        {
            Listen(eventType, Callback);
        }
        #endregion 

        #region 移除入口
        /// <summary>
        /// Each call removes at most one registration.
        /// </summary>
        public void Remove(Enum eventType, GllobalDelegate Callback)
        {
            RemoveChild(eventType, Callback);
        }
        public void Remove<T0>(Enum eventType, GllobalDelegate<T0> Callback)
        {
            RemoveChild(eventType, Callback);
        }
        public void Remove<T0, T1>(Enum eventType, GllobalDelegate<T0, T1> Callback)
        {
            RemoveChild(eventType, Callback);
        }
        public void Remove<T0, T1, T2>(Enum eventType, GllobalDelegate<T0, T1, T2> Callback)
        {
            RemoveChild(eventType, Callback);
        }
        public void Remove<T0, T1, T2, T3>(Enum eventType, GllobalDelegate<T0, T1, T2, T3> Callback)
        {
            RemoveChild(eventType, Callback);
        }
        public void Remove<T0, T1, T2, T3, T4>(Enum eventType, GllobalDelegate<T0, T1, T2, T3, T4> Callback)
        {
            RemoveChild(eventType, Callback);
        }
        #endregion 

		#region 分发消息入口
        /// <summary>
        /// A listener that throws stops the loop, and DynamicInvoke wraps the exception in a
        /// TargetInvocationException, so later listeners are skipped.
        /// </summary>
        public void Dispatcher(Enum eventType)
        {
            List<Delegate> outer;
            if (ListenerDictionary.TryGetValue(eventType, out outer))
            {
                // Count is read on every pass, so a listener added during dispatch runs in the
                // same dispatch. A removal during dispatch shifts the list, so the same index is
                // read again and the next listener is not skipped.
                for (int i = 0; i < outer.Count; i++)
                {
                    Delegate d = outer[i];
                    // A null argument array suits only parameterless listeners.
                    d.DynamicInvoke(null);
                    // Example with listeners [A,B,C]: at i=0, A removes itself, so the list
                    // becomes [B,C]. outer[0] is now B, not A, so i drops to -1 and the loop runs
                    // B at 0. At i=1, if B removes A, C slides to 1, i is stepped back and C runs
                    // next.
                    if (i < outer.Count && outer[i] != d) i--;
                }
            }
        }

        public void Dispatcher<T0>(Enum eventType, T0 arg0)
        {
            List<Delegate> outer;
            if (ListenerDictionary.TryGetValue(eventType, out outer))
            {
                for (int i = 0; i < outer.Count; i++)
                {
                    Delegate d = outer[i];
                    // Value-type arguments are boxed into the array, and each listener receives
                    // the same boxed values.
                    d.DynamicInvoke(new object[] { arg0 });
                    if (i < outer.Count && outer[i] != d) i--;
                }
            }
        }

        public void Dispatcher<T0, T1>(Enum eventType, T0 arg0, T1 arg1)
        {
            List<Delegate> outer;
            if (ListenerDictionary.TryGetValue(eventType, out outer))
            {
                for (int i = 0; i < outer.Count; i++)
                {
                    Delegate d = outer[i];
                    d.DynamicInvoke(new object[] { arg0, arg1 });
                    if (i < outer.Count && outer[i] != d) i--;
                }
            }
        }

        public void Dispatcher<T0, T1, T2>(Enum eventType, T0 arg0, T1 arg1, T2 arg2)
        {
            List<Delegate> outer;
            if (ListenerDictionary.TryGetValue(eventType, out outer))
            {
                for (int i = 0; i < outer.Count; i++)
                {
                    Delegate d = outer[i];
                    d.DynamicInvoke(new object[] { arg0, arg1, arg2 });
                    if (i < outer.Count && outer[i] != d) i--;
                }
            }
        }

        public void Dispatcher<T0, T1, T2, T3>(Enum eventType, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            List<Delegate> outer;
            if (ListenerDictionary.TryGetValue(eventType, out outer))
            {
                for (int i = 0; i < outer.Count; i++)
                {
                    Delegate d = outer[i];
                    d.DynamicInvoke(new object[] { arg0, arg1, arg2, arg3 });
                    if (i < outer.Count && outer[i] != d) i--;
                }
            }
        }

        public void Dispatcher<T0, T1, T2, T3, T4>(Enum eventType, T0 arg0, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            List<Delegate> outer;
            if (ListenerDictionary.TryGetValue(eventType, out outer))
            {
                for (int i = 0; i < outer.Count; i++)
                {
                    Delegate d = outer[i];
                    d.DynamicInvoke(new object[] { arg0, arg1, arg2, arg3, arg4 });
                    if (i < outer.Count && outer[i] != d) i--;
                }
            }
        }
		#endregion

        /// <summary>
        /// Instance still refers to this object afterwards, so later Add calls register on the same
        /// hub again.
        /// </summary>
        public void Dispose()
        {
            ListenerDictionary.Clear();
        }
    }
}
