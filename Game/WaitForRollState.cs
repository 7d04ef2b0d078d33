/// <summary>
/// The current player's turn begins: the yard blinks, and the player's roll starts (a computer
/// rolls at once; a human's dice waits for the tap, with the pointer for the local player).
/// </summary>
public class WaitForRollState : FSMState<GameManager>
{
    public static readonly WaitForRollState Instance = new WaitForRollState();

    public override void Enter(GameManager gm) {
        gm.BlinkCurrentPlayer();
        gm.StartPointerAnim();
    }

    public override void Exit(GameManager gm) {
        gm.StopPointerAnim();
    }
}
