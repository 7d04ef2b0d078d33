/*
 * Asset holding sprites and tints for an activity indicator; StyledActivityIndicator applies the
 * foreground pair to its own Image and the background pair to its progress Image.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/AcitvityIndicator Skin")]
public class RTActivityIndicatorSkin : ScriptableObject 
{
    public Sprite foregroundSprite;
    public Sprite backgroundSprite;
    public Color foregroundColor;
    public Color backgroundColor;

    public void OnValidate()
    {
         
    }
}
