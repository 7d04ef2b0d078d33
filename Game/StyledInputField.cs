/*
 * Restyles an input field. The Image on this object, if present, takes the skin's input
 * background, and then StyledText's OnSkinUI styles the Text it references.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[RequireComponent(typeof(InputField))]
public class StyledInputField : StyledText 
{
    protected Image backgroundImage;

	public override void Awake() {
        backgroundImage = 
            GetComponent(typeof(Image)) as Image;
        base.Awake();
    }

    protected override void OnSkinUI() {
        if (backgroundImage != null) {
            backgroundImage.sprite = skinData.inputFieldSkin.backgroundSprite;
        }
        base.OnSkinUI();
    }
}
