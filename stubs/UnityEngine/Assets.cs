// Stand-in for the Unity engine (not Unity): textures, sprites, materials, shaders, fonts and sprite atlases as
// plain data. Nothing is drawn; a texture keeps its PNG bytes, or is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    public class Texture2D : Texture
    {
        internal byte[] png;
        public Texture2D(int width, int height) { w = width; h = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>From PNG bytes: the size is read from the IHDR chunk.</summary>
        internal Texture2D(byte[] data)
        {
            png = data;
            if (data.Length >= 24 && data[12] == 'I' && data[13] == 'H')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// Copies no pixels: it only drops the kept PNG, so a later EncodeToPNG gives a blank image
        /// of the texture's size, where Unity would read the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { png = null; }
    }

    public static class ImageConversion
    {
        /// <summary>The PNG the texture was read from, or a blank PNG of its size.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex) { return tex.png ?? BlankPng(Math.Max(1, tex.width), Math.Max(1, tex.height)); }

        static byte[] BlankPng(int width, int height)
        {
            var raw = new byte[height * (width * 4 + 1)];
            byte[] idat;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                idat = ms.ToArray();
            }
            var ihdr = new byte[13];
            Be(ihdr, 0, width); Be(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = 6;
            var outp = new MemoryStream();
            outp.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(outp, "IHDR", ihdr); Chunk(outp, "IDAT", idat); Chunk(outp, "IEND", new byte[0]);
            return outp.ToArray();
        }
        static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Be(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            Be(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        /// <summary>
        /// Always makes a new texture; Unity hands out pooled ones, and ReleaseTemporary here gives
        /// nothing back to a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth = 0, RenderTextureFormat format = RenderTextureFormat.Default) { return new RenderTexture(width, height, depth); }
        public static void ReleaseTemporary(RenderTexture temp) { }
        public bool Create() { return true; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// Always centred on zero at 100 pixels per unit, whatever the pivot; Unity's bounds move
        /// with the sprite's pivot and its own pixels-per-unit.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never null: any name gives a new shader, where Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>A material keeps the properties set on it; nothing renders them.</summary>
    public class Material : Object
    {
        [NonSerialized] Dictionary<string, object> props = new Dictionary<string, object>();
        Material() : this((Shader)null) { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; renderQueue = source.renderQueue; shaderKeywords = source.shaderKeywords; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 3000;
        public string[] shaderKeywords { get; set; } = new string[0];
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return props.TryGetValue("_Color", out var c) ? (Color)c : Color.white; } set { props["_Color"] = value; } }
        public void CopyPropertiesFromMaterial(Material mat) { props = new Dictionary<string, object>(mat.props); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? v as Texture : null; }
    }

    public class Font : Object { }
}

namespace UnityEngine.U2D
{
    /// <summary>An atlas is a folder of images under Resources; GetSprite loads the one named.</summary>
    public class SpriteAtlas : Object
    {
        readonly string folder;
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        internal SpriteAtlas(string folder) { this.folder = folder; }
        public Sprite GetSprite(string name)
        {
            if (sprites.TryGetValue(name, out var s)) return s;
            var file = Path.Combine(folder, name + ".png");
            if (!File.Exists(file)) return null;
            var tex = new Texture2D(File.ReadAllBytes(file)) { name = name };
            // Repeated calls for a name give the same cached Sprite; Unity's GetSprite returns a
            // new clone each time.
            return sprites[name] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
}
