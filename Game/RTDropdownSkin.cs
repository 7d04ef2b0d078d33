/*
 * Asset pairing a sprite and color for each dropdown part (background, arrow, list item and
 * template), which StyledDropdown copies onto its Images.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Dropdown Skin")]
public class RTDropdownSkin : ScriptableObject 
{
    public Sprite backgroundSprite;
    public Color backgroundColor;
    public Sprite dropdownArrowSprite;
    public Color dropdownArrowColor;
    public Sprite itemBgSprite;
    public Color itemColor;
    public Sprite templateBgSprite;
    public Color templateColor;

    public void OnValidate()
    {
         
    }
}
