/*
 * Restyles a Dropdown. The Image on this object becomes the sliced background, and
 * Inspector-assigned Images for the arrow, item and template viewport take their sprite and color
 * from the skin's dropdown section. Each part is skipped when unassigned, but without a Dropdown
 * component no part is restyled and base.OnSkinUI is not reached.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Dropdown))]
public class StyledDropdown : StyledUIBase 
{
    protected Dropdown dropdown;
    protected Image backgroundImage;

   /// <summary>
   /// Assigned in the Inspector rather than fetched in Awake; if one is left empty, that part keeps
   /// its current look.
   /// </summary>
   [SerializeField] protected Image dropdownArrow;
   [SerializeField] protected Image item;
   [SerializeField] protected Image itemViewport;
   
	public override void Awake() {
        dropdown = 
            GetComponent(typeof(Dropdown)) as Dropdown;
        backgroundImage = 
            GetComponent(typeof(Image)) as Image;
        base.Awake();
    }

    protected override void OnSkinUI() {
        if (dropdown == null) {
            return;
        } else {
        
            if (backgroundImage != null) {
                backgroundImage.sprite = skinData.dropdownSkin.backgroundSprite;
                backgroundImage.color = skinData.dropdownSkin.backgroundColor;
                // Sliced drawing keeps the sprite's borders unstretched as the control resizes;
                // item and viewport keep their existing image type.
                backgroundImage.type = UnityEngine.UI.Image.Type.Sliced;
            }
            if (dropdownArrow != null) {
                dropdownArrow.sprite = skinData.dropdownSkin.dropdownArrowSprite;
                dropdownArrow.color = skinData.dropdownSkin.dropdownArrowColor;
                dropdownArrow.type = UnityEngine.UI.Image.Type.Sliced;
            }
            
            if (item != null) {
                item.sprite = skinData.dropdownSkin.itemBgSprite;
                item.color = skinData.dropdownSkin.itemColor;
            }

            if (itemViewport != null) {
                itemViewport.sprite = skinData.dropdownSkin.templateBgSprite;
                itemViewport.color = skinData.dropdownSkin.templateColor;
            }
        }
        base.OnSkinUI();
    }
}
