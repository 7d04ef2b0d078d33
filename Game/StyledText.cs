/*
 * Styles a Text component from the skin: it sets the skin's font, then picks one of three sizes by
 * fontSize and one of two colors by textColor. The Text comes from an Inspector reference rather
 * than a GetComponent call, so it may sit on another object. Subclasses such as StyledInputField
 * add their own restyling and then call this one.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Text))]
public class StyledText : StyledUIBase
{
    /// <summary>
    /// When this is left empty, OnSkinUI changes nothing here and only calls the base.
    /// </summary>
    [SerializeField] protected Text text;
    /// <summary>
    /// This enum is to be able to choose the font size of the text.
    /// </summary>
    public FontSize fontSize;
    /// <summary>
    /// Selects the primary or secondary color; any value outside the enum falls back to primary.
    /// </summary>
    public TextColor textColor;

    public enum FontSize
    {
        titleFontSize,
        headerFontSize,
        bodyFontSize
    }
    public enum TextColor
    {
        primaryTextColor,
        secondaryTextColor
    }

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// This method is run during the Awake and OnValidate methods
    /// </summary>
    protected override void OnSkinUI()
    {
        if (text != null)
        {
            
            text.font = skinData.textSkin.font;

            switch (fontSize)
            {
                case FontSize.titleFontSize:
                    text.fontSize = skinData.textSkin.titleFontSize;
                    break;
                case FontSize.headerFontSize:
                    text.fontSize = skinData.textSkin.headerFontSize;
                    break;
                case FontSize.bodyFontSize:
                    text.fontSize = skinData.textSkin.bodyFontSize;
                    break;
            }

            switch (textColor)
            {
                case TextColor.primaryTextColor:
                    text.color = skinData.textSkin.primaryTextColor;
                    break;
                case TextColor.secondaryTextColor:
                    text.color = skinData.textSkin.secondaryTextColor;
                    break;
                default:
                    text.color = skinData.textSkin.primaryTextColor;
                    break;
            }
        }

        base.OnSkinUI();
    }
}
