/*
 * Asset holding the background sprite StyledInputField sets on its Image.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/InputField Skin")]
public class RTInputFieldSkin : ScriptableObject 
{
    public Sprite backgroundSprite;

    public void OnValidate()
    {
         
    }
}
