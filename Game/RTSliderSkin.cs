/*
 * Asset holding background, fill and handle sprites, each applied sliced by StyledSlider.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Slider Skin")]
public class RTSliderSkin : ScriptableObject 
{
    public Sprite bgSprite;
    public Sprite fillSprite;
    public Sprite handleSprite;

    public void OnValidate()
    {
         
    }
}
