/*
 * Top-level skin asset that bundles three theme colors and the per-control skin assets. Each
 * Styled component holds one in its skinData field and reads the matching sub-skin from it
 * whenever it restyles.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RT UI Skin/Top Level Skin")]
public class RTUISkin : ScriptableObject 
{
    public Color BackgroundColor;
    public Color PrimaryColor;
    public Color AccentColor;

    public RTButtonSkin buttonSkin;
    public RTSliderSkin sliderSkin;
    public RTTextButtonSkin textButtonSkin;
    public RTTextSkin textSkin;
    public RTInputFieldSkin inputFieldSkin;
    public RTDropdownSkin dropdownSkin;
    public RTProgressbarSkin progressbarSkin;
    public RTToggleSkin toggleSkin;
    public RTPanelSkin panelSkin;
    public RTScrollView scrollViewSkin;
    public RTScrollBar scrollBarSkin;
    public RTActivityIndicatorSkin activityIndicatorSkin;

    public void OnValidate()
    {
        
    }
}
