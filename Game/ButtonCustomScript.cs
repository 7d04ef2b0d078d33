/*
 * Tracks whether a UI button is held, via isPressed for per-frame polling. On release it raises a
 * static event carrying the button's type, so listeners can stop the matching action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonCustomScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public bool isPressed;
    public ButtonType mButtonType;

    /// <summary>
    /// Static, so each subscriber hears releases from every button and must unsubscribe itself.
    /// </summary>
    public static event System.Action<ButtonType> OnButtonRelease;

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
        if (OnButtonRelease != null)
        {
            OnButtonRelease(mButtonType);
        }
    }
}

public enum ButtonType {
    Movement,
    Shoot,
}
