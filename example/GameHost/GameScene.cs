/*
 * Builds the whole Ludo game scene in code. Build first makes the persistent objects and registers
 * the player, pawn, hop-effect and challenge-cell templates. It then creates a canvas holding the
 * board with its tile graph, the chat panel, four seat profiles, and the LudoGame object with its
 * dice, pointer, score display, game over panel and challenges. Tile positions come from red's
 * quarter of the 15 x 15 grid, turned one quarter per colour. Each graph edge carries a colour
 * mask that says which colours follow it. Make.Activate on the canvas comes last, after every
 * reference has been set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameScene: the Ludo board and its graph, four player profiles, the dice, the pointer, the game
/// over, quit and connection-failed panels, chat, the challenges with their timer and panel, and the
/// prefabs the game makes players, pawns, hop effects and challenge cells from.
/// The board lies on a 15 x 15 grid. Tile names: the colour letter, then 1 to 13 for the quarter of
/// the main track that starts at that colour's start tile (1 and 9 are safe), 20 to 24 for its home
/// column (20, the column's entrance, is FastestRun's tile), H for HOME, Y1 to Y4 for its yard slots.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Mask of all four colour bits, 0 to 3. Edge weights are masks of this kind: To(AllColours,
    /// ...) opens an edge to every colour, and To(bit, ...) opens it to one colour only.
    /// </summary>
    const int AllColours = 15;
    /// <summary>
    /// Width of one grid cell in local units. Place multiplies offsets from the centre cell by it,
    /// so the 15 cells span 600 units.
    /// </summary>
    const float CellSize = 40f;
    /// <summary>
    /// Indexed by the quarter q in BuildBoard, and used only to name each colour's yard object.
    /// </summary>
    static readonly string[] sNames = { "Red", "Green", "Yellow", "Blue" };

    /// <summary>
    /// Deactivates go and returns it, so a creation call can be wrapped in place, as Profile does
    /// for the emoji and bot images.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Builds a one-edge array. BuildBoard uses it for single links, and also takes element [0]
    /// from it when a tile needs two edges.
    /// </summary>
    static Edge[] To(int weight, Tile node) => new[] { new Edge { weight = weight, node = node } };

    /// <summary>Red's quarter of the main track (column, row): right along row 6, up column 6, across the top.</summary>
    static Vector2 TrackCell(int j) => j < 5 ? new Vector2(1 + j, 6) : j < 11 ? new Vector2(6, 10 - j) : new Vector2(j - 4, 0);

    /// <summary>A grid cell of red's quarter turned clockwise by quarters about the centre, as a position.</summary>
    static Vector3 Place(Vector2 cell, int quarters)
    {
        // Each pass maps (x, y) to (14 - y, x), a clockwise quarter turn about cell (7, 7). For
        // example, red's start cell (1, 6) becomes (8, 1) after one turn, which is where quarter 1
        // (green) begins.
        for (int i = 0; i < quarters; i++) cell = new Vector2(14 - cell.y, cell.x);
        // Centres the grid on the origin and flips rows so that row 0 is at the top. Cell (1, 6)
        // gives (-240, 40), and the centre cell (7, 7) gives (0, 0).
        return new Vector3((cell.x - 7) * CellSize, (7 - cell.y) * CellSize, 0);
    }

    static Tile Tile(Transform parent, string name, Vector2 cell, int quarters, TileType type)
    {
        // Make.Obj creates the object with its Tile component under parent, and the same name is
        // stored as mTileName.
        Tile tile = Make.Obj(name, parent, typeof(Tile)).GetComponent<Tile>();
        tile.transform.localPosition = Place(cell, quarters);
        tile.mTileName = name;
        tile.mTileType = type;
        // Both edge arrays start as one shared empty array. Any tile not relinked later, such as a
        // colour's HOME tile, keeps it and so has no next tile.
        tile.mEdges = tile.mBackTrackEdges = new Edge[0];
        return tile;
    }

    /// <summary>
    /// The board: 52 main-track tiles, edges for all colours except at each colour's last main-track
    /// tile, which sends that colour into its home column; back-track edges along the path.
    /// </summary>
    static Board BuildBoard(Transform parent, out Graph graph)
    {
        // Board, Graph and TileData share one object, so every tile made below is its child, and
        // the caller receives the Graph through out.
        GameObject go = Make.Obj("Board", parent, typeof(Board), typeof(Graph), typeof(TileData));
        Board board = go.GetComponent<Board>();
        graph = go.GetComponent<Graph>();
        // One colour set is made here and shared by all four yards. Every blink colour is white,
        // with a 0.5 second blink.
        PlayerYardColors colours = ScriptableObject.CreateInstance<PlayerYardColors>();
        colours.mRedColor = Color.red;
        colours.mGreenColor = Color.green;
        colours.mYellowColor = Color.yellow;
        colours.mBlueColor = Color.blue;
        colours.mRedBlinkColor = colours.mGreenBlinkColor = colours.mYellowBlinkColor = colours.mBlueBlinkCOlor = Color.white;
        colours.mBlinkDuration = 0.5f;

        // track[g] is the g-th tile around the loop. Quarter g / 13 is one colour's stretch, and j
        // = g % 13 is the position within it.
        Tile[] track = new Tile[52];
        for (int g = 0; g < 52; g++) {
            int j = g % 13;
            // The name is the quarter's colour letter plus j + 1, and j = 0 and j = 8 (names 1 and
            // 9) are safe tiles. For example, g = 21 is quarter 1 with j = 8: its name is quarter
            // 1's letter plus 9, and its cell (6, 2) turned once becomes (12, 6).
            track[g] = Tile(go.transform, board.GetColorIndex(g / 13) + (j + 1), TrackCell(j), g / 13, j == 0 || j == 8 ? TileType.SAFE : TileType.NORMAL);
        }
        for (int g = 0; g < 52; g++) {
            // Forward edges close the loop, so track[51] leads back to track[0].
            track[g].mEdges = To(AllColours, track[(g + 1) % 52]);
            // Adding 51 before the modulo steps back one without a negative operand, so track[0]'s
            // back-track edge reaches track[51].
            track[g].mBackTrackEdges = To(AllColours, track[(g + 51) % 52]);
        }

        board.mPlayerYards = new PlayerYard[4];
        board.mInnerBoundary = new GameObject[4];
        for (int q = 0; q < 4; q++) {
            string letter = board.GetColorIndex(q);
            // bit is this colour's single-bit mask, with the shift taken from the Graph. The same
            // q serves as the PlayerColor, the rotation, the track quarter and the yard name
            // index.
            int bit = 1 << graph.GetBitShiftValForColor((PlayerColor)q);
            // The branch tile sits two tiles before the colour's start tile. For red (q = 0) it is
            // track[50], whose cell (7, 0) turned three quarters is (0, 7), right beside the home
            // column's first cell (1, 7).
            Tile previous = track[(13 * q + 50) % 52];
            // The branch tile's loop edge stops accepting this colour. Every other colour keeps
            // going round the loop here.
            previous.mEdges[0].weight = AllColours & ~bit;
            for (int i = 0; i < 6; i++) {
                // For i = 0 to 4 these are home-column tiles named 20 to 24, placed along row 7
                // towards the centre. For i = 5 it is HOME at (6, 7).
                Tile tile = Tile(go.transform, letter + (i < 5 ? (20 + i).ToString() : "H"), new Vector2(1 + i, 7), q, i < 5 ? TileType.Home_COLUMN : TileType.HOME);
                // On the branch tile, the reduced loop edge set just above is kept, and a second
                // edge into the column is added for this colour only. Each column tile after that
                // gets a single edge to the next one, so only HOME is left with no edge.
                previous.mEdges = i == 0 ? new[] { previous.mEdges[0], To(bit, tile)[0] } : To(bit, tile);
                // Back-tracking from the column retraces the path for any colour, ending on the
                // branch tile.
                tile.mBackTrackEdges = To(AllColours, previous);
                previous = tile;
            }

            GameObject yardObject = Make.Obj(sNames[q] + "Yard", go.transform, typeof(Image), typeof(PlayerYard));
            PlayerYard yard = yardObject.GetComponent<PlayerYard>();
            yard.color = (PlayerColor)q;
            // Colour q's start tile is the first tile of its own quarter, track[13 * q], so it is
            // safe.
            yard.startTile = track[13 * q];
            yard.mPlayerYardColors = colours;
            yard.mPlayerYardImg = yardObject.GetComponent<Image>();
            yard.mYardTiles = new Tile[4];
            for (int k = 0; k < 4; k++) {
                // Before turning, the yard slots fill a 2 x 2 block at cells (2, 2), (3, 2), (2,
                // 3) and (3, 3): k % 2 gives the column and k / 2 the row. They are placed
                // relative to the yard object.
                yard.mYardTiles[k] = Tile(yardObject.transform, letter + "Y" + (k + 1), new Vector2(2 + k % 2, 2 + k / 2), q, TileType.YARD_SLOT);
                // Each slot's only edge is this colour's way onto its start tile.
                yard.mYardTiles[k].mEdges = To(bit, yard.startTile);
            }
            yard.WalkedOut = Make.Image("WalkedOut", yardObject.transform);
            yard.Win = Make.Image("Win", yardObject.transform);
            yard.WinPositionText = HomeScene.Text("WinPosition", yard.Win.transform, "", StyledText.FontSize.headerFontSize);
            // The win badge, including its position text, starts hidden.
            Hidden(yard.Win.gameObject);
            board.mPlayerYards[q] = yard;
            board.mInnerBoundary[q] = Make.Obj("InnerBoundary" + q, go.transform);
        }
        board.mPlayerOrder = new[] { 1, 2, 3, 4 };
        board.mComputerImage = new[] { Make.Art("Computer1"), Make.Art("Computer2"), Make.Art("Computer3") };
        return board;
    }

    /// <summary>A seat: name, picture, badge, timer, chips, its dice (shown on its turn), chat bubbles, bot mark.</summary>
    static PlayerProfile Profile(int i, Transform parent, ChatPanel chat)
    {
        // The Animator sits on the profile's own object and is stored in mAnimator at the end.
        GameObject go = Make.Obj("Profile" + i, parent, typeof(PlayerProfile), typeof(Animator));
        Transform p = go.transform;
        PlayerProfile profile = go.GetComponent<PlayerProfile>();
        profile.mPlayerName = HomeScene.NameLabel("Name", p);
        profile.mPlayerImage = Make.Image("Picture", p);
        profile.mPlayerImage.sprite = Make.Art("PlayerPicture");
        profile.mPlayerBadge = Make.Image("Badge", p);
        profile.mTimerImg = Make.Image("Timer", p);
        profile.mChipvalue = HomeScene.Text("Chips", p, "");
        GameObject dice = Make.Obj("Dice", p);
        profile.mDice = Make.Obj("DiceMesh", dice.transform, typeof(DiceRollScript));
        profile.mDice.GetComponent<DiceRollScript>().blurrer = Make.Obj("DiceBlur", dice.transform);
        // The holder starts hidden. DiceMesh and its blur object are both children of it, so
        // showing the holder shows both.
        Hidden(dice);
        profile.mChatMessage = Make.Obj("ChatMessage", p);
        // The bubble's text object also carries an RTTextScript. The whole bubble is hidden just
        // below.
        HomeScene.Text("ChatText", profile.mChatMessage.transform, "").gameObject.AddComponent<RTTextScript>();
        Hidden(profile.mChatMessage);
        profile.mEmojiMessage = Hidden(Make.Image("Emoji", p).gameObject);
        profile.mBotImage = Hidden(Make.Image("Bot", p).gameObject);
        // All four profiles receive the same ChatPanel.
        profile.mChatPanel = chat;
        profile.mAnimator = go.GetComponent<Animator>();
        return profile;
    }

    static GameOver GameOverPanel(Transform parent, ScreenManager screens, QuitGamePanel quit)
    {
        GameObject go = Make.Obj("GameOverPanel", parent, typeof(Image), typeof(GameOver));
        ((RectTransform)go.transform).anchoredPosition = new Vector2(0, 800);
        Transform p = go.transform;
        GameOver over = go.GetComponent<GameOver>();
        over.mScreenManager = screens;
        over.mHeaderText = HomeScene.Text("Header", p, "", StyledText.FontSize.titleFontSize);
        over.mHeaderImage = Make.Image("HeaderImage", p);
        over.mWinSprite = Make.Art("Win");
        over.mLoseSprite = Make.Art("Lose");
        over.mChipsWon = HomeScene.Text("ChipsWon", p, "0", StyledText.FontSize.headerFontSize);
        over.mLevelUp = Make.Obj("LevelUp", p);
        over.mLevelUpChips = HomeScene.Text("LevelUpChips", over.mLevelUp.transform, "");
        over.mLevelUpSp = HomeScene.Text("LevelUpSp", over.mLevelUp.transform, "");
        over.mCollectButton = HomeScene.Button("CollectButton", over.mLevelUp.transform, "Collect");
        over.mCollectButton.onClick.AddListener(over.CollectBonus);
        over.mPlayButton = HomeScene.Button("PlayAgainButton", p, "Play again", StyledButton.ButtonType.PositiveButton);
        // Play again and Home both go through the quit panel's scene changes, so this needs the
        // QuitGamePanel that Build creates first.
        over.mPlayButton.onClick.AddListener(quit.ChangeSceenToGameSelection);
        HomeScene.Button("HomeButton", p, "Home").onClick.AddListener(quit.ChangeSceen);
        over.mPlayerImages = new List<Image>();
        over.mPlayerObjects = new List<GameObject>();
        // Four finishing places, Place1 to Place4, each with a picture. mPlayerImages[i] and
        // mPlayerObjects[i] always refer to the same place.
        for (int i = 0; i < 4; i++) {
            GameObject place = Make.Obj("Place" + (i + 1), p);
            over.mPlayerImages.Add(Make.Image("Picture", place.transform));
            over.mPlayerObjects.Add(place);
        }
        // The panel is built hidden, 800 units above its anchor.
        Hidden(go);
        return over;
    }

    static ChallengeManager Challenges(Transform parent, LudoGame game)
    {
        GameObject go = Make.Obj("ChallengeManager", parent, typeof(ChallengeManager), typeof(ChallengeTimer), typeof(AudioSource));
        go.tag = Constants.TAG_CHALLENGEMANAGER;
        ChallengeManager manager = go.GetComponent<ChallengeManager>();
        manager.mLudoGame = game;
        manager.mSpriteAtlas = HomeScene.Atlas;
        manager.sequence = new List<int>();
        ChallengeTimer timer = go.GetComponent<ChallengeTimer>();
        // The timer plays its won, lost and ticking clips through the AudioSource on the manager's
        // object.
        timer.mAudioSource = go.GetComponent<AudioSource>();
        timer.mSuccessClip = Make.Clip("ChallengeWon");
        timer.mFailureCilp = Make.Clip("ChallengeLost");
        timer.mTimerClip = Make.Clip("ChallengeTimer");
        timer.mChallengeBackground = Make.Image("ChallengeBackground", go.transform);
        timer.mChallenegeObject = Make.Obj("ChallengeTimer", go.transform);
        timer.mTimer = Make.Image("TimerFill", timer.mChallenegeObject.transform);
        timer.mChallengeImage = Make.Image("ChallengeImage", timer.mChallenegeObject.transform);
        // The won and lost banners are children of the manager object, each with a fixed caption.
        timer.mSuccess = Make.Obj("ChallengeWon", go.transform);
        HomeScene.Text("ChallengeWonText", timer.mSuccess.transform, "Challenge won!");
        timer.mFailure = Make.Obj("ChallengeLost", go.transform);
        HomeScene.Text("ChallengeLostText", timer.mFailure.transform, "Challenge failed");

        // The challenge list panel sits directly under the canvas, not under the manager, and the
        // manager holds it through mChallengePanel.
        GameObject panelObject = Make.Obj("ChallengePanel", parent, typeof(Image), typeof(ChallengePanel), typeof(LoopVerticalScrollRect));
        panelObject.tag = Constants.TAG_CHALLENGEPANEL;
        ((RectTransform)panelObject.transform).anchoredPosition = new Vector2(0, -50);
        ChallengePanel panel = panelObject.GetComponent<ChallengePanel>();
        panel.mScroller = panelObject.GetComponent<LoopVerticalScrollRect>();
        // Rows go into a Content object laid out vertically. The scroller takes its cells from the
        // name ChallengeCell, which is the same name RegisterPrefabs registers.
        panel.mScroller.content = (RectTransform)Make.Obj("Content", panelObject.transform, typeof(VerticalLayoutGroup)).transform;
        panel.mScroller.prefabSource.prefabName = "ChallengeCell";
        panel.Down = HomeScene.Button("ChallengesDown", panelObject.transform, "v");
        // A null label gives the close button no text, only its Decline styling.
        panel.mCloseButton = HomeScene.Button("ChallengesClose", panelObject.transform, null, StyledButton.ButtonType.Decline);
        manager.mChallengePanel = panel;
        Hidden(panelObject);
        return manager;
    }

    /// <summary>The prefabs, kept asleep under an inactive holder; their copies wake where they are put.</summary>
    static void RegisterPrefabs()
    {
        Transform holder = Make.Root("Prefabs").transform;
        // Human and Computer are built the same way: each is registered under Prefabs/ plus its
        // type name and gets the pawn-choose clip.
        foreach (System.Type type in new[] { typeof(Human), typeof(Computer) }) {
            Player player = (Player)Make.Obj(type.Name, holder, type).GetComponent(type);
            player.mPawnChooseClip = Make.Clip("PawnChoose");
            Resources.Register("Prefabs/" + type.Name, player.gameObject);
        }
        // The pawn template carries its Image, Button, Pawn and PawnHop on one object. PawnHop's
        // pawn field points at that object's own transform.
        GameObject pawnObject = Make.Obj("Pawn", holder, typeof(Image), typeof(Button), typeof(Pawn), typeof(PawnHop));
        Pawn pawn = pawnObject.GetComponent<Pawn>();
        pawn.mPawnImage = Make.Obj("PawnImage", pawnObject.transform, typeof(SpriteRenderer));
        pawn.mHighlight = Make.Image("Highlight", pawnObject.transform).gameObject;
        pawn.mChallengeHighlight = Make.Image("ChallengeHighlight", pawnObject.transform).gameObject;
        pawn.mSpriteAtlas = HomeScene.Atlas;
        PawnHop hop = pawnObject.GetComponent<PawnHop>();
        hop.pawn = pawnObject.transform;
        hop.mPawnHopClip = Make.Clip("PawnHop");
        Resources.Register("Prefabs/Pawn", pawnObject);
        // The hop effect is a bare image, registered without any script.
        Resources.Register("Prefabs/HopEffect", Make.Image("HopEffect", holder).gameObject);

        ChallengeCell cell = Make.Obj("ChallengeCell", holder, typeof(Image), typeof(ChallengeCell)).GetComponent<ChallengeCell>();
        cell.mChallengeName = HomeScene.Text("ChallengeName", cell.transform, "");
        cell.mChallengeName.gameObject.AddComponent<RTTextScript>();
        cell.mChallengeImage = Make.Image("ChallengeImage", cell.transform);
        cell.mtakeButton = HomeScene.Button("TakeButton", cell.transform, "Take");
        // This one is registered without the Prefabs/ prefix, matching the prefabName given to the
        // challenge scroller.
        Resources.Register("ChallengeCell", cell.gameObject);
    }

    public static void Build()
    {
        // Persistent objects come first. BuildPersistent returns at once if they already exist.
        HomeScene.BuildPersistent();
        // A zero seed leaves Unity's random state untouched. Any other value makes the random
        // sequence repeat from run to run.
        if (Settings.Seed != 0) Random.InitState(Settings.Seed);
        // The templates are registered before any canvas object is made or activated.
        RegisterPrefabs();
        GameObject canvas = Make.Root("Canvas", typeof(Canvas));
        Transform c = canvas.transform;
        // The board's Start seats the players, so it is made before LudoGame, whose Start reads them.
        Board board = BuildBoard(c, out Graph graph);
        ScreenManager screens = HomeScene.Screens(c);

        GameObject chatButton = HomeScene.Button("ChatButton", c, "Chat").gameObject;
        ChatPanel chat = Make.Obj("ChatPanel", c, typeof(ChatPanel)).GetComponent<ChatPanel>();
        chat.mChatButton = chatButton;
        // The chat window slides in and out but stays active: a profile copies the text of its message buttons.
        RectTransform chatWindow = (RectTransform)Make.Obj("ChatWindow", chat.transform).transform;
        chatWindow.anchoredPosition = new Vector2(0, -800);
        // Each tap flips the window between y = -800 and y = 0. Since it starts at -800, the first
        // tap shows it and the next one hides it again.
        chatButton.GetComponent<Button>().onClick.AddListener(() => chatWindow.anchoredPosition = new Vector2(0, chatWindow.anchoredPosition.y == 0 ? -800 : 0));
        // The messages' labels carry the language files' keys; the emoji buttons send their index.
        string[] messages = { "Hello!", "Good luck!", "Well played!", "Hurry up!", "Nice move!", "Thanks!" };
        string[] keys = { "hello", "good_luck", "well_played", "hurry_up", "nice_move", "thanks" };
        // There is one slot per message, but only the first two passes also make an emoji button
        // and its clip.
        chat.mChatMessages = new GameObject[messages.Length];
        chat.mAnimoji = new Image[2];
        chat.mEmojiAudioClip = new AudioClip[2];
        for (int i = 0; i < messages.Length; i++) {
            // id copies i for the listeners. The for-loop variable is shared by every closure and
            // would read 6 by the time of a click.
            int id = i;
            Button message = HomeScene.Button("ChatMessage" + i, chatWindow, messages[i]);
            // RTTextScript is given the key, while the English text is only the label's initial
            // content.
            message.GetComponentInChildren<Text>(true).gameObject.AddComponent<RTTextScript>().key = keys[i];
            message.onClick.AddListener(() => chat.SendChatMessage(id));
            chat.mChatMessages[i] = message.gameObject;
            // After the second message there are no emoji slots left, so the rest of the pass is
            // skipped.
            if (i >= chat.mAnimoji.Length) continue;
            chat.mAnimoji[i] = Make.Button("Emoji" + i, chatWindow).GetComponent<Image>();
            chat.mAnimoji[i].GetComponent<Button>().onClick.AddListener(() => chat.SendEmojiMessage(id));
            chat.mEmojiAudioClip[i] = Make.Clip("Emoji" + i);
        }

        board.mPlayerProfile = new PlayerProfile[4];
        for (int i = 0; i < 4; i++) board.mPlayerProfile[i] = Profile(i, c, chat);

        LudoGame game = Make.Obj("LudoGame", c, typeof(LudoGame), typeof(MoveLog)).GetComponent<LudoGame>();
        game.mBoard = board;
        game.mGraph = graph;
        game.mScreenManager = screens;
        game.mSpriteAtlas = HomeScene.Atlas;
        game.mChatButton = chatButton;
        game.mPawnSafeClip = Make.Clip("PawnSafe");
        game.mPawnHomeClip = Make.Clip("PawnHome");
        game.mGameWinClip = Make.Clip("GameWin");
        game.mPawnReturnClip = Make.Clip("PawnReturn");
        game.mHomeParticleSystem = Make.Obj("HomeParticles", c, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        game.mWinParticleSystem = Make.Obj("WinParticles", c, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        game.QuitGamePanelObject = GameSelectionScene.Quit(c);
        // The back button and the quit panel are one object, so mBackButton is that object's
        // Button.
        game.mBackButton = game.QuitGamePanelObject.GetComponent<Button>();
        // One panel fills both fields, and its modal's Animator is handed out into game.mAnimator.
        game.mConnectionFailedPanel = game.ConnectionFailedPanelObject = GameSelectionScene.FailedPanel(c, out game.mAnimator);

        // Tapping the dice rolls the current player's dice (the game enables it on the local player's turn).
        DiceManager dice = Make.Obj("DiceManager", c, typeof(DiceManager)).GetComponent<DiceManager>();
        Button diceButton = Make.Button("DiceButton", c);
        diceButton.interactable = false;
        // CurrentPlayer is read at tap time, so the roll uses whichever player holds the turn
        // then.
        diceButton.onClick.AddListener(() => dice.RollDice(game.GameManager.CurrentPlayer.mDiceMesh));
        dice.mPlayerDice = diceButton.gameObject;
        game.mDice = dice;
        game.mPointer = Make.Obj("Pointer", c, typeof(Image), typeof(Pointer)).GetComponent<Pointer>();

        game.mIncrementDisplay = Make.Obj("IncrementDisplay", c, typeof(IncrementDisplay)).GetComponent<IncrementDisplay>();
        game.mIncrementDisplay.mXpValue = HomeScene.Text("XpValue", game.mIncrementDisplay.transform, "");
        game.mIncrementDisplay.mSpValue = HomeScene.Text("SpValue", game.mIncrementDisplay.transform, "");
        game.mIncrementDisplay.mDisplay = (RectTransform)game.mIncrementDisplay.transform;
        game.mIncrementDisplay.mTime = 1f;

        // This needs game.QuitGamePanelObject, so it must stay after the quit panel is made.
        game.mGameOver = GameOverPanel(c, screens, game.QuitGamePanelObject);
        game.mChallengeManager = Challenges(c, game);
        // The canvas is activated only once every field above has been set.
        Make.Activate(canvas);
    }
}
