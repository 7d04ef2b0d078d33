using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PlayerMatchingScene: PlayerMatchingSceneManager's two- and four-seat windows (the player's own seat,
/// the opponents' reels of faces that roll until a player takes the seat, each with its add button and
/// coin effect), Play and Back (friends rooms), the room code with its share button, the quit and
/// connection-failed panels, and the gold chest shown when the room begins.
/// </summary>
public static class PlayerMatchingScene
{
    /// <summary>A coin effect: seven echoes of a coin, then it goes.</summary>
    static EchoEffect Coins(string name, Transform parent)
    {
        EchoEffect effect = Make.Obj(name, parent, typeof(EchoEffect)).GetComponent<EchoEffect>();
        effect.mEcho = Make.Image("Coin", effect.transform).gameObject;
        effect.mEcho.SetActive(false);
        return effect;
    }

    /// <summary>A reel cell: a face (ScrollIndexCallback1 sets it on the cell's Image); kept across scenes as an asset is.</summary>
    static void RegisterCell()
    {
        GameObject go = Make.Cell("PlayerCell", 100, typeof(Image), typeof(ScrollIndexCallback1));
        if (go != null) go.GetComponent<ScrollIndexCallback1>().randomImages = new[] { Make.Art("Face1"), Make.Art("Face2"), Make.Art("Face3") };
    }

    /// <summary>An opponent's seat: an endless reel of faces, the name, the add button and the coin effect.</summary>
    static LoopPlayerProfiles Seat(string name, Transform parent)
    {
        GameObject go = Make.Obj(name, parent, typeof(LoopPlayerProfiles), typeof(SG.InitOnStart));
        LoopPlayerProfiles reel = go.GetComponent<LoopPlayerProfiles>();
        reel.content = (RectTransform)Make.Obj("Content", go.transform, typeof(VerticalLayoutGroup)).transform;
        reel.prefabSource.prefabName = "PlayerCell";
        reel.totalCount = -1;
        reel.mPlayerName = HomeScene.NameLabel("Name", go.transform);
        reel.AddButton = HomeScene.Button("AddButton", go.transform, "+");
        reel.mCoinEffect = Coins("Coins", go.transform);
        return reel;
    }

    /// <summary>A window: the player's own seat (name, picture, coins) and the opponents' seats.</summary>
    static GameObject Window(string name, Transform parent, int opponents, out GameObject me, out Image picture, out EchoEffect coins, System.Collections.Generic.List<LoopPlayerProfiles> seats)
    {
        GameObject window = Make.Obj(name, parent);
        GameObject mine = Make.Obj("Me", window.transform);
        me = HomeScene.NameLabel("MyName", mine.transform);
        picture = Make.Image("MyPicture", mine.transform);
        coins = Coins("MyCoins", mine.transform);
        for (int i = 0; i < opponents; i++) seats.Add(Seat("Seat" + (i + 1), window.transform));
        return window;
    }

    public static void Build()
    {
        HomeScene.BuildPersistent();
        RegisterCell();
        GameObject canvas = Make.Root("Canvas", typeof(Canvas));
        Transform c = canvas.transform;
        GameObject go = Make.Obj("PlayerMatching", c, typeof(PlayerMatchingSceneManager));
        PlayerMatchingSceneManager manager = go.GetComponent<PlayerMatchingSceneManager>();
        ScreenManager screens = manager.mScreenManager = HomeScene.Screens(c);
        ActivityIndicator indicator = manager.mActivityIndicator = HomeScene.Indicator(c);
        manager.mQuitGamePanel = GameSelectionScene.Quit(c);
        manager.mBackButton = manager.mQuitGamePanel.GetComponent<Button>();
        manager.mConnectionFailedPanel = GameSelectionScene.FailedPanel(c, out manager.mAnimator);
        manager.mPlayButton = HomeScene.Button("PlayButton", c, "Play", StyledButton.ButtonType.PositiveButton);
        manager.mGoldChest = Make.Image("GoldChest", go.transform).gameObject;
        manager.mButtonClick = Make.Clip("ButtonClick");
        manager.mEffectsClip = Make.Clip("Chest");

        manager.mOpponentPanel2Players = new System.Collections.Generic.List<LoopPlayerProfiles>();
        manager.mOpponentPanel = new System.Collections.Generic.List<LoopPlayerProfiles>();
        manager.mTwoPlayersWindow = Window("TwoPlayersWindow", go.transform, 1, out manager.mPlayerName_2, out manager.mPlayerImage_2, out manager.mPlayerCoinEffect_2, manager.mOpponentPanel2Players);
        manager.mFourPlayersWindow = Window("FourPlayersWindow", go.transform, 3, out manager.mPlayerName_4, out manager.mPlayerImage_4, out manager.mPlayerCoinEffect_4, manager.mOpponentPanel);

        // Friends rooms: the code and the share button that sends it.
        manager.mRoomInviteObject = Make.Obj("RoomInvite", c);
        manager.mRoomCode = HomeScene.Text("RoomCode", manager.mRoomInviteObject.transform, "", StyledText.FontSize.headerFontSize);
        ShareAndRate share = HomeScene.Button("ShareCodeButton", manager.mRoomInviteObject.transform, "Share").gameObject.AddComponent<ShareAndRate>();
        share.mShareType = ShareType.ShareRoomCode;
        share.roomCode = manager.mRoomCode;
        share.GetComponent<Button>().onClick.AddListener(share.OnAndroidTextSharingClick);

        // Buddies to invite to this room.
        HomeSocial.BuddiesPanel(c, screens, indicator);
        Make.Activate(canvas);
    }
}
