// Stand-in for the Unity engine (not Unity): UnityEngine.Object with Unity's null, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityStub;

namespace UnityEngine
{
    /// <summary>
    /// Unity's object identity rules. A destroyed object compares equal to null and converts to
    /// false. Instantiate deep-copies a GameObject tree, or a lone asset, through Cloner. Cloner
    /// first builds every object and component and records each original-to-copy pair in a map. It
    /// then copies fields through that map, so references inside the copied tree point at the new
    /// copies and references outside it keep pointing at the originals.
    /// </summary>
    public class Object
    {
        static int lastId;
        readonly int instanceId = ++lastId;
        string _name = string.Empty;
        /// <summary>Set once the object is destroyed: from then on it equals null and is false.</summary>
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public int GetInstanceID() { return instanceId; }

        /// <summary>
        /// Uses the short type name, giving "Cube (GameObject)", whereas Unity's ToString shows the
        /// full type name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Cloner.Clone(original, parent, worldPositionStays); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var clone = Cloner.Clone(original, parent, false);
            var t = Cloner.TransformOf(clone);
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        /// <summary>Destroys at the end of the frame (or after t seconds), as Unity does.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        [Obsolete("use Object.Destroy")]
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the hierarchy even when the target is a child. Unity instead only
            // accepts root objects, or components on them, and warns otherwise.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

    }

    /// <summary>The deep copy behind Instantiate: the object and its children, each component with its serialized fields.</summary>
    static class Cloner
    {
        internal static Transform TransformOf(Object o) { return (o as GameObject)?.transform ?? (o as Component)?.transform; }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CopyTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            clone.keepOnLoad = false;
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) CopyFields(pair.Key, c, map);
            foreach (var pair in map)
                if (pair.Value is Transform t) t.CopyLocal((Transform)pair.Key);
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            clone.Activate();
            return original is GameObject ? clone : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, false);
            Engine.Register(go);
            go.activeSelf = src.activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                if (child.destroyed) continue;
                var cgo = CopyTree(child.gameObject, map);
                cgo.transform.AttachTo(go.transform);
            }
            return go;
        }

        static readonly Assembly StubAssembly = typeof(Object).Assembly;

        /// <summary>Engine types copy their whole state; scripts copy what Unity serializes: public and [SerializeField] fields.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                bool engineType = type.Assembly == StubAssembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engineType && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    var v = CopyValue(f.GetValue(from), map, engineType);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        /// <summary>A value Unity does not serialize: the copy keeps what its constructor gave it.</summary>
        static readonly object Skip = new object();

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engineType)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Delegate) return engineType ? v : Skip;
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            if (v is Array arr)
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, engineType), i);
                return na;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, engineType));
                return nl;
            }
            if (v is IDictionary dict)
            {
                if (!engineType) return Skip;
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[e.Key] = CopyValue(e.Value, map, true);
                return nd;
            }
            if (t.IsValueType) return v;
            if (t.IsSerializable && !(v is IEnumerable))
            {
                var copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map);
                return copy;
            }
            return engineType ? v : Skip;
        }

        static object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            return copy;
        }
    }
}
