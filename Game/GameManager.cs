/*
 * Runs one Ludo match's turn loop on a finite state machine whose singleton states raise events
 * that this class handles. A roll flows RollDice, DiceRolled, ChoosePawn and PawnChosen, then
 * MovePawnState, then EvaluateMove. EvaluateMove either sends a captured pawn home through
 * BackToHomeState, ends the game, or starts DecideNextTurn, which subclasses override along with
 * the other virtual hooks. InitFSM must run before Update does anything, and DestroyFSM must
 * remove the same handlers it added. Along the way the class spreads out pawns that share a tile
 * and awards XP, chips and VIP points to the local player.
 */
using System.Collections;
using UnityEngine;

public abstract class GameManager
{
    /// <summary>
    /// Null until InitFSM runs, which is why Update checks it before ticking.
    /// </summary>
    public FiniteStateMachine<GameManager> mGameFSM;

    private LudoGame mLudoGame;
    private Player mCurrentPlayer;
    // Last Dice Number
    private int mCurrentNumber;

    // Number of spins for current player in the game
    public int mCurrenPlayerSpinCount;

    /// <summary>
    /// Only stores the game; no state machine exists and no events are wired until InitFSM is
    /// called.
    /// </summary>
    public GameManager(LudoGame game) {
        LudoGame = game;
    }

    public LudoGame LudoGame {
        get { return mLudoGame; } set { mLudoGame = value; }
    }

    public Player CurrentPlayer {
        get { return mCurrentPlayer; } set { mCurrentPlayer = value; }
    }

    public int CurrentNumber {
        get { return mCurrentNumber; } set { mCurrentNumber = value; }
    }

    public void Update() {
        if (mGameFSM != null) mGameFSM.Update();
    }

    /// <summary>
    /// Starts the machine in ReadyState and subscribes the handlers to the dice, the state
    /// singletons and the VIP tier manager. Calling it twice without DestroyFSM would add every
    /// handler twice, so each event would then run its handler twice.
    /// </summary>
    public virtual void InitFSM() {
        mGameFSM = new FiniteStateMachine<GameManager>();
        mGameFSM.Awake();

        mGameFSM.Configure(this, ReadyState.Instance);

        // The states are shared singletons, so these subscriptions outlive this manager until
        // DestroyFSM removes them.
        LudoGame.mDice.StartRollDice += RollDice;
        LudoGame.mDice.DiceRolled += DiceRolled;

        ChoosePawnState.Instance.ChoosePawn += ChoosePawn;
        ChoosePawnState.Instance.PawnChosen += PawnChosen;

        MovePawnState.Instance.PawnMoved += EvaluateMove;

        // BackToHomeState reports its finished move through the same EvaluateMove, so a capture
        // re-enters the move evaluation once the victim is sent home.
        BackToHomeState.Instance.MoveCompleted += EvaluateMove;

        GameOverState.Instance.GameOver += ShowGameOver;

        LudoGame.VipTierManager.TierUpgrade += UpdateBadge;
    }

    /// <summary>
    /// Must remove exactly the handlers InitFSM added, in any order, or stale handlers keep firing
    /// on the singleton states.
    /// </summary>
    public virtual void DestroyFSM() {
        RTLog.Log("destory fsmmmmmmmmmmmmmmmmmmmmmmm");

        LudoGame.mDice.StartRollDice -= RollDice;
        LudoGame.mDice.DiceRolled -= DiceRolled;

        ChoosePawnState.Instance.ChoosePawn -= ChoosePawn;
        ChoosePawnState.Instance.PawnChosen -= PawnChosen;

        MovePawnState.Instance.PawnMoved -= EvaluateMove;

        BackToHomeState.Instance.MoveCompleted -= EvaluateMove;

        GameOverState.Instance.GameOver -= ShowGameOver;

        LudoGame.VipTierManager.TierUpgrade -= UpdateBadge;
    }

    public FSMState<GameManager> GetCurrentState() {
        return mGameFSM.CurrentState;
    }

    /// <summary>
    /// Requires CurrentPlayer to be set, since it is dereferenced without a check.
    /// </summary>
    public void BlinkCurrentPlayer() {
        CurrentPlayer.Blink();
    }

    public void StopCurrentPlayerBlink() {
        if (CurrentPlayer != null) {
            CurrentPlayer.StopBlink();
        }
    }

    /// <summary>
    /// The dice button and pointer only appear for the local player, but every player, remote or
    /// bot included, is asked to roll with the delay from GetWaitTime.
    /// </summary>
    public void StartPointerAnim() {
        if (CurrentPlayer != null && CurrentPlayer.IsMe) {
            LudoGame.mDice.EnableButton();
            LudoGame.Pointer.StartPointerAnim();
        }

        CurrentPlayer.RollDice(CurrentPlayer.mDiceMesh, GetWaitTime());
    }

    public void StopPointerAnim() {
        if (CurrentPlayer != null && CurrentPlayer.IsMe) {
            LudoGame.Pointer.StopPointerAnim();
        }
    }

    public void OnReady() {
        mGameFSM.ChangeState(WaitForRollState.Instance);
    }

    /// <summary>
    /// When the local player rolled by hand, the auto-play timer is stopped before the state change
    /// so it cannot roll a second time.
    /// </summary>
    public void RollDice(bool human) {
        if (human && CurrentPlayer.IsMe) {
            CurrentPlayer.StopHumanAutoPlayTimer();
        }

        mGameFSM.ChangeState(RollDiceState.Instance);
    }

    /// <summary>
    /// Stores the roll, grants the local player XP on a six, counts the spin and moves to pawn
    /// choice.
    /// </summary>
    public virtual void DiceRolled(int num) {
        RTLog.Log("dice rolled num :::::::::::::::::: " + num);

        CurrentNumber = num;

        if (CurrentPlayer.IsMe && num == 6) {
            mLudoGame.IncreaseXP(mLudoGame.LevelManager.GetXpPerSixConst());
            mLudoGame.mIncrementDisplay.mXpValue.text =
                mLudoGame.LevelManager.GetXp().ToString();
        }
        // Reset to zero on a capture, on reaching home and in ChangeToken.
        mCurrenPlayerSpinCount++;
        mGameFSM.ChangeState(ChoosePawnState.Instance);
    }

    public virtual void ChoosePawn() {
        if (CurrentPlayer.IsMe) {
            SoundManager.instance.PlayClip(CurrentPlayer.mPawnChooseClip);
            CurrentPlayer.AnimatePawnHighlight(CurrentNumber);
        }
    }

    /// <summary>
    /// Returns the tile the pawn will reach, or null when no pawn was given or the graph finds no
    /// tile. For the local player, every other own pawn's tile is restacked first. The state
    /// switches to MovePawnState before the destination is known.
    /// </summary>
    public virtual Tile PawnChosen(Pawn p, bool botMode) {
        Tile destinationTile = null;

        if (p != null) {
            if (CurrentPlayer.IsMe) {
                foreach (Pawn pawn in CurrentPlayer.Pawns) {
                    if (pawn == p) continue;

                    AdjustPawnScaleAfterMove(pawn.Tile);
                }
            }
            mGameFSM.ChangeState(MovePawnState.Instance);

            // A pawn still in the yard always advances one step to its start tile, whatever number
            // was rolled.
            if (p.Tile.mTileType == TileType.YARD_SLOT) {
                destinationTile = LudoGame.mGraph.GetTileAfterSteps(
                    p.Tile, CurrentPlayer.PlayerYard.color, 1);
            }
            else {
                destinationTile = LudoGame.mGraph.GetTileAfterSteps(
                    p.Tile, CurrentPlayer.PlayerYard.color, CurrentNumber);
            }

            if (destinationTile != null) {
                MovePawnState.Instance.SetPawnAndPlayerAndMove(p, CurrentPlayer,
                    CurrentNumber);
            }
            else {
                // With no reachable tile, EvaluateMove(null) skips capture and win checks and goes
                // straight to the next-turn decision.
                EvaluateMove(null);
            }
        }

        return destinationTile;
    }

    /// <summary>
    /// Rearranges the pawns left behind on the tile the given pawn is about to leave, and resets
    /// the leaving pawn to full scale. The tile's list still includes the leaving pawn.
    /// </summary>
    public void AdjustPawnScaleBeforeMove(Pawn pawn) {
        Tile tileBeforeMove = pawn.Tile;
        ArrayList pawnsOnTileBeforeMove = tileBeforeMove.Pawns;

        pawn.gameObject.transform.localScale = Vector3.one;

        // A count above two means at least two pawns remain and must share the tile. For example,
        // four pawns leave three: scale is 1/1.75 ≈ 0.571, spacing is 30/1.75 ≈ 17.14 and the half
        // width is 17.14, giving x offsets of −17.14, 0 and +17.14 around the tile centre.
        if (pawnsOnTileBeforeMove.Count > 2) {
            int cnt = 0;
            int pawnsOnTileCntMinusOne = pawnsOnTileBeforeMove.Count - 1;
            Vector3 scale = Vector3.one / (1f + (pawnsOnTileCntMinusOne / 4f));
            float leastDistance = 30f / (1f + (pawnsOnTileCntMinusOne / 4f));
            float halfRowWidth = (leastDistance * (pawnsOnTileCntMinusOne - 1)) / 2;

            Vector3 pos = tileBeforeMove.gameObject.transform.position;
            pos.x -= halfRowWidth;

            foreach (Pawn pawnOnTile in pawnsOnTileBeforeMove) {
                if (pawnOnTile == pawn) continue;

                Vector3 currPos = pos;
                currPos.x += cnt * leastDistance;
                pawnOnTile.gameObject.transform.localScale = scale;
                pawnOnTile.SetPosition(currPos);
                cnt = cnt + 1;
            }
        }
        else {
            // Zero or one pawn remains, so the remaining pawn goes back to full size at the tile
            // centre.
            foreach (Pawn pawnOnTile in pawnsOnTileBeforeMove) {
                if (pawnOnTile == pawn) continue;

                pawnOnTile.gameObject.transform.localScale = Vector3.one;
                pawnOnTile.SetPosition(tileBeforeMove.gameObject.transform.position);
            }
        }
    }

    /// <summary>
    /// Spreads all pawns on a tile, including one that just arrived, evenly along x around the tile
    /// centre. For example, two pawns: scale 1/1.5 ≈ 0.667, spacing 20 and half width 10 place them
    /// at x−10 and x+10. A lone pawn is left as it is.
    /// </summary>
    public void AdjustPawnScaleAfterMove(Tile tile) {
        ArrayList pawnsOnTile = tile.Pawns;
        if (pawnsOnTile.Count > 1) {
            int cnt = 0;
            Vector3 scale = Vector3.one / (1f + (pawnsOnTile.Count / 4f));
            float leastDistance = 30f / (1f + (pawnsOnTile.Count / 4f));
            float halfRowWidth = (leastDistance * (pawnsOnTile.Count - 1)) / 2;

            Vector3 pos = tile.gameObject.transform.position;
            pos.x -= halfRowWidth;

            foreach (Pawn pawnOnTile in pawnsOnTile) {
                Vector3 currPos = pos;
                currPos.x += cnt * leastDistance;
                pawnOnTile.gameObject.transform.localScale = scale;
                pawnOnTile.SetPosition(currPos);
                cnt = cnt + 1;
            }
        }
    }

    /// <summary>
    /// A null pawn means no move happened and only the next-turn decision runs.
    /// </summary>
    public virtual void EvaluateMove(Pawn pawn) {
        if (pawn != null) {
            Tile tile = pawn.Tile;
            ArrayList pawnsOnTile = tile.Pawns;

            // Captures happen only on NORMAL tiles. The first pawn of another yard colour found
            // there is sent home, and evaluation stops until BackToHomeState calls back.
            if (tile.mTileType == TileType.NORMAL) {
                foreach (Pawn p in pawnsOnTile) {
                    // Comparing yard colours lets pawns of the same player stack without capturing
                    // each other.
                    if (p != pawn &&
                        p.Player.PlayerYard.color != pawn.Player.PlayerYard.color) {
                        mCurrenPlayerSpinCount = 0;
                        mGameFSM.ChangeState(BackToHomeState.Instance);

                        if (pawn.Player.IsMe) {
                            mLudoGame.IncreaseXP(mLudoGame.LevelManager.GetXpPerKillConst());
                            mLudoGame.mIncrementDisplay.mXpValue.text =
                                mLudoGame.LevelManager.GetXp().ToString();
                        }

                        BackToHomeState.Instance.SetPawns(pawn, p);
                        return;
                    }
                }
            }

            AdjustPawnScaleAfterMove(tile);

            // SAFE and HOME are checked separately, and reaching HOME also resets the spin count.
            if (tile.mTileType == TileType.SAFE) {
                SoundManager.instance.PlayClip(LudoGame.mPawnSafeClip);
            }
            if (tile.mTileType == TileType.HOME) {
                mCurrenPlayerSpinCount = 0;
                SoundManager.instance.PlayClip(LudoGame.mPawnHomeClip);
                LudoGame.PlayParticleSystem(LudoGame.mHomeParticleSystem);
            }

            // Player Winning Position
            bool playerWins = true;
            // The player wins only when every one of their pawns stands on a HOME tile.
            foreach (Pawn p in pawn.Player.Pawns) {
                if (p.Tile.mTileType != TileType.HOME) {
                    playerWins = false;
                }
            }
            if (playerWins) {
                CurrentPlayer.PlayerYard.Win.gameObject.SetActive(true);
                CurrentPlayer.PlayerYard.WinPosition = LudoGame.GetRank();
                CurrentPlayer.PlayerYard.WinPositionText.text =
                LudoGame.GetRank().ToString();

                if (CurrentPlayer.IsMe) {
                    // First place adds the win XP, bumps the single-player or multiplayer win
                    // counter and adds VIP points truncated to int after the multiplier. Any other
                    // rank gets the losing XP.
                    if (mLudoGame.GetRank() == 1) {
                        if (GameData.mGameData.mGameType == GameType.SinglePlayer)
                        {
                            GameData.mGameData.mPlayerData.mCludoData.mWinsVsComputer++;
                        }
                        else
                        {
                            GameData.mGameData.mPlayerData.mCludoData.mWinsVsMultiplayer++;
                        }
                        mLudoGame.
                            IncreaseXP(mLudoGame.LevelManager.GetXpPerWinConst());
                        mLudoGame.VipTierManager.IncrSp((int)(mLudoGame.VipTierManager.
                            GetVipPerWinConst() * mLudoGame.VipTierManager.
                            GetVIPIncrementMultiplier()), false);
                    }
                    else {
                        mLudoGame.
                            IncreaseXP(mLudoGame.LevelManager.GetXpPerLoseConst());
                    }
                    // Chips are paid for any finishing rank, and the back button is rewired to
                    // open the game-over screen.
                    AddWinChips();
                    SoundManager.instance.PlayClip(LudoGame.mGameWinClip);
                    mLudoGame.mBackButton.onClick.RemoveAllListeners();
                    mLudoGame.mBackButton.onClick.AddListener(ShowGameOver);
                }
                // When the game is over, the state changes and the method returns without starting
                // DecideNextTurn.
                if (CheckGameOver()) {
                    mGameFSM.ChangeState(GameOverState.Instance);
                    return;
                }
            }
        }

        // An exception thrown while starting the coroutine is only logged, so the turn flow can
        // stall without surfacing an error.
        try {
            LudoGame.StartCoroutine(DecideNextTurn(pawn));
        }
        catch (System.Exception e) {
			RTLog.Log(e.Message);
        }
    }

    /// <summary>
    /// GetWinChips is evaluated twice, once for the label and once for the saved total.
    /// </summary>
    public void AddWinChips() {
        mLudoGame.mGameOver.mChipsWon.text = GetWinChips().ToString();

        GameData.mGameData.mPlayerData.mPlayerChips += GetWinChips();
        GameData.mGameData.SaveChips();
    }

    /// <summary>
    /// Single player pays a fixed amount. Otherwise the room entry is scaled by the payout table
    /// for the "PlayerCount" preference, indexed by rank − 1, or by index 0 when only one player
    /// remains. Any other count pays 0.
    /// </summary>
    public long GetWinChips() {
        if (GameData.mGameData.mGameType == GameType.SinglePlayer) {
            return Constants.SINGLE_PLAYER_WIN;
        }

        if (PlayerPrefs.GetInt("PlayerCount") == 2) {
            if (mLudoGame.mPlayers.Count > 1) {
                return System.Convert.ToInt64(GameData.mGameData.mRoomEntry *
                    GameData.twoPlayerWin[LudoGame.GetRank() - 1]);
            }
            else {
                return System.Convert.ToInt64(GameData.mGameData.mRoomEntry *
                    GameData.twoPlayerWin[0]);
            }
        }
        else if (PlayerPrefs.GetInt("PlayerCount") == 3) {
            if (mLudoGame.mPlayers.Count > 1) {
                return System.Convert.ToInt64(GameData.mGameData.mRoomEntry *
                    GameData.threePlayerWin[LudoGame.GetRank() - 1]);
            }
            else {
                return System.Convert.ToInt64(GameData.mGameData.mRoomEntry *
                    GameData.threePlayerWin[0]);
            }
        }
        else if (PlayerPrefs.GetInt("PlayerCount") == 4) {
            if (mLudoGame.mPlayers.Count > 1) {
                return System.Convert.ToInt64(GameData.mGameData.mRoomEntry *
                    GameData.fourPlayerWin[LudoGame.GetRank() - 1]);
            }
            else {
                return System.Convert.ToInt64(GameData.mGameData.mRoomEntry *
                    GameData.fourPlayerWin[0]);
            }
        }
        return 0;
    }

    /// <summary>
    /// The game ends when all but one player report GameOver. With four players, three finished
    /// players is enough, and with one player listed the count test is always true.
    /// </summary>
    public bool CheckGameOver() {
        int playerCount = LudoGame.mPlayers.Count;
        int count = 0;
        foreach (Player p in LudoGame.mPlayers) {
            if (p.GameOver()) {
                count = count + 1;
            }
        }
        if (count >= playerCount - 1) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The base version ends immediately and chooses no next turn.
    /// </summary>
    public virtual IEnumerator DecideNextTurn(Pawn pawn) {
        yield break;
    }

    public virtual long GetWaitTime() {
        return Constants.WAIT_TIME;
    }

    /// <summary>
    /// Base defaults: no player lookup, no players created, order 0 and always ready for messages.
    /// </summary>
    public virtual Player GetPlayerForRdsid(string rdsid) {
        return null;
    }

    public virtual ArrayList CreatePlayers() {
        return null;
    }

    public virtual int getMyPlayerOrder() {
        return 0;
    }

    public virtual bool IsGameReadyForMessages() {
        return true;
    }

    /// <summary>
    /// Passes the turn by resetting the spin count and returning to WaitForRollState.
    /// </summary>
    public virtual void ChangeToken() {
        mCurrenPlayerSpinCount = 0;
        mGameFSM.ChangeState(WaitForRollState.Instance);
    }

    public void ChangeToGameOverState() {
        mGameFSM.ChangeState(GameOverState.Instance);
    }

    public virtual void ShowGameOver() {
        LudoGame.ShowGameOver();
    }

    public virtual void QuittingGame() {

    }

    /// <summary>
    /// The base version restores nothing and reports failure.
    /// </summary>
    public virtual bool ResetGameToGivenState(SimpleJSON.JSONNode jsonNode) {
        return false;
    }

    /// <summary>
    /// Both tile-name mappings return an empty string in the base class.
    /// </summary>
    public virtual string ChangeServerTileNameToClientBoard(string tileName) {
        return string.Empty;
    }

    public virtual string ChangeClientTileNameToServerBoard(string tileName) {
        return string.Empty;
    }

    /// <summary>
    /// Tiers are 1-based, so tier 1 uses badge name index 0. Only the first profile on the board is
    /// updated.
    /// </summary>
    public virtual void UpdateBadge() {
        LudoGame.mBoard.mPlayerProfile[0].mPlayerBadge.sprite =
            LudoGame.mSpriteAtlas.GetSprite(
                VipTierManager.mBadgeNames[LudoGame.VipTierManager.GetTier() - 1]);
    }
}
