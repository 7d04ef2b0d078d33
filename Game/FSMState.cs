/// <summary>
/// One state of a FiniteStateMachine; a state overrides only the steps it needs.
/// </summary>
public abstract class FSMState<T>
{
    public virtual void Enter(T owner) {
    }

    public virtual void Execute(T owner) {
    }

    public virtual void Exit(T owner) {
    }

    /// <summary>
    /// Lets the running challenge judge the state being left (it reads the current state and
    /// player). A challenge already complete is waiting for its result animation and is not judged
    /// again.
    /// </summary>
    protected static void JudgeChallenge(GameManager gm) {
        ChallengeManager challengeManager = gm.LudoGame.mChallengeManager;
        if (challengeManager == null || gm.CurrentPlayer == null) return;
        Challenge challenge = challengeManager.GetCurrentChallenge();
        if (challenge != null && !challenge.IsComplete()) {
            challengeManager.UpdateChallenge();
        }
    }
}
