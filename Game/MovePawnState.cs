using System.Collections;
using UnityEngine;

/// <summary>
/// Hops the chosen pawn one tile at a time along its colour's path (a pawn in the yard takes one
/// step, onto its start tile), then raises PawnMoved. Leaving the state judges the running
/// challenge.
/// </summary>
public class MovePawnState : FSMState<GameManager>
{
    public static readonly MovePawnState Instance = new MovePawnState();

    public event System.Action<Pawn> PawnMoved;

    private GameManager mGameManager;
    private Coroutine mMoveCoroutine;

    public override void Enter(GameManager gm) {
        mGameManager = gm;
    }

    public override void Exit(GameManager gm) {
        // A reset or a connection error stops a move still under way.
        if (mMoveCoroutine != null) {
            gm.LudoGame.StopCoroutine(mMoveCoroutine);
            mMoveCoroutine = null;
        }
        JudgeChallenge(gm);
    }

    public void SetPawnAndPlayerAndMove(Pawn pawn, Player player, int number) {
        mMoveCoroutine = mGameManager.LudoGame.StartCoroutine(Move(pawn, player, number));
    }

    IEnumerator Move(Pawn pawn, Player player, int number) {
        int steps = pawn.Tile.mTileType == TileType.YARD_SLOT ? 1 : number;
        PawnHop hop = pawn.GetComponent<PawnHop>();

        // The pawns left behind are spread again while the pawn is still listed on its tile.
        mGameManager.AdjustPawnScaleBeforeMove(pawn);
        for (int i = 0; i < steps; i++) {
            Tile next = mGameManager.LudoGame.mGraph.GetNextTile(pawn.Tile, player.PlayerYard.color);
            if (next == null) break;

            pawn.AllotSlot(next, MoveType.HOP);
            pawn.stepsProgressed++;
            // A hop moves for its duration and rests 0.05 s.
            yield return new WaitForSeconds(hop.duration + 0.05f);
        }

        mMoveCoroutine = null;
        if (PawnMoved != null) PawnMoved(pawn);
    }
}
