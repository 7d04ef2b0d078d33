/*
 * Text styling for a button through StyledText, with an Image and a Button required; both
 * overrides only forward to the base.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class StyledTextButton : StyledText
{
   
    public override void Awake()
    {
        base.Awake();
    }

    protected override void OnSkinUI()
    {

        base.OnSkinUI();
    }

}
