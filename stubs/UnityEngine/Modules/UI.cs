// Stand-in for UnityEngine.UI (and Canvas): graphics keep their values; Button, Toggle, Slider and InputField
// behave as in Unity (Toggle groups, Slider clamping, change events).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>Rebuilds the mesh of every active graphic that was marked dirty.</summary>
        public static void ForceUpdateCanvases() {
            foreach (GameObject go in GameObject.sAll.ToList())
                if (go.activeInHierarchy)
                    foreach (UI.Graphic g in go.mComponents.OfType<UI.Graphic>().ToList())
                        if (g.mDirty && g.isActiveAndEnabled) g.Rebuild();
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>The mesh a graphic fills when rebuilt.</summary>
    public class VertexHelper
    {
        readonly List<Vector3> mPositions = new List<Vector3>();
        /// <summary>
        /// AddVert keeps only the position and drops the color and uv0 arguments, whereas Unity's
        /// VertexHelper stores color and UV data with each vertex.
        /// </summary>
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => mPositions.Add(position);
        public void Clear() => mPositions.Clear();
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        internal bool mDirty;
        /// <summary>
        /// A plain auto-property that stays null when nothing is assigned, whereas Unity's
        /// Graphic.material falls back to the default graphic material.
        /// </summary>
        public virtual Material material { get; set; }

        public virtual Color color {
            get => m_Color;
            set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } }
        }
        public RectTransform rectTransform => GetComponent<RectTransform>();

        protected void SetAllDirty() { SetMaterialDirty(); SetVerticesDirty(); }
        public virtual void SetMaterialDirty() => mDirty = true;
        public virtual void SetVerticesDirty() => mDirty = true;

        /// <summary>A quad over the rect, as Unity's default graphic draws.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) {
            vh.Clear();
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            foreach (Vector2 p in new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) })
                vh.AddVert(p, color, Vector2.zero);
        }

        internal void Rebuild() {
            mDirty = false;
            OnPopulateMesh(new VertexHelper());
        }

        protected override void OnEnable() => SetAllDirty();
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Type type = Type.Simple;
        public bool preserveAspect;

        public Sprite sprite {
            get => m_Sprite;
            set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } }
        }
        public float fillAmount {
            get => m_FillAmount;
            set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); }
        }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize() {
            if (sprite == null || rectTransform == null) return;
            rectTransform.sizeDelta = sprite.rect.size;
            SetAllDirty();
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public Font font;
        public int fontSize = 14;

        public string text {
            get => m_Text;
            set { if (m_Text != value) { m_Text = value ?? ""; SetVerticesDirty(); } }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor, pressedColor;
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, pressedColor = new Color(0.78f, 0.78f, 0.78f) };
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic;
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public bool isOn {
            get => m_IsOn;
            set {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // As Unity: turning on switches the group's others off; a group keeps one on.
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || !m_Group.AnyTogglesOn())) {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                if (graphic != null) graphic.enabled = m_IsOn;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public ToggleGroup group {
            get => m_Group;
            set { m_Group = value; if (m_IsOn && value != null && IsActive()) value.NotifyToggleOn(this); }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        IEnumerable<Toggle> Toggles() => GameObject.sAll.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.mComponents.OfType<Toggle>()).Where(t => t.group == this && t.IsActive()).ToList();

        internal void NotifyToggleOn(Toggle toggle) {
            foreach (Toggle t in Toggles())
                if (t != toggle) t.isOn = false;
        }
        internal bool AnyTogglesOn() => Toggles().Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => Toggles().Where(t => t.isOn);
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        [SerializeField] float m_Value;

        /// <summary>Clamped to 0..1 (the game's sliders keep Unity's default range).</summary>
        public float value {
            get => m_Value;
            set {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        [SerializeField] string m_Text = "";
        public Text textComponent;

        /// <summary>Setting the text (the player typing) shows it in textComponent and raises onValueChanged.</summary>
        public string text {
            get => m_Text;
            set {
                string v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable { }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1;
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Returns the rect's current width and ignores every layout component, whereas Unity's
        /// LayoutUtility computes the preferred width from the object's layout elements, such as
        /// Text, Image or LayoutElement.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect) => rect.rect.width;

        /// <summary>A LayoutElement's preferred height when it sets one, else the rect's own height.</summary>
        public static float GetPreferredHeight(RectTransform rect) {
            LayoutElement e = rect.GetComponent<LayoutElement>();
            // Without an enabled LayoutElement setting a height, this stub falls back to the
            // rect's own height. Unity instead takes the largest min or preferred height reported
            // by the object's layout components, Text and Image among them.
            return e != null && e.isActiveAndEnabled && e.preferredHeight >= 0 ? e.preferredHeight : rect.rect.height;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public float spacing;
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
    }
}
