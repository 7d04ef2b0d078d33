using UnityEngine;

/// <summary>
/// Target Kill challenge is when a pawn kills another pawn in the next upcoming roll
/// </summary>
public class TargetKillChallenge : Challenge 
{
    public TargetKillChallenge(Sprite sprite, string name, long time, ChallengeManager challenegeManager, string hashTag) {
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
        // Only kills made during the local player's turn by a highlighted pawn count as success.
        if (mChallengeManager.mLudoGame.GameManager.CurrentPlayer.IsMe)
        {
            if (mChallengeManager.mLudoGame.GameManager.GetCurrentState() == BackToHomeState.Instance)
            {
                if (BackToHomeState.Instance.GetKillingPawn().mChallengeHighlight.activeSelf)
                {
                    IsCompleted = true;
                    IsSuccess = true;
                }
            }
        }
    }

    public override void Exit()
    {
        mPawn.mChallengeHighlight.SetActive(false);
    }
}
