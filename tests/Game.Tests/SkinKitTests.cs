/*
 * Tests check that the skin kit's styled controls take their sprites, font sizes, colours, font
 * and image types from an RTUISkin, using the controls built by the SkinDemo scene. One test
 * changes a skin value and shows that it is only applied when OnValidate runs. Another builds
 * controls by hand without the Button or Slider they style and finds them left alone. The last
 * runs the demo's widgets: a spinning circle, a switch and an activity indicator with its
 * backdrop.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinKitTests : HostTest
{
    [Fact]
    public void EveryStyledControlTakesItsLookFromTheSkin()
    {
        Start("SkinDemo");

        // Each expected name is the name of a sprite the demo scene puts into the skin, so this
        // compares the skin's value with what the control shows.
        Assert.Equal("warningIcon", Get<Image>("WarningButton").sprite.name);
        Assert.Equal("confirmIcon", Get<Image>("ConfirmButton").sprite.name);
        Text title = Get<Text>("Title");
        Assert.Equal(48, title.fontSize);
        Assert.Equal(Color.white, title.color);
        Assert.Equal("SkinFont", title.font.name);
        Text header = Get<Text>("Header");
        Assert.Equal(36, header.fontSize);
        Assert.Equal(new Color(0.7f, 0.7f, 0.7f), header.color);
        Assert.Equal(24, Get<Text>("TextButtonLabel").fontSize);
        Assert.Equal("backgroundSprite", Get<Image>("InputField").sprite.name);
        Assert.Equal(24, Get<Text>("InputText").fontSize);
        Image dropdown = Get<Image>("Dropdown");
        Assert.Equal("backgroundSprite", dropdown.sprite.name);
        Assert.Equal(Image.Type.Sliced, dropdown.type);
        Assert.Equal(Color.black, Get<Image>("Arrow").color);
        Assert.Equal(Image.Type.Simple, Get<Image>("Item").type);
        Assert.Equal("templateBgSprite", Get<Image>("Viewport").sprite.name);
        Assert.Equal("handleSprite", Get<Image>("SliderHandle").sprite.name);
        Assert.Equal(Image.Type.Sliced, Get<Image>("SliderFill").type);
        Assert.Equal("fillSprite", Get<Image>("ProgressFill").sprite.name);
        Assert.Equal(Color.green, Get<Image>("ToggleFill").color);
        Assert.Equal("sliderBgSprite", Get<Image>("ToggleBackground").sprite.name);
        Assert.Equal("panelBgImage", Get<Image>("Panel").sprite.name);
        Assert.Equal("scrollViewHandleImage", Get<Image>("ScrollViewHandle").sprite.name);
        Assert.Equal("scrollBarHandleImage", Get<Image>("ScrollBarHandle").sprite.name);
        Assert.Equal(Color.blue, Get<Image>("StyledActivityIndicator").color);
        Assert.Equal("backgroundSprite", Get<Image>("IndicatorProgress").sprite.name);
    }

    [Fact]
    public void AChangedSkinIsFollowedOnValidate()
    {
        Start("SkinDemo");
        StyledButton button = Get<StyledButton>("WarningButton");
        button.skinData.buttonSkin.warningIcon = Sprite.Blank("newWarning");
        // Editing the skin object alone changes nothing on screen; the control keeps its old
        // sprite until OnValidate applies the skin again.
        Assert.Equal("warningIcon", Get<Image>("WarningButton").sprite.name);

        button.OnValidate();

        Assert.Equal("newWarning", Get<Image>("WarningButton").sprite.name);
    }

    [Fact]
    public void AControlWithoutItsButtonOrSliderStaysUnstyled()
    {
        // This builds the same skin the demo uses, but "Bare" has an Image without a Button and
        // "BareSlider" has a fill without a Slider.
        RTUISkin skin = SkinDemoScene.MakeSkin();
        GameObject root = Make.Root("Root");
        GameObject bare = Make.Obj("Bare", root.transform, typeof(Image));
        bare.AddComponent<StyledButton>().skinData = skin;
        GameObject bareSlider = Make.Obj("BareSlider", root.transform);
        Image fill = Make.Image("Fill", bareSlider.transform);
        Make.Set(bareSlider.AddComponent<StyledSlider>(), "fillImage", fill).skinData = skin;

        // Activation lets the styled components start. Both sprites must stay null because the
        // controls they need are absent.
        Make.Activate(root);

        Assert.Null(bare.GetComponent<Image>().sprite);
        Assert.Null(fill.sprite);
    }

    [Fact]
    public void WidgetsTurnSwitchAndIndicate()
    {
        Start("SkinDemo");
        Transform circle = Find("LoadingCircle").transform;
        float before = circle.eulerAngles.z;

        Run("wait 1");
        // The offset and modulo handle the angle wrapping past 360: from 350 to 290 gives (290 -
        // 350 + 360) % 360 = 300. The check uses one decimal place of precision.
        Assert.Equal(300f, (circle.eulerAngles.z - before + 360f) % 360f, 1);

        // Each click flips the switch, moving its slider to 1 and then back to 0.
        Run("click SwitchToggle");
        Assert.Equal(1f, Get<Slider>("SwitchSlider").value);
        Run("click SwitchToggle");
        Assert.Equal(0f, Get<Slider>("SwitchSlider").value);

        Run("click StartIndicator");
        Assert.True(Find("ActivityIndicator").activeSelf);
        Assert.True(Find("BlackPanel").activeSelf);
        // Stopping removes both the indicator and its black backdrop, so neither can be found any
        // more.
        Run("click StopIndicator");
        Assert.Null(Find("ActivityIndicator"));
        Assert.Null(Find("BlackPanel"));
    }
}
