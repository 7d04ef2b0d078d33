/*
 * Asset holding background, vertical bar and handle sprites that StyledScrollView assigns to three
 * Images.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/ScrollView Skin")]
public class RTScrollView : ScriptableObject 
{
    public Sprite scrollBgImage;
    public Sprite scrollVerticalBarImage;
    public Sprite scrollViewHandleImage;

    public void OnValidate()
    {
         
    }
}
