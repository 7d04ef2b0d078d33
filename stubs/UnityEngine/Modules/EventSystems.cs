// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces, their event data and UIBehaviour.
// No input module runs here: the host calls a handler (OnPointerDown, OnPointerClick ...) for a player's tap.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button = InputButton.Left;
        public Vector2 position;
        public GameObject pointerPress;
        public int clickCount = 1;
    }

    /// <summary>Base of the UI components: a MonoBehaviour whose messages subclasses override.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
