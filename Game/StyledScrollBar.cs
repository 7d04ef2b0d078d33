/*
 * Restyles a scroll bar: the Image on this object gets the skin's track sprite, and the
 * Inspector-assigned handle Image gets the handle sprite.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
public class StyledScrollBar : StyledUIBase 
{
    protected Image scrollBarImage;
   [SerializeField] protected Image verticalBarHandle;

   
	public override void Awake() {
        scrollBarImage = 
            GetComponent(typeof(Image)) as Image;
        base.Awake();
    }

    protected override void OnSkinUI() {
        if (scrollBarImage != null) {
            scrollBarImage.sprite = skinData.scrollBarSkin.scrollBarImage;
            // Runs whenever the track Image exists, so verticalBarHandle needs an Inspector
            // assignment in that case.
            verticalBarHandle.sprite = skinData.scrollBarSkin.scrollBarHandleImage;
        }
        base.OnSkinUI();
    }
}
