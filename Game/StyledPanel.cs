/*
 * Gives this panel's Image the skin's panel background sprite; the Image is fetched in Awake
 * before the base Awake triggers the first restyle.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
public class StyledPanel : StyledUIBase 
{
    protected Image panelImage;

	public override void Awake() {
        panelImage = 
            GetComponent(typeof(Image)) as Image;
        base.Awake();
    }

    protected override void OnSkinUI() {
        if (panelImage != null) {
            panelImage.sprite = skinData.panelSkin.panelBgImage;
        }
        base.OnSkinUI();
    }
}
