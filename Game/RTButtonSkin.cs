/*
 * Asset holding one icon sprite per button kind; StyledButton picks one by its buttonType and
 * copies it into the button's Image.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Button Skin")]
public class RTButtonSkin : ScriptableObject 
{
    public Sprite defaultIcon;
    public Sprite confirmIcon;
    public Sprite declineIcon;
    public Sprite warningIcon;
    public Sprite shopIcon;
    public Sprite backIcon;
    public Sprite infoIcon;
    public Sprite pauseIcon;
    public Sprite settingsIcon;
    public Sprite leaderboardIcon;
    public Sprite positiveButtonIcon;
    public Sprite negativeButtonIcon;

    public void OnValidate()
    {
         
    }
}
