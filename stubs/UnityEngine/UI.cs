// Stand-in for the Unity engine (not Unity): UnityEngine.UI, the uGUI components as plain data. Nothing is drawn
// or laid out; a Toggle flips on a click and calls back, a ScrollRect moves its content by normalizedPosition.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public Font font;
        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float m_FillAmount = 1;
        /// <summary>Kept within 0..1, as Unity does.</summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        /// <summary>The sprite's width in pixels (the canvas's reference pixels per unit equal the sprite's), 0 without one.</summary>
        public virtual float preferredWidth { get { return sprite == null ? 0 : sprite.rect.width; } }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    /// <summary>A click flips isOn; a change of isOn calls onValueChanged with the new value.</summary>
    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        [System.Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled) isOn = !isOn;
        }
    }

    /// <summary>normalizedPosition follows Unity's arithmetic on the content's rect inside the viewport's (the
    /// ScrollRect's own rect when no viewport is given): 0 shows the content's left/bottom end, 1 its right/top end.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;

        RectTransform View { get { return viewport != null ? viewport : (RectTransform)transform; } }

        Rect ContentBounds()
        {
            var r = content.rect;
            var s = content.localScale;
            var p = content.localPosition;
            return new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y);
        }

        public Vector2 normalizedPosition
        {
            get
            {
                if (content == null) return Vector2.zero;
                Rect c = ContentBounds(), v = View.rect;
                return new Vector2(Normalized(v.x, v.width, c.x, c.width), Normalized(v.y, v.height, c.y, c.height));
            }
            set
            {
                if (content == null) return;
                Rect c = ContentBounds(), v = View.rect;
                var p = content.localPosition;
                p.x += v.x - value.x * (c.width - v.width) - c.x;
                p.y += v.y - value.y * (c.height - v.height) - c.y;
                content.localPosition = p;
            }
        }

        static float Normalized(float viewMin, float viewSize, float contentMin, float contentSize)
        {
            if (contentSize <= viewSize) return viewMin > contentMin ? 1 : 0;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }
    }
}
