/*
 * Builds a showcase scene in which each Styled component is added to a plain UI object and pointed
 * at one skin from MakeSkin. MakeSkin fills every sub-skin, and Sprites gives each Sprite field a
 * Make.Art placeholder named after that field, so a sprite's name shows which skin field it came
 * from. Styled adds the component and sets its skinData, and Make.Set then hands it the child Text
 * or Image objects it styles. The scene ends with the kit's unstyled widgets, wired through
 * listeners, and the canvas is activated last.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SkinDemo: one of each Styled control wired to one RTUISkin, plus the kit's widgets.
/// </summary>
public static class SkinDemoScene
{
    /// <summary>A skin whose sprites are placeholders named after their fields, with distinct colours and sizes.</summary>
    public static RTUISkin MakeSkin()
    {
        // Each sub-skin is its own ScriptableObject instance, created in memory. The three font
        // sizes differ (title 48, header 36, body 24), so a Text's fontSize shows which one its
        // StyledText picked.
        RTUISkin skin = ScriptableObject.CreateInstance<RTUISkin>();
        skin.BackgroundColor = new Color(0.1f, 0.1f, 0.1f);
        skin.PrimaryColor = new Color(0.2f, 0.4f, 0.8f);
        skin.AccentColor = new Color(1f, 0.6f, 0f);
        skin.buttonSkin = Sprites(ScriptableObject.CreateInstance<RTButtonSkin>());
        skin.sliderSkin = Sprites(ScriptableObject.CreateInstance<RTSliderSkin>());
        skin.textButtonSkin = Sprites(ScriptableObject.CreateInstance<RTTextButtonSkin>());
        skin.textSkin = ScriptableObject.CreateInstance<RTTextSkin>();
        skin.textSkin.titleFontSize = 48;
        skin.textSkin.headerFontSize = 36;
        skin.textSkin.bodyFontSize = 24;
        // The font is created with a name, so Inspect's Describe prints it as SkinFont.
        skin.textSkin.font = new Font("SkinFont");
        skin.textSkin.primaryTextColor = Color.white;
        skin.textSkin.secondaryTextColor = new Color(0.7f, 0.7f, 0.7f);
        skin.inputFieldSkin = Sprites(ScriptableObject.CreateInstance<RTInputFieldSkin>());
        skin.dropdownSkin = Sprites(ScriptableObject.CreateInstance<RTDropdownSkin>());
        skin.dropdownSkin.backgroundColor = new Color(0.9f, 0.9f, 0.9f);
        skin.dropdownSkin.dropdownArrowColor = Color.black;
        skin.dropdownSkin.itemColor = new Color(0.8f, 0.8f, 1f);
        skin.dropdownSkin.templateColor = new Color(0.6f, 0.6f, 0.6f);
        skin.progressbarSkin = Sprites(ScriptableObject.CreateInstance<RTProgressbarSkin>());
        skin.toggleSkin = Sprites(ScriptableObject.CreateInstance<RTToggleSkin>());
        skin.toggleSkin.sliderFillColor = Color.green;
        skin.toggleSkin.sliderHandleColor = Color.white;
        skin.toggleSkin.sliderBgColor = Color.grey;
        skin.panelSkin = Sprites(ScriptableObject.CreateInstance<RTPanelSkin>());
        skin.scrollViewSkin = Sprites(ScriptableObject.CreateInstance<RTScrollView>());
        skin.scrollBarSkin = Sprites(ScriptableObject.CreateInstance<RTScrollBar>());
        skin.activityIndicatorSkin = Sprites(ScriptableObject.CreateInstance<RTActivityIndicatorSkin>());
        skin.activityIndicatorSkin.foregroundColor = Color.blue;
        skin.activityIndicatorSkin.backgroundColor = Color.red;
        return skin;
    }

    /// <summary>Fills every Sprite field of a sub-skin with a placeholder named after the field.</summary>
    static T Sprites<T>(T subSkin) where T : ScriptableObject
    {
        // Only public fields of exactly type Sprite are filled; colour fields are left for
        // MakeSkin to set afterwards. A field named, say, normalSprite gets a sprite named
        // normalSprite.
        foreach (var f in typeof(T).GetFields())
            if (f.FieldType == typeof(Sprite)) f.SetValue(subSkin, Make.Art(f.Name));
        return subSkin;
    }

    static T Styled<T>(GameObject go, RTUISkin skin) where T : StyledUIBase
    {
        // The style is added to an object that already exists, so its Image, Button or Slider
        // sibling is there before the style is attached.
        T styled = go.AddComponent<T>();
        styled.skinData = skin;
        return styled;
    }

    public static void Build()
    {
        RTUISkin skin = MakeSkin();
        GameObject canvas = Make.Root("Canvas", typeof(Canvas));
        Transform c = canvas.transform;

        GameObject warning = Make.Obj("WarningButton", c, typeof(Image), typeof(Button));
        // Warning and Confirm share one skin and differ only in buttonType.
        Styled<StyledButton>(warning, skin).buttonType = StyledButton.ButtonType.Warning;
        GameObject confirm = Make.Obj("ConfirmButton", c, typeof(Image), typeof(Button));
        Styled<StyledButton>(confirm, skin).buttonType = StyledButton.ButtonType.Confirm;

        Text title = Make.Label("Title", c, "UI Skin Demo");
        // Make.Set fills the style's "text" reference and returns the style, so its font size can
        // be set in the same statement.
        Make.Set(Styled<StyledText>(title.gameObject, skin), "text", title).fontSize = StyledText.FontSize.titleFontSize;
        Text header = Make.Label("Header", c, "Header text");
        StyledText headerStyle = Make.Set(Styled<StyledText>(header.gameObject, skin), "text", header);
        headerStyle.fontSize = StyledText.FontSize.headerFontSize;
        // The header also takes the secondary text colour (grey 0.7); the title leaves textColor
        // unset.
        headerStyle.textColor = StyledText.TextColor.secondaryTextColor;

        GameObject textButton = Make.Obj("TextButton", c, typeof(Image), typeof(Button));
        // The label is a child of the button, and it becomes the text button style's "text".
        Text textButtonLabel = Make.Label("TextButtonLabel", textButton.transform, "Press");
        Make.Set(Styled<StyledTextButton>(textButton, skin), "text", textButtonLabel).fontSize = StyledText.FontSize.bodyFontSize;

        GameObject input = Make.Obj("InputField", c, typeof(Image), typeof(InputField));
        Text inputText = Make.Label("InputText", input.transform, "");
        // The InputField's textComponent and the style's text are the same child Text, so the
        // typed text and the styled font share one component.
        input.GetComponent<InputField>().textComponent = inputText;
        Make.Set(Styled<StyledInputField>(input, skin), "text", inputText).fontSize = StyledText.FontSize.bodyFontSize;

        GameObject dropdown = Make.Obj("Dropdown", c, typeof(Image), typeof(Dropdown));
        StyledDropdown dropdownStyle = Styled<StyledDropdown>(dropdown, skin);
        // The arrow, item and viewport images are children of the dropdown, each stored in the
        // style field of that name.
        Make.Set(dropdownStyle, "dropdownArrow", Make.Image("Arrow", dropdown.transform));
        Make.Set(dropdownStyle, "item", Make.Image("Item", dropdown.transform));
        Make.Set(dropdownStyle, "itemViewport", Make.Image("Viewport", dropdown.transform));

        GameObject slider = Make.Obj("Slider", c, typeof(Slider));
        StyledSlider sliderStyle = Styled<StyledSlider>(slider, skin);
        Make.Set(sliderStyle, "bgImage", Make.Image("SliderBackground", slider.transform));
        Make.Set(sliderStyle, "fillImage", Make.Image("SliderFill", slider.transform));
        Make.Set(sliderStyle, "handleImage", Make.Image("SliderHandle", slider.transform));

        GameObject progress = Make.Obj("ProgressBar", c, typeof(Slider));
        StyledProgressbar progressStyle = Styled<StyledProgressbar>(progress, skin);
        Make.Set(progressStyle, "bgImage", Make.Image("ProgressBackground", progress.transform));
        Make.Set(progressStyle, "fillImage", Make.Image("ProgressFill", progress.transform));

        // The styled toggle has both a Toggle and a Slider on one object, and its three images are
        // children set by name, like the slider's.
        GameObject styledToggle = Make.Obj("StyledToggle", c, typeof(Toggle), typeof(Slider));
        StyledToggle toggleStyle = Styled<StyledToggle>(styledToggle, skin);
        Make.Set(toggleStyle, "sliderBgImage", Make.Image("ToggleBackground", styledToggle.transform));
        Make.Set(toggleStyle, "sliderHandleImage", Make.Image("ToggleHandle", styledToggle.transform));
        Make.Set(toggleStyle, "sliderFillImage", Make.Image("ToggleFill", styledToggle.transform));

        // The panel style gets only its skin and no extra references.
        Styled<StyledPanel>(Make.Obj("Panel", c, typeof(Image)), skin);

        GameObject scrollView = Make.Obj("ScrollView", c, typeof(Image));
        StyledScrollView scrollViewStyle = Styled<StyledScrollView>(scrollView, skin);
        Make.Set(scrollViewStyle, "scrollVerticalImage", Make.Image("ScrollViewBar", scrollView.transform));
        Make.Set(scrollViewStyle, "verticalBarHandle", Make.Image("ScrollViewHandle", scrollView.transform));

        GameObject scrollBar = Make.Obj("ScrollBar", c, typeof(Image));
        Make.Set(Styled<StyledScrollBar>(scrollBar, skin), "verticalBarHandle", Make.Image("ScrollBarHandle", scrollBar.transform));

        GameObject styledIndicator = Make.Obj("StyledActivityIndicator", c, typeof(Image));
        Make.Set(Styled<StyledActivityIndicator>(styledIndicator, skin), "progress", Make.Image("IndicatorProgress", styledIndicator.transform));

        // The loading circle gets no style and no wiring.
        Make.Obj("LoadingCircle", c, typeof(Image), typeof(LoadingCircle));

        GameObject switchObject = Make.Obj("ToggleSwitch", c, typeof(ToggleSwitch));
        Toggle switchToggle = Make.Obj("SwitchToggle", switchObject.transform, typeof(Toggle)).GetComponent<Toggle>();
        // The switch starts off. The listener drops the toggle's new value and only calls
        // ToggleClicked.
        switchToggle.isOn = false;
        Slider switchSlider = Make.Obj("SwitchSlider", switchObject.transform, typeof(Slider)).GetComponent<Slider>();
        ToggleSwitch toggleSwitch = switchObject.GetComponent<ToggleSwitch>();
        toggleSwitch.toggle = switchToggle;
        toggleSwitch.slider = switchSlider;
        switchToggle.onValueChanged.AddListener(on => toggleSwitch.ToggleClicked());

        GameObject indicator = Make.Obj("ActivityIndicator", c, typeof(Image), typeof(ActivityIndicator));
        // The indicator and the black panel start inactive. The Start and Stop buttons look up
        // ActivityIndicator at click time, and Start passes the canvas transform.
        indicator.SetActive(false);
        Button blackPanel = Make.Button("BlackPanel", c);
        blackPanel.gameObject.SetActive(false);
        indicator.GetComponent<ActivityIndicator>().mBlackPanel = blackPanel;
        Button start = Make.Button("StartIndicator", c, "Start indicator");
        start.onClick.AddListener(() => indicator.GetComponent<ActivityIndicator>().StartActivityIndicatorWithBlackPanel(c));
        Button stop = Make.Button("StopIndicator", c, "Stop indicator");
        stop.onClick.AddListener(() => indicator.GetComponent<ActivityIndicator>().StopActivityIndicatorWithBlackPanel());

        // The canvas is activated last, after every reference and listener is in place.
        Make.Activate(canvas);
    }
}
