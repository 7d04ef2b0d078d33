using System.Collections;

/// <summary>
/// The number is known: ChoosePawn is raised (highlight, sound, queued server messages), then the
/// player either is prompted (the local human's tap, a remote player's move from the server) or a
/// pawn is picked through GetPawnToMove and PawnChosen is raised.
/// </summary>
public class ChoosePawnState : FSMState<GameManager>
{
    public static readonly ChoosePawnState Instance = new ChoosePawnState();

    public event System.Action ChoosePawn;

    /// <summary>
    /// The pawn (null when none can move) and whether bot mode stays on; returns the destination.
    /// </summary>
    public event System.Func<Pawn, bool, Tile> PawnChosen;

    private GameManager mGameManager;

    public override void Enter(GameManager gm) {
        mGameManager = gm;
        if (ChoosePawn != null) ChoosePawn();

        if (gm.GetCurrentState() != this ||
            gm.CurrentPlayer.PromptToChoosePawn(gm.CurrentNumber)) return;

        // The pick waits a frame, so that a remote game's SPIN (sent after the roll's handlers
        // return) goes out before the MOVE.
        gm.LudoGame.StartCoroutine(SelectPawnNextFrame());
    }

    IEnumerator SelectPawnNextFrame() {
        yield return null;
        SelectPawn();
    }

    /// <summary>
    /// Picks the current player's pawn for the number, unless a pawn was already chosen.
    /// </summary>
    public void SelectPawn() {
        if (mGameManager == null || mGameManager.GetCurrentState() != this) return;

        Player player = mGameManager.CurrentPlayer;
        // A late tap must not choose a second pawn.
        player.DisablePlayerPawns();
        Pawn pawn = player.GetPawnToMove(mGameManager.CurrentNumber);
        if (PawnChosen != null) PawnChosen(pawn, player.mAutoPlay);
    }
}
