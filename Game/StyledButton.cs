/*
 * Restyles a Button's Image with the skin icon that matches buttonType. Awake caches the Button
 * and Image, and then the base Awake runs OnSkinUI. OnValidate reruns it after Inspector edits, so
 * changing buttonType also swaps the icon in edit mode. RequireComponent keeps both components on
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class StyledButton : StyledUIBase 
{
    /// <summary>
    /// Chooses which RTButtonSkin icon OnSkinUI applies; for example, Confirm selects confirmIcon
    /// and Leaderboard selects leaderboardIcon.
    /// </summary>
    public ButtonType buttonType;
    protected Button button;
    protected Image image;

    /// <summary>
    /// Each value has a matching case in OnSkinUI, so a new value needs its own case and skin
    /// field, or the sprite is left as it was. Unity saves the choice as its integer, so new values
    /// go at the end to keep saved buttons on the same kind.
    /// </summary>
    public enum ButtonType {
        Default,
        Confirm,
        Decline,
        Warning,
        Back,
        Info,
        Pause,
        Settings
        ,Shop
        ,Leaderboard
        ,PositiveButton
        ,NegativeButton
    }

    public override void Awake() {
        button = GetComponent(typeof(Button)) as Button;
        image = GetComponent(typeof(Image)) as Image;
        base.Awake();
    }

    protected override void OnSkinUI() {

        // Without a cached Button nothing is restyled, and the early return also skips
        // base.OnSkinUI.
        if (button == null) {
            return;
        }

        switch(buttonType) {
            case ButtonType.Confirm:
                image.sprite = skinData.buttonSkin.confirmIcon;
                break;
            case ButtonType.Decline:
                image.sprite = skinData.buttonSkin.declineIcon;
                break;
            case ButtonType.Default:
                image.sprite = skinData.buttonSkin.defaultIcon;
                break;
            case ButtonType.Warning:
                image.sprite = skinData.buttonSkin.warningIcon;
                break;
            case ButtonType.Shop:
                image.sprite = skinData.buttonSkin.shopIcon;
                break;
            case ButtonType.Back:
                image.sprite = skinData.buttonSkin.backIcon;
                break;
            case ButtonType.Info:
                image.sprite = skinData.buttonSkin.infoIcon;
                break;
            case ButtonType.Pause:
                image.sprite = skinData.buttonSkin.pauseIcon;
                break;
            case ButtonType.Settings:
                image.sprite = skinData.buttonSkin.settingsIcon;
                break;
            case ButtonType.Leaderboard:
                image.sprite = skinData.buttonSkin.leaderboardIcon;
                break;
            case ButtonType.PositiveButton:
                image.sprite = skinData.buttonSkin.positiveButtonIcon;
                break;
            case ButtonType.NegativeButton:
                image.sprite = skinData.buttonSkin.negativeButtonIcon;
                break;
        }
        base.OnSkinUI();
    }

}
