// Stand-in for the Unity engine (not Unity): Animator, Camera, renderers, ParticleSystem, GUI and ScreenCapture.
// Nothing is animated, rendered or drawn: the Animator records what it was asked, the Camera does the projection
// arithmetic from its transform, renderers keep their materials and answer their bounds.
using System;
using UnityStub;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>In a prefab: {"name":"X","animationClips":[{"name":"start","length":0.5}]}.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        /// <summary>The state's name, or its full path "Layer.State".</summary>
        public bool IsName(string name) { return state != null && (name == state || name.EndsWith("." + state)); }
    }

    /// <summary>Records the states played, the parameters and the layer weights; computes no animation. The prefab
    /// gives "states", the default state of each layer (their number is layerCount), and the controller.
    /// Like Unity's, an Animator not active and enabled ignores what it is asked, with a warning.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] string[] states = { "" };
        [SerializeField] RuntimeAnimatorController m_Controller;
        // A copy starts afresh, as an instantiated Animator does.
        [NonSerialized] string[] current;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public int layerCount { get { return states.Length; } }

        bool Playing()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Animator is not playing an AnimatorController");
                return false;
            }
            if (current == null)
            {
                current = (string[])states.Clone();
            }
            return true;
        }

        /// <summary>Layer -1 is the base layer here (the layers' states are not known beyond their defaults).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!Playing()) return;
            if (layer >= current.Length) { Debug.LogWarning("Invalid Layer Index '" + layer + "'"); return; }
            current[Math.Max(0, layer)] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!Playing() || layerIndex < 0 || layerIndex >= current.Length) return default(AnimatorStateInfo);
            return new AnimatorStateInfo { state = current[layerIndex] };
        }

        /// <summary>Parameters and layer weights drive no transitions here: nothing is kept.</summary>
        public void SetTrigger(string name) { Playing(); }
        public void SetBool(string name, bool value) { Playing(); }
        public void SetLayerWeight(int layerIndex, float weight) { Playing(); }
    }

    /// <summary>Projection from the transform's position and rotation (scale ignored) onto a Screen.width x
    /// Screen.height screen, orthographic or perspective, as Unity computes it.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>Draws nothing.</summary>
        public void Render() { }

        /// <summary>Half the view's height at the given depth.</summary>
        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (2 * h * aspect), 0.5f + local.y / (2 * h), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform;
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        /// <summary>From the near plane, away from the camera (along its forward when orthographic).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    /// <summary>Keeps its material; reading material makes this renderer's own copy first, as Unity does.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [NonSerialized] Material instance;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        public Material material
        {
            get
            {
                if (m_Material != null && m_Material != instance)
                    instance = m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                return m_Material;
            }
        }

        /// <summary>The drawn shape in local space.</summary>
        internal virtual Bounds LocalBounds { get { return new Bounds(); } }

        /// <summary>The world box around the local bounds.</summary>
        public Bounds bounds
        {
            get
            {
                var b = LocalBounds;
                var t = transform;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var p = t.TransformPoint(new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z));
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    /// <summary>Has no mesh data: its bounds are an empty box at its position.</summary>
    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        static Material defaultMaterial;
        public Sprite sprite;
        SpriteRenderer() { sharedMaterial = defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }); }
        internal override Bounds LocalBounds { get { return sprite == null ? new Bounds() : sprite.bounds; } }
    }

    public class ParticleSystem : Component
    {
        /// <summary>Particles per second; "rateOverTime" in a prefab.</summary>
        [SerializeField] float rateOverTime = 10;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>Acts on its system, as Unity's module does.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime
            {
                get { return new MinMaxCurve(system.rateOverTime); }
                set { system.rateOverTime = value.constant; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    /// <summary>Draws nothing.</summary>
    public class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes no file: reports the file asked for.</summary>
        public static void CaptureScreenshot(string filename) { Engine.Report("screenshot", filename); }
    }
}
