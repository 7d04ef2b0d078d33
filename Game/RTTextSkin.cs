/*
 * Asset holding a font, three font sizes and two text colors; StyledText picks one size and one
 * color from it by its enum settings.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Text Skin")]
public class RTTextSkin : ScriptableObject 
{
    public int titleFontSize;
    public int headerFontSize;
    public int bodyFontSize;

    public Font font;
    public Color primaryTextColor;
    public Color secondaryTextColor;

    public void OnValidate()
    {

    }
}
