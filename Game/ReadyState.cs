/// <summary>
/// Idle: no turn is running (before the first turn, between remote turns, after a reset or a
/// connection error).
/// </summary>
public class ReadyState : FSMState<GameManager>
{
    public static readonly ReadyState Instance = new ReadyState();
}
