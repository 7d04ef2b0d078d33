/*
 * Asset holding one sprite for text buttons, reached through RTUISkin.textButtonSkin.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Text Button Skin")]
public class RTTextButtonSkin : ScriptableObject 
{
    public Sprite buttonSprite;

    public void OnValidate()
    {
         
    }
}
