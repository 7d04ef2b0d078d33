// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces, their event data and UIBehaviour.
// No input module runs here: the host calls a handler (OnPointerDown, OnPointerUp) for a player's press.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    /// <summary>The handlers' argument (the game reads nothing from it).</summary>
    public class PointerEventData { }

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
