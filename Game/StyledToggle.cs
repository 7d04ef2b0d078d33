/*
 * Styles a toggle drawn as a slider, copying sprites and colors from skinData.toggleSkin onto its
 * background, handle and fill images. Awake caches the Toggle and Slider on this object before the
 * base class runs, and the base class then calls OnSkinUI, which restyles the images and hands off
 * to base.OnSkinUI.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// With ExecuteInEditMode, Awake and the styling also run in the editor, so skin changes show
/// without entering play mode.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(Slider))]

public class StyledToggle : StyledUIBase 
{
    protected Toggle toggle;

    protected Slider slider;
   [SerializeField] protected Image sliderHandleImage;
   [SerializeField] protected Image sliderFillImage;
   [SerializeField] protected Image sliderBgImage;

   
	/// <summary>
	/// Both components are fetched before base.Awake, which styles through OnSkinUI.
	/// </summary>
	public override void Awake() {
        slider = 
            GetComponent(typeof(Slider)) as Slider;
        toggle = 
            GetComponent(typeof(Toggle)) as Toggle;
        base.Awake();
    }

    protected override void OnSkinUI() {
        // If either component is missing, the early return also skips base.OnSkinUI.
        if (toggle == null || slider == null) {
            return;
        } else {

            // The toggle's look comes from toggleSkin's slider fields; each image is styled only
            // when assigned.
            if (sliderBgImage != null) {
                
                sliderBgImage.sprite = skinData.toggleSkin.sliderBgSprite;
                sliderBgImage.color = skinData.toggleSkin.sliderBgColor;
            }
            if (sliderHandleImage != null) {
                
                sliderHandleImage.sprite = skinData.toggleSkin.sliderHandleImage;
                sliderHandleImage.color = skinData.toggleSkin.sliderHandleColor;
            }
            
            if (sliderFillImage != null) {
                
                sliderFillImage.sprite = skinData.toggleSkin.sliderFillImage;
                sliderFillImage.color = skinData.toggleSkin.sliderFillColor;
            }
        }
        // Base styling runs only after the three slider images have been updated.
        base.OnSkinUI();
    }
}
