using UnityEngine;
/// <summary>
/// Escape challenge is when the pawn "escapes" from its predator ,basically when a pawn is 6 tiles away from an enemy with no blockades in between
/// </summary>
public class EscapeChallenge : Challenge
{
    public EscapeChallenge(Sprite sprite, string name, long time, ChallengeManager challenegeManager ,string hashTag) {
        mName = name;
        mSprite = sprite;
        mTime = time;
        mChallengeManager = challenegeManager;
        mHashTag = hashTag;
    }

    ///For this one, pawn will be a main instance variable since it will go into the challenge
    public override void Start()
    {
        mPawn.mChallengeHighlight.SetActive(true);
        base.Start();
    }
    public override void IsRunning()
    {
    }

    public override bool IsComplete()
    {
        return IsCompleted;
    }

    public override void Update()
    {
        /// Not to be confused with TargetKill challenge, for here the winning pawn isn't the same pawn to kill the pawn you just dodged
        if (mChallengeManager.mLudoGame.GameManager.GetCurrentState() == BackToHomeState.Instance) {
            // Any highlighted pawn being killed fails the challenge; success comes only from the
            // timer expiring in ChallengeTimer.OnFinish.
            if (BackToHomeState.Instance.GetKilledPawn().mChallengeHighlight.activeSelf) {
                IsCompleted = true;
                IsSuccess = false;
            }
        }
    }

    public override void Exit()
    {
        mPawn.mChallengeHighlight.SetActive(false);
    }
}
