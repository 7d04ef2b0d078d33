/*
 * Asset holding the background sprite StyledPanel sets on its Image.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Panel Skin")]
public class RTPanelSkin : ScriptableObject 
{
    public Sprite panelBgImage;

    public void OnValidate()
    {
         
    }
}
