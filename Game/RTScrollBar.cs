/*
 * Asset holding track and handle sprites that StyledScrollBar applies to its Images.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/ScrollBarSkin")]
public class RTScrollBar : ScriptableObject 
{
    public Sprite scrollBarImage;
    public Sprite scrollBarHandleImage;

    public void OnValidate()
    {
         
    }
}
