/*
 * Asset pairing sprites and colors for a toggle's slider fill, handle and background, reached
 * through RTUISkin.toggleSkin.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Toggle Skin")]
public class RTToggleSkin : ScriptableObject 
{
    public Sprite sliderFillImage;
    public Color sliderFillColor;

    public Sprite sliderHandleImage;
    public Color sliderHandleColor;

    public Sprite sliderBgSprite;
    public Color sliderBgColor;

    public void OnValidate()
    {
        
    }
}
