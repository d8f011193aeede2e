// Stand-in for the Unity engine (not Unity): Resources, AssetBundle and the assets they hand out. Prefabs are
// plain JSON files (*.prefab) holding names, components with their field values, and children; images are PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityStub;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, List<string>> index;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] TextExt = { ".txt", ".json", ".bytes", ".xml", ".csv" };
        static readonly string[] ImageExt = { ".png", ".jpg" };

        internal static void ClearCache() { index = null; cache.Clear(); }

        /// <summary>Files under ResourcesPath by lower-case path without extension, as Unity looks them up.</summary>
        static Dictionary<string, List<string>> Index
        {
            get
            {
                if (index != null) return index;
                index = new Dictionary<string, List<string>>();
                var root = Engine.ResourcesPath;
                if (root == null || !Directory.Exists(root)) return index;
                foreach (var f in Directory.EnumerateFileSystemEntries(root, "*", SearchOption.AllDirectories))
                {
                    var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    if (File.Exists(f)) rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    var key = rel.ToLowerInvariant();
                    if (!index.TryGetValue(key, out var list)) index[key] = list = new List<string>();
                    list.Add(f);
                }
                return index;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (!Index.TryGetValue(path.ToLowerInvariant(), out var files)) return null;
            string file;
            if (type == typeof(TextAsset)) file = files.FirstOrDefault(f => TextExt.Contains(Path.GetExtension(f)));
            else if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite)) file = files.FirstOrDefault(f => ImageExt.Contains(Path.GetExtension(f)));
            else if (type == typeof(U2D.SpriteAtlas)) file = files.FirstOrDefault(Directory.Exists);
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) file = files.FirstOrDefault(f => f.EndsWith(".prefab"));
            else file = files.FirstOrDefault(f => f.EndsWith(".prefab")) ?? files.FirstOrDefault(f => ImageExt.Contains(Path.GetExtension(f))) ?? files.FirstOrDefault(f => TextExt.Contains(Path.GetExtension(f)));
            if (file == null) return null;

            var key = file + "|" + (type == typeof(Sprite) ? "sprite" : "");
            if (!cache.TryGetValue(key, out var asset) || asset.destroyed)
            {
                asset = LoadFile(file, type, Path.GetFileName(path));
                cache[key] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static Object LoadFile(string file, Type type, string name)
        {
            var ext = Path.GetExtension(file);
            if (Directory.Exists(file)) return new U2D.SpriteAtlas(file) { name = name };
            if (ext == ".prefab") return Prefab.Build(JsonDocument.Parse(File.ReadAllText(file)).RootElement);
            if (ImageExt.Contains(ext))
            {
                var tex = new Texture2D(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                return type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
            }
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        public static void UnloadAsset(Object asset)
        {
            // Here the asset is only dropped from the cache, so a later Load builds a new object
            // and the old one stays usable. Unity instead unloads the asset's data from memory.
            foreach (var k in cache.Where(p => p.Value == (object)asset).Select(p => p.Key).ToArray()) cache.Remove(k);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is complete when it is returned and nothing is unloaded. Unity runs it
            // over later frames and frees the assets that nothing references.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, JsonElement> entries;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>A bundle file is a JSON object mapping each asset name to a prefab in the Resources JSON form.</summary>
        AssetBundle(byte[] data)
        {
            var doc = JsonDocument.Parse(data);
            entries = doc.RootElement.EnumerateObject().ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase);
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return LoadFromMemory(File.ReadAllBytes(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try { return new AssetBundle(binary); }
            catch (JsonException) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (!entries.TryGetValue(name, out var json)) return null;
            if (!loaded.TryGetValue(name, out var asset)) loaded[name] = asset = Prefab.Build(json);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var a in loaded.Values) a.destroyed = true;
            loaded.Clear();
            destroyed = true;
        }
    }

    /// <summary>Builds an asset GameObject from the JSON prefab form.</summary>
    static class Prefab
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
                if (t != null) break;
            }
            if (t == null) throw new ArgumentException("Prefab names an unknown component type: " + name);
            return types[name] = t;
        }

        internal static GameObject Build(JsonElement node)
        {
            var fixups = new List<Action>();
            var root = BuildNode(node, null, fixups);
            foreach (var f in fixups) f();
            return root;
        }

        static GameObject BuildNode(JsonElement node, GameObject root, List<Action> fixups)
        {
            bool rect = node.TryGetProperty("size", out var size)
                || (node.TryGetProperty("components", out var cs) && cs.EnumerateArray().Any(c => c.GetProperty("type").GetString() == "RectTransform"));
            var go = new GameObject(Str(node, "name", "GameObject"), rect, true);
            root = root ?? go;
            go.activeSelf = !node.TryGetProperty("active", out var a) || a.GetBoolean();
            go.tag = Str(node, "tag", "Untagged");
            if (node.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            var t = go.transform;
            if (node.TryGetProperty("position", out var p)) t._localPosition = (Vector3)Json.Convert(p, typeof(Vector3), null, null);
            if (node.TryGetProperty("rotation", out var r)) t._localRotation = Quaternion.Euler((Vector3)Json.Convert(r, typeof(Vector3), null, null));
            if (node.TryGetProperty("scale", out var s)) t._localScale = (Vector3)Json.Convert(s, typeof(Vector3), null, null);
            if (rect && size.ValueKind == JsonValueKind.Array) ((RectTransform)t).sizeDelta = (Vector2)Json.Convert(size, typeof(Vector2), null, null);
            if (node.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var type = FindType(c.GetProperty("type").GetString());
                    var comp = type == typeof(RectTransform) ? t : go.AddComponent(type);
                    var target = root;
                    foreach (var field in c.EnumerateObject())
                        if (field.Name != "type") Json.SetMember(comp, field.Name, field.Value, path => Resolve(target, path), fixups);
                }
            if (node.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray())
                    BuildNode(child, root, fixups).transform.AttachTo(t);
            return go;
        }

        /// <summary>A field value starting with "/" names an object inside the prefab by its path from the root.</summary>
        static object Resolve(GameObject root, string path)
        {
            var rel = path.Substring(1);
            return rel.Length == 0 ? root.transform : root.transform.Find(rel);
        }

        static string Str(JsonElement e, string name, string def) { return e.TryGetProperty(name, out var v) ? v.GetString() : def; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }
}
