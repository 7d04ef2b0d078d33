using System.Collections;
using UnityEngine;

/// <summary>
/// A capture: the captured pawn slides back along its path to a free slot of its yard, then
/// MoveCompleted is raised with the capturing pawn. The running challenge is judged once the pawns
/// are set.
/// </summary>
public class BackToHomeState : FSMState<GameManager>
{
    public static readonly BackToHomeState Instance = new BackToHomeState();

    public event System.Action<Pawn> MoveCompleted;

    private GameManager mGameManager;
    private Pawn mKillingPawn;
    private Pawn mKilledPawn;
    private Coroutine mSlideCoroutine;

    public override void Enter(GameManager gm) {
        mGameManager = gm;
    }

    public override void Exit(GameManager gm) {
        if (mSlideCoroutine != null) {
            gm.LudoGame.StopCoroutine(mSlideCoroutine);
            mSlideCoroutine = null;
        }
    }

    public Pawn GetKillingPawn() {
        return mKillingPawn;
    }

    public Pawn GetKilledPawn() {
        return mKilledPawn;
    }

    public void SetPawns(Pawn killingPawn, Pawn killedPawn) {
        mKillingPawn = killingPawn;
        mKilledPawn = killedPawn;

        JudgeChallenge(mGameManager);

        SoundManager.instance.PlayClip(mGameManager.LudoGame.mPawnReturnClip);
        if (killingPawn.Player.IsMe) {
            GameData.mGameData.mPlayerData.mCludoData.mPawnCaptured++;
        }
        mSlideCoroutine = mGameManager.LudoGame.StartCoroutine(SlideHome(killedPawn));
    }

    IEnumerator SlideHome(Pawn pawn) {
        PawnHop hop = pawn.GetComponent<PawnHop>();
        float slideTime = hop.duration * 3 / 4;
        Color colour = pawn.Player.PlayerYard.GetPlayerYardColor();

        // Back to full size, and the pawns staying on the tile are spread again.
        mGameManager.AdjustPawnScaleBeforeMove(pawn);

        // The path runs from the start tile to the pawn's tile: walked back to the start tile.
        ArrayList path = mGameManager.LudoGame.mGraph.PathFromHomeToTile(pawn);
        if (path != null) {
            for (int i = path.Count - 2; i >= 0; i--) {
                hop.Slide(((Tile)path[i]).transform, colour);
                yield return new WaitForSeconds(slideTime);
            }
        }

        Tile[] slots = pawn.Player.PlayerYard.mYardTiles;
        Tile slot = slots[0];
        foreach (Tile tile in slots) {
            if (tile.IsEmpty()) {
                slot = tile;
                break;
            }
        }
        pawn.AllotSlot(slot, MoveType.SLIDE);
        pawn.stepsProgressed = 0;
        yield return new WaitForSeconds(slideTime);

        mSlideCoroutine = null;
        if (MoveCompleted != null) MoveCompleted(mKillingPawn);
    }
}
