/*
 * Restyles an activity indicator from the shared skin. The Image on this object gets the
 * foreground sprite and color, and an Image assigned in the Inspector as progress gets the
 * background pair.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class StyledActivityIndicator : StyledUIBase 
{
	[SerializeField] protected Image activityIndicatorSprite;
    [SerializeField] protected Image progress;

	public override void Awake() {
        // Fetched before base.Awake, because the base Awake triggers the first OnSkinUI, which
        // reads this reference.
        activityIndicatorSprite = 
            GetComponent(typeof(Image)) as Image;
        base.Awake();
    }

    protected override void OnSkinUI() {
        if (activityIndicatorSprite != null) {
            activityIndicatorSprite.sprite = skinData.activityIndicatorSkin.foregroundSprite;
            activityIndicatorSprite.color = skinData.activityIndicatorSkin.foregroundColor;
        }

        if (progress != null) {
            progress.sprite = skinData.activityIndicatorSkin.backgroundSprite;
            progress.color = skinData.activityIndicatorSkin.backgroundColor;
        }
        
        base.OnSkinUI();
    }

}
