/*
 * Restyles a Slider used as a progress bar. Inspector-assigned background and fill Images get the
 * skin's progress bar sprites and switch to sliced drawing. Each Image is optional, but without a
 * Slider on the object nothing is restyled and base.OnSkinUI is skipped.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[RequireComponent(typeof(Slider))]
public class StyledProgressbar : StyledUIBase 
{
    protected Slider slider;

   [SerializeField] protected Image bgImage;
   [SerializeField] protected Image fillImage;
   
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
                bgImage.sprite = skinData.progressbarSkin.bgSprite;
                bgImage.type = UnityEngine.UI.Image.Type.Sliced;
            }
            if (fillImage != null) {
                fillImage.sprite = skinData.progressbarSkin.fillSprite;
                fillImage.type = UnityEngine.UI.Image.Type.Sliced;
            }
            
        }
        base.OnSkinUI();
    }
}
