/// <summary>
/// The game is over: the turn's blink stops, a challenge still running is ended, and GameOver is
/// raised.
/// </summary>
public class GameOverState : FSMState<GameManager>
{
    public static readonly GameOverState Instance = new GameOverState();

    public event System.Action GameOver;

    public override void Enter(GameManager gm) {
        gm.StopCurrentPlayerBlink();

        // A challenge already judged is finishing its own result animation.
        ChallengeManager challengeManager = gm.LudoGame.mChallengeManager;
        if (challengeManager != null && challengeManager.GetCurrentChallenge() != null &&
            !challengeManager.GetCurrentChallenge().IsComplete()) {
            challengeManager.DestroyChallengesOnGameOver();
        }

        if (GameOver != null) GameOver();
    }
}
