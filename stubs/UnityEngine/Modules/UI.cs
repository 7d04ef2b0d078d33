// Stand-in for UnityEngine.UI (and Canvas): graphics keep their values; Button, Toggle, Slider and InputField
// behave as in Unity (clicks honour interactable, Toggle groups, Slider clamping, change events).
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
        public int currentVertCount => mPositions.Count;
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => mPositions.Add(position);
        public void Clear() => mPositions.Clear();
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        internal bool mDirty;
        public bool raycastTarget = true;
        public virtual Material material { get; set; }
        /// <summary>Vertices made by the last rebuild.</summary>
        public int vertexCount { get; private set; }

        public virtual Color color {
            get => m_Color;
            set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } }
        }
        public RectTransform rectTransform => GetComponent<RectTransform>();

        public virtual void SetAllDirty() { SetMaterialDirty(); SetVerticesDirty(); }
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
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            vertexCount = vh.currentVertCount;
        }

        protected override void OnEnable() => SetAllDirty();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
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

    public class Text : MaskableGraphic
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
        public virtual bool IsInteractable() => m_Interactable;
        protected bool Clickable(PointerEventData eventData) =>
            IsActive() && IsInteractable() && (eventData == null || eventData.button == PointerEventData.InputButton.Left);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A tap: runs onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) {
            if (Clickable(eventData)) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic;
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        public ToggleGroup group {
            get => m_Group;
            set { m_Group = value; if (m_IsOn && value != null && IsActive()) value.NotifyToggleOn(this); }
        }

        // As Unity: turning on switches the group's others off; a group that may not be all off keeps this on.
        void Set(bool value, bool sendCallback) {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()
                && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))) {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (graphic != null) graphic.enabled = m_IsOn;
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        /// <summary>A tap flips the toggle when it is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) {
            if (Clickable(eventData)) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        IEnumerable<Toggle> Toggles() => GameObject.sAll.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.mComponents.OfType<Toggle>()).Where(t => t.group == this && t.IsActive()).ToList();

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true) {
            foreach (Toggle t in Toggles())
                if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }
        public bool AnyTogglesOn() => Toggles().Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => Toggles().Where(t => t.isOn);
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        [SerializeField] float m_MinValue = 0f, m_MaxValue = 1f, m_Value;
        public bool wholeNumbers;

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public float value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool sendCallback) {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (wholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// <summary>The host raises it when the player finishes typing.</summary>
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        [SerializeField] string m_Text = "";
        public int characterLimit;
        public Text textComponent;

        /// <summary>Setting the text (the player typing) shows it in textComponent and raises onValueChanged.</summary>
        public string text {
            get => m_Text;
            set {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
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
        public bool ignoreLayout;
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }

    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect) => Preferred(rect, true);
        public static float GetPreferredHeight(RectTransform rect) => Preferred(rect, false);

        // A LayoutElement's preferred size when it sets one, else the rect's own size.
        static float Preferred(RectTransform rect, bool width) {
            LayoutElement e = rect.GetComponent<LayoutElement>();
            float p = e != null && e.isActiveAndEnabled && !e.ignoreLayout ? (width ? e.preferredWidth : e.preferredHeight) : -1;
            return p >= 0 ? p : width ? rect.rect.width : rect.rect.height;
        }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
    }
}
