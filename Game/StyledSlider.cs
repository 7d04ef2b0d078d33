/*
 * Restyles a Slider. Inspector-assigned background, fill and handle Images each take the matching
 * skin sprite and switch to sliced drawing, so borders hold as the slider stretches. Unassigned
 * Images are skipped, but without a Slider component nothing is restyled and base.OnSkinUI is not
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[RequireComponent(typeof(Slider))]
public class StyledSlider : StyledUIBase 
{
    protected Slider slider;

   [SerializeField] protected Image bgImage;
   [SerializeField] protected Image fillImage;
   [SerializeField] protected Image handleImage;
   
	/// <summary>
	/// The Slider is cached before base.Awake, whose OnSkinUI call checks it.
	/// </summary>
	public override void Awake() {
        slider = 
            GetComponent(typeof(Slider)) as Slider;
        base.Awake();
    }

    protected override void OnSkinUI() {
        if (slider == null) {
            return;
        } else {
        
            if (bgImage != null) {
                bgImage.sprite = skinData.sliderSkin.bgSprite;
                bgImage.type = UnityEngine.UI.Image.Type.Sliced;
            }
            if (fillImage != null) {
                fillImage.sprite = skinData.sliderSkin.fillSprite;
                fillImage.type = UnityEngine.UI.Image.Type.Sliced;
            }
            if (handleImage != null) {
                handleImage.sprite = skinData.sliderSkin.handleSprite;
                handleImage.type = UnityEngine.UI.Image.Type.Sliced;
            }
            
        }
        base.OnSkinUI();
    }
}
