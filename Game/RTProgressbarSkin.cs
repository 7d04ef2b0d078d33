/*
 * Asset holding background and fill sprites that StyledProgressbar applies as sliced images.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Progressbar Skin")]
public class RTProgressbarSkin : ScriptableObject 
{
    public Sprite bgSprite;
    public Sprite fillSprite;

    public void OnValidate()
    {
         
    }
}
