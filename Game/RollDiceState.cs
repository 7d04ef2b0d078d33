using System.Collections.Generic;

/// <summary>
/// The dice turns. Leaving with a new number (DiceRolled counts the spin first) after the local
/// player's roll, the running challenge is judged and the challenges open after this roll are offered.
/// </summary>
public class RollDiceState : FSMState<GameManager>
{
    public static readonly RollDiceState Instance = new RollDiceState();

    private int mSpinCountOnEnter;

    public override void Enter(GameManager gm) {
        mSpinCountOnEnter = gm.mCurrenPlayerSpinCount;
    }

    public override void Exit(GameManager gm) {
        // Left without a number (a reset or a connection error): no roll to judge or offer on. Four
        // Rolls and Magic Sequence, judged here, count the local player's own rolls only.
        if (gm.mCurrenPlayerSpinCount == mSpinCountOnEnter || !gm.CurrentPlayer.IsMe) return;

        JudgeChallenge(gm);
        ChallengeManager challengeManager = gm.LudoGame.mChallengeManager;
        if (challengeManager != null && !challengeManager.IsChallengeRunning()) {
            List<Challenge> challenges = challengeManager.GetAvailableChallenges();
            if (challenges.Count > 0) {
                challengeManager.GetOnScreen(challenges);
            }
        }
    }
}
