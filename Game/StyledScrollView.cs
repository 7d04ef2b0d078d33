/*
 * Restyles a scroll view. The Image on this object gets the skin's background, and the
 * Inspector-assigned vertical bar and handle Images get their sprites, all three only while the
 * background Image exists.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
public class StyledScrollView : StyledUIBase 
{
    protected Image scrollBgImage;
   [SerializeField] protected Image scrollVerticalImage;
   [SerializeField] protected Image verticalBarHandle;

   
	public override void Awake() {
        scrollBgImage = 
            GetComponent(typeof(Image)) as Image;
        base.Awake();
    }

    protected override void OnSkinUI() {
        if (scrollBgImage != null) {
            scrollBgImage.sprite = skinData.scrollViewSkin.scrollBgImage;
            // These two are written without their own checks, so both need Inspector assignment.
            scrollVerticalImage.sprite = skinData.scrollViewSkin.scrollVerticalBarImage;
            verticalBarHandle.sprite = skinData.scrollViewSkin.scrollViewHandleImage;
        }
        base.OnSkinUI();
    }
}
