/*
 * Builds the home scene in code and supplies the UI helpers the other scenes share. The skin and
 * atlas are created lazily once and then reused by every styled button, text, panel and indicator.
 * BuildPersistent makes the cross-scene objects, with a guard so repeated calls build them once.
 * Build then creates the canvas with the player info, profile, settings, share, rate and quit
 * controls and the home panel. It passes the screen manager, activity indicator and player data on
 * to HomeShop and HomeSocial, and activates the canvas last.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// HomeScene: the player's info, profile, settings, share and rate, quit, and the three play buttons.
/// Its first load also makes the objects that stay across scenes.
/// </summary>
public static class HomeScene
{
    static RTUISkin sSkin;
    static SpriteAtlas sAtlas;

    /// <summary>
    /// Unity's truth test on an object also fails once the object is destroyed, so a missing or
    /// destroyed skin is rebuilt on the next read.
    /// </summary>
    public static RTUISkin Skin => sSkin ? sSkin : (sSkin = SkinDemoScene.MakeSkin());
    /// <summary>
    /// The same lazy pattern makes one empty SpriteAtlas named Atlas, which is shared by every
    /// component given mSpriteAtlas.
    /// </summary>
    public static SpriteAtlas Atlas => sAtlas ? sAtlas : (sAtlas = new SpriteAtlas { name = "Atlas" });

    /// <summary>GameData (with its ToastMessage), GameRoom, SoundManager, LocalizationManager, LoadPreferences.</summary>
    public static void BuildPersistent()
    {
        // A non-null GameData.mGameData ends the call at once, so every scene's Build can call
        // this, and the set is built only while that field is still null.
        if (GameData.mGameData != null) return;
        Make.Activate(Make.Root("GameData", typeof(GameData)));
        Make.Activate(Make.Root("GameRoom", typeof(GameRoom), typeof(DonotDestroyonLoad)));
        GameObject sound = Make.Root("SoundManager", typeof(SoundManager));
        SoundManager manager = sound.GetComponent<SoundManager>();
        // Three sources on one object, for effects, emoji and background, each held in its own
        // field.
        manager.mEffectsSource = sound.AddComponent<AudioSource>();
        manager.mEmojiSource = sound.AddComponent<AudioSource>();
        manager.mBackgroundSource = sound.AddComponent<AudioSource>();
        manager.mBackgroundSource.clip = Make.Clip("BackgroundMusic");
        manager.mBackgroundSource.loop = true;
        manager.mDiceRollClip = Make.Clip("DiceRoll");
        Make.Activate(sound);
        // Play comes after Make.Activate, since Unity does not play an AudioSource whose object is
        // inactive.
        manager.mBackgroundSource.Play();
        Make.Activate(Make.Root("LocalizationManager", typeof(LocalizationManager)));
        Make.Activate(Make.Root("LoadPreferences", typeof(LoadPreferences)));
    }

    /// <summary>A button dressed by the skin, with a label dressed as body text.</summary>
    public static Button Button(string name, Transform parent, string label, StyledButton.ButtonType type = StyledButton.ButtonType.Default)
    {
        Button b = Make.Button(name, parent);
        StyledButton styled = b.gameObject.AddComponent<StyledButton>();
        styled.skinData = Skin;
        styled.buttonType = type;
        // A null label gives an icon-only button with no text child, but an empty string still
        // makes one.
        if (label != null) Text(name + "Label", b.transform, label);
        return b;
    }

    /// <summary>A Text dressed by the skin.</summary>
    public static Text Text(string name, Transform parent, string text, StyledText.FontSize size = StyledText.FontSize.bodyFontSize)
    {
        Text t = Make.Label(name, parent, text);
        StyledText styled = t.gameObject.AddComponent<StyledText>();
        styled.skinData = Skin;
        styled.fontSize = size;
        // Make.Set points the StyledText's text field at t.
        Make.Set(styled, "text", t);
        return t;
    }

    /// <summary>A name label that can also show a dynamic text bitmap.</summary>
    public static GameObject NameLabel(string name, Transform parent)
    {
        GameObject go = Text(name, parent, "").gameObject;
        // The RTTextScript is marked dynamic, and DynamicTextTeset sits beside it on the same
        // object.
        go.AddComponent<RTTextScript>().dynamic = true;
        go.AddComponent<DynamicTextTeset>();
        return go;
    }

    /// <summary>A panel with an animator whose Close parameter reaches "End".</summary>
    public static Animator AnimatedPanel(string name, Transform parent)
    {
        GameObject go = Make.Obj(name, parent, typeof(Image), typeof(Animator));
        go.AddComponent<StyledPanel>().skinData = Skin;
        Animator anim = go.GetComponent<Animator>();
        anim.AddRule("Close", true, "End");
        // The panel starts inactive until it is opened.
        go.SetActive(false);
        return anim;
    }

    /// <summary>A modal panel (question and three buttons) on owner, shown through its own animator.</summary>
    public static ModalPanel Modal(GameObject owner, Transform parent)
    {
        // The ModalPanel goes on owner, but its panel is a separate object under parent, named
        // after owner.
        ModalPanel modal = owner.AddComponent<ModalPanel>();
        Animator anim = AnimatedPanel(owner.name + "Modal", parent);
        modal.modalPanelObject = anim.gameObject;
        modal.question = Text("Question", anim.transform, "", StyledText.FontSize.headerFontSize);
        modal.button1 = Button("Button1", anim.transform, "", StyledButton.ButtonType.PositiveButton);
        modal.button2 = Button("Button2", anim.transform, "", StyledButton.ButtonType.NegativeButton);
        modal.button3 = Button("Button3", anim.transform, "");
        return modal;
    }

    /// <summary>The screen manager with its black panel.</summary>
    public static ScreenManager Screens(Transform parent)
    {
        GameObject go = Make.Obj("ScreenManager", parent, typeof(ScreenManager));
        go.tag = "ScreenManager";
        ScreenManager screens = go.GetComponent<ScreenManager>();
        // The black panel is a Button created as a sibling under parent, not under the manager.
        screens.mBlackPanel = Make.Button("BlackPanel", parent).gameObject;
        return screens;
    }

    /// <summary>The activity indicator with its black panel, inactive until started.</summary>
    public static ActivityIndicator Indicator(Transform parent)
    {
        GameObject go = Make.Obj("ActivityIndicator", parent, typeof(Image), typeof(ActivityIndicator));
        go.AddComponent<StyledActivityIndicator>().skinData = Skin;
        go.SetActive(false);
        ActivityIndicator indicator = go.GetComponent<ActivityIndicator>();
        indicator.mBlackPanel = Make.Button("IndicatorBlackPanel", parent);
        // The indicator and its black panel both start inactive, and they are separate objects.
        indicator.mBlackPanel.gameObject.SetActive(false);
        return indicator;
    }

    public static void Build()
    {
        BuildPersistent();
        GameObject canvas = Make.Root("Canvas", typeof(Canvas));
        Transform c = canvas.transform;
        ScreenManager screens = Screens(c);
        ActivityIndicator indicator = Indicator(c);

        // LoadPlayerData gets its image, name, tier and chips. The same object is handed to
        // HomeShop at the end.
        GameObject info = Make.Obj("PlayerInfo", c, typeof(LoadPlayerData));
        LoadPlayerData player = info.GetComponent<LoadPlayerData>();
        player.mPlayerImage = Make.Image("PlayerImage", info.transform);
        player.mPlayerName = NameLabel("PlayerName", info.transform);
        player.mPlayerTierImage = Make.Image("PlayerTier", info.transform);
        player.mPlayerChips = Text("PlayerChips", info.transform, "0", StyledText.FontSize.headerFontSize);
        player.mSpriteAtlas = Atlas;

        GameObject profileObject = Make.Obj("PlayerProfilePanel", c, typeof(Image), typeof(PlayerProfilePanel));
        ((RectTransform)profileObject.transform).anchoredPosition = new Vector2(0, 800);
        // The panel starts inactive, 800 units above its anchor.
        profileObject.SetActive(false);
        PlayerProfilePanel profile = profileObject.GetComponent<PlayerProfilePanel>();
        Transform p = profileObject.transform;
        profile.mPlayerName = NameLabel("ProfileName", p);
        profile.mPlayerChips = Text("ProfileChips", p, "");
        profile.mPlayerImage = Make.Image("ProfileImage", p);
        profile.mPlayerBadge = Make.Image("ProfileBadge", p);
        profile.mSpriteAtlas = Atlas;
        profile.mScreenManager = screens;
        profile.mPawnCaptured = Text("PawnCaptured", p, "");
        profile.mWinsVsComputer = Text("WinsVsComputer", p, "");
        profile.mWinsVsMultiplayer = Text("WinsVsMultiplayer", p, "");
        profile.mXp = Make.Obj("XpSlider", p, typeof(Slider)).GetComponent<Slider>();
        profile.mLevel = Text("Level", p, "");
        Button profileButton = Button("ProfileButton", c, "Profile", StyledButton.ButtonType.Info);
        // LoadPanel runs first, then the profile copies the picture from the player info image.
        profileButton.onClick.AddListener(() => { profile.LoadPanel(); profile.SetPlayerImage(player.mPlayerImage); });

        Animator settingsAnimator = AnimatedPanel("SettingsPanel", c);
        SettingsPanel settings = settingsAnimator.gameObject.AddComponent<SettingsPanel>();
        Transform s = settingsAnimator.transform;
        settings.mSounds = Make.Obj("SoundToggle", s, typeof(Toggle)).GetComponent<Toggle>();
        settings.mMusic = Make.Obj("MusicToggle", s, typeof(Toggle)).GetComponent<Toggle>();
        settings.mSoundStatusText = Text("SoundStatus", s, "").gameObject;
        settings.mSoundStatusText.AddComponent<RTTextScript>().key = "on";
        settings.mMusicStatusText = Text("MusicStatus", s, "").gameObject;
        settings.mMusicStatusText.AddComponent<RTTextScript>().key = "on";
        Button settingsButton = Button("SettingsButton", c, null, StyledButton.ButtonType.Settings);
        // The toggles save when the player flips them, not while LoadData sets them.
        bool loading = false;
        // loading is set before LoadData and cleared after it. Because all three lambdas share the
        // captured local, the toggle listeners see the change.
        settingsButton.onClick.AddListener(() => { screens.OpenPanel(settingsAnimator); loading = true; settings.LoadData(); loading = false; });
        settings.mSounds.onValueChanged.AddListener(on => { if (!loading) settings.SaveData(); });
        settings.mMusic.onValueChanged.AddListener(on => { if (!loading) settings.SaveData(); });
        Button("SettingsCloseButton", s, null, StyledButton.ButtonType.Decline).onClick.AddListener(() => screens.ClosePanel(settingsAnimator));

        ShareAndRate share = Button("ShareButton", c, "Share").gameObject.AddComponent<ShareAndRate>();
        // The share listener is the ShareAndRate component on that same button, and Rate us reuses
        // that component.
        share.GetComponent<Button>().onClick.AddListener(share.OnAndroidTextSharingClick);
        Button("RateButton", c, "Rate us").onClick.AddListener(share.RateUs);

        GameObject quit = Button("QuitButton", c, null, StyledButton.ButtonType.Back).gameObject;
        quit.AddComponent<QuitGamePanel>();
        // QuitGamePanel goes on first, then the modal is attached to the same button.
        Modal(quit, c);

        // HomeScreenPanelManager and ConnectionFailedPanel share one object.
        GameObject home = Make.Obj("HomeScreenPanel", c, typeof(HomeScreenPanelManager), typeof(ConnectionFailedPanel));
        home.tag = "HomeScreenPanel";
        HomeScreenPanelManager manager = home.GetComponent<HomeScreenPanelManager>();
        manager.mPlayWithFriendsButton = Button("PlayWithFriendsButton", home.transform, "Play with friends");
        manager.mMultiPlayerButton = Button("MultiPlayerButton", home.transform, "Multiplayer");
        manager.mSinglePlayerButton = Button("SinglePlayerButton", home.transform, "Single player");
        manager.mActivityIndicator = indicator;
        manager.mScreenManager = screens;
        // The modal is attached to home, and its panel's Animator becomes manager.mAnimator.
        manager.mAnimator = Modal(home, c).modalPanelObject.GetComponent<Animator>();

        Make.Obj("Purchaser", c, typeof(Purchaser));
        // HomeShop and HomeSocial build onto the same canvas with the same screen manager and
        // indicator. HomeShop also gets the player info.
        HomeShop.Build(c, screens, indicator, player);
        HomeSocial.Build(c, screens, indicator);
        // The canvas is activated last, once everything has been wired.
        Make.Activate(canvas);
    }
}
