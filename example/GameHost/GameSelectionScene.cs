/*
 * Builds the game selection scene in code. After the persistent objects, a canvas holds one object
 * carrying both SelectionWindowManager and BoardManager. The colour and player-count toggles are
 * wired to BoardManager, and the room-cost, create-or-join and room-code controls to
 * SelectionWindowManager. All three windows are created here, and the manager keeps a reference to
 * each. Toggle, FailedPanel and Quit are public helpers that GameScene also calls for its back
 * button and its connection-failed panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameSelectionScene: SelectionWindowManager shows the windows of the game type chosen at home: the
/// select-players window (colour, 2 or 4 players, win amount) for every type, the game room window
/// (room cost arrows) for multiplayer, the create-or-join window for play with friends. Play starts
/// the game (single player) or asks the room server.
/// </summary>
public static class GameSelectionScene
{
    /// <summary>A toggle in a group, with a label.</summary>
    public static Toggle Toggle(string name, Transform parent, string label, ToggleGroup group, bool on)
    {
        // The background Image and the Toggle share one object. The label becomes its first child,
        // which Build relies on for mCreateText and mJoinText.
        Toggle t = Make.Obj(name, parent, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        HomeScene.Text(name + "Label", t.transform, label);
        t.group = group;
        t.isOn = on;
        return t;
    }

    /// <summary>The connection-failed panel: a modal whose panel also carries a Button (callers make it not interactable).</summary>
    public static ConnectionFailedPanel FailedPanel(Transform parent, out Animator animator)
    {
        GameObject go = Make.Obj("ConnectionFailed", parent, typeof(ConnectionFailedPanel));
        // Modal attaches a ModalPanel to go but builds the visible panel as a separate object
        // under parent. The animator handed out belongs to that panel.
        animator = HomeScene.Modal(go, parent).modalPanelObject.GetComponent<Animator>();
        // The Button goes on the modal panel object, not on go.
        animator.gameObject.AddComponent<Button>();
        return go.GetComponent<ConnectionFailedPanel>();
    }

    /// <summary>The back button with the quit panel.</summary>
    public static QuitGamePanel Quit(Transform parent)
    {
        // A back button with no label. Its ModalPanel is added before QuitGamePanel is put on the
        // same object.
        GameObject quit = HomeScene.Button("BackButton", parent, null, StyledButton.ButtonType.Back).gameObject;
        HomeScene.Modal(quit, parent);
        return quit.AddComponent<QuitGamePanel>();
    }

    public static void Build()
    {
        HomeScene.BuildPersistent();
        GameObject canvas = Make.Root("Canvas", typeof(Canvas));
        Transform c = canvas.transform;
        // Both managers share this object, so the toggles below wire straight to BoardManager.
        GameObject go = Make.Obj("SelectionWindow", c, typeof(SelectionWindowManager), typeof(BoardManager));
        SelectionWindowManager manager = go.GetComponent<SelectionWindowManager>();
        BoardManager board = go.GetComponent<BoardManager>();
        manager.mScreenManager = HomeScene.Screens(c);
        manager.mActivityIndicator = HomeScene.Indicator(c);
        manager.mQuitGamePanel = Quit(c);
        manager.mConnectionFailedPanel = FailedPanel(c, out manager.mAnimator);
        // The five room costs the arrows step through.
        manager.mRoomCost = new List<long> { 500, 1000, 2500, 5000, 10000 };
        manager.mHighlightedColor = Color.yellow;
        manager.mNormalColor = Color.white;

        // Single player (and multiplayer): colour, player count and the win amount.
        manager.mSelectPlayersWindow = Make.Obj("SelectPlayersWindow", go.transform);
        Transform players = manager.mSelectPlayersWindow.transform;
        ToggleGroup colours = Make.Obj("Colours", players, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        string[] names = { "Red", "Green", "Yellow", "Blue" };
        board.mToggle = new BoardManager.mColorToggle[4];
        for (int i = 0; i < 4; i++) {
            // Red's toggle is the only one on at first.
            Toggle t = Toggle(names[i] + "Toggle", colours.transform, names[i], colours, i == 0);
            // The new value is ignored, so every change, including a toggle turning off, calls
            // OnColorChange and plays the click.
            t.onValueChanged.AddListener(on => { board.OnColorChange(); board.PlayButtonClipAudio(); });
            board.mToggle[i] = new BoardManager.mColorToggle { mColor = (PlayerColor)i, mToggleSwitch = t };
        }
        ToggleGroup counts = Make.Obj("PlayerCount", players, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        board.mNoOfPlayers = new BoardManager.mPlayerCountToggle[2];
        for (int i = 0; i < 2; i++) {
            // n is 2 for i = 0 and 4 for i = 1. Four players is on by default.
            int n = 2 + 2 * i;
            Toggle t = Toggle(i == 0 ? "TwoPlayersToggle" : "FourPlayersToggle", counts.transform, n + " players", counts, n == 4);
            t.onValueChanged.AddListener(on => board.SelectPlayers());
            board.mNoOfPlayers[i] = new BoardManager.mPlayerCountToggle { mNumber = n, mToggleSwitch = t };
        }
        manager.mRoomWinText = HomeScene.Text("WinAmount", players, "", StyledText.FontSize.headerFontSize);

        // Multiplayer: the room cost and its arrows.
        manager.mGameRoomWindow = Make.Obj("GameRoomWindow", go.transform);
        Transform room = manager.mGameRoomWindow.transform;
        manager.mRoomEntryText = HomeScene.Text("RoomEntry", room, "");
        HomeScene.Button("RoomCostUp", room, "+").onClick.AddListener(manager.IncreaseRoomCost);
        // Both arrows call the manager directly. The create panel below reuses the same two
        // handlers.
        HomeScene.Button("RoomCostDown", room, "-").onClick.AddListener(manager.DecreaseRoomCost);

        // Play with friends: create a room (its cost) or join one by code.
        manager.mPlayWithFriendsWindow = Make.Obj("PlayWithFriendsWindow", go.transform);
        Transform friends = manager.mPlayWithFriendsWindow.transform;
        ToggleGroup createOrJoin = Make.Obj("CreateOrJoin", friends, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        // Create starts on and Join starts off.
        manager.mCreateToggle = Toggle("CreateToggle", createOrJoin.transform, "Create", createOrJoin, true);
        manager.mJoinToggle = Toggle("JoinToggle", createOrJoin.transform, "Join", createOrJoin, false);
        // GetChild(0) is the label Toggle made, so these are the two caption objects.
        manager.mCreateText = manager.mCreateToggle.transform.GetChild(0).gameObject;
        manager.mJoinText = manager.mJoinToggle.transform.GetChild(0).gameObject;
        // Only Join has a listener. In a group of two, picking Create turns Join off, so this one
        // listener hears both changes.
        manager.mJoinToggle.onValueChanged.AddListener(on => manager.PlayWithFriendsToggle());
        manager.mCreateRoomPanel = Make.Obj("CreateRoomPanel", friends);
        manager.mCreateRoomEntryText = HomeScene.Text("CreateRoomEntry", manager.mCreateRoomPanel.transform, "");
        HomeScene.Button("CreateRoomCostUp", manager.mCreateRoomPanel.transform, "+").onClick.AddListener(manager.IncreaseRoomCost);
        HomeScene.Button("CreateRoomCostDown", manager.mCreateRoomPanel.transform, "-").onClick.AddListener(manager.DecreaseRoomCost);
        manager.mJoinRoomPanel = Make.Obj("JoinRoomPanel", friends);
        manager.mJoinRoomCode = Make.Obj("RoomCode", manager.mJoinRoomPanel.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        // Every edit to the code calls PlaceHolderHandler, and the typed text is not passed on.
        manager.mJoinRoomCode.onValueChanged.AddListener(text => manager.PlaceHolderHandler());
        manager.mPlaceHolderRTText = Make.Obj("RoomCodePlaceholder", manager.mJoinRoomCode.transform, typeof(Image), typeof(RTTextScript)).GetComponent<RTTextScript>();
        manager.mPlaceHolderRTText.key = "Enter room code";

        // The Play button sits on the canvas itself, outside all three windows.
        manager.mPlayButton = HomeScene.Button("PlayButton", c, "Play", StyledButton.ButtonType.PositiveButton);
        Make.Activate(canvas);
    }
}
