// Stand-in for the Unity player's host (not Unity): sets the engine stand-in up, builds the first scene from one
// script, and finds, clicks and lists what is under the UI root, for the Player and the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UnityStub
{
    public static class Host
    {
        /// <summary>A fresh engine (Resources and StreamingAssets from the repo's src/, persistentDataPath = dataPath)
        /// and the first scene: one object with script T, set up by setup before its Awake.</summary>
        public static T Start<T>(string repoRoot, string dataPath, Action<T> setup = null) where T : MonoBehaviour
        {
            Engine.Reset(Path.Combine(repoRoot, "src", "Resources"), Path.GetFullPath(dataPath), Path.Combine(repoRoot, "src", "StreamingAssets"));
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var script = go.AddComponent<T>();
            setup?.Invoke(script);
            go.SetActive(true);
            return script;
        }

        /// <summary>The UI root object ("UiRoot" or "UiRoot(Clone)", an active one first), or null.</summary>
        public static GameObject UiRoot()
        {
            return Engine.Roots().Where(g => Matches(g.name, "UiRoot")).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
        }

        /// <summary>The object at a slash path from the UI root ("(Clone)" optional, active matches first), or null.</summary>
        public static GameObject Find(string path)
        {
            var root = UiRoot();
            if (root == null) return null;
            var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return Resolve(root.transform, segments, 0)?.gameObject;
        }

        /// <summary>A segment "Name[i]" takes the i-th child of that name (from 0), for cells cloned under one name.</summary>
        static Transform Resolve(Transform t, string[] segments, int i)
        {
            if (i == segments.Length) return t;
            var nth = System.Text.RegularExpressions.Regex.Match(segments[i], @"^(.*)\[(\d+)\]$");
            if (nth.Success)
            {
                var child = t.children.Where(c => Matches(c.gameObject.name, nth.Groups[1].Value)).ElementAtOrDefault(int.Parse(nth.Groups[2].Value));
                return child == null ? null : Resolve(child, segments, i + 1);
            }
            foreach (var child in t.children.Where(c => Matches(c.gameObject.name, segments[i])).OrderBy(c => c.gameObject.activeSelf ? 0 : 1))
            {
                var found = Resolve(child, segments, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        static bool Matches(string name, string segment) { return name == segment || name == segment + "(Clone)"; }

        /// <summary>Pointer down, up and click on the active object at path; false if there is none.</summary>
        public static bool Click(string path)
        {
            var go = Find(path);
            if (go == null || !go.activeInHierarchy) return false;
            Pointer.Click(go);
            return true;
        }

        /// <summary>What is on screen: each active object under the UI root, one line each: its path, then its text,
        /// toggle state, enabled image and fill where it has them.</summary>
        public static string Show()
        {
            var root = UiRoot();
            if (root == null || !root.activeInHierarchy) return "(no UI on screen)";
            var lines = new List<string>();
            foreach (var child in root.transform.children) List(child, "", lines);
            return string.Join(Environment.NewLine, lines);
        }

        static void List(Transform t, string parentPath, List<string> lines)
        {
            var go = t.gameObject;
            if (!go.activeSelf) return;
            var name = go.name.EndsWith("(Clone)") ? go.name.Substring(0, go.name.Length - 7) : go.name;
            var twins = t.parent.children.Where(c => Matches(c.gameObject.name, name)).ToList();
            var path = parentPath + name + (twins.Count > 1 ? "[" + twins.IndexOf(t) + "]" : "");
            var line = path;
            foreach (var text in go.GetComponents<Text>())
                if (text.enabled) line += "  text \"" + text.text.Replace("\n", "\\n") + "\"";
            foreach (var toggle in go.GetComponents<Toggle>())
                line += "  toggle " + (toggle.isOn ? "on" : "off");
            foreach (var image in go.GetComponents<Image>())
                if (image.enabled)
                    line += "  image " + (image.sprite == null ? "(none)" : image.sprite.name)
                        + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "");
            lines.Add(line);
            foreach (var child in t.children) List(child, path + "/", lines);
        }
    }
}
