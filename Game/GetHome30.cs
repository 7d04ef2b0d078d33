using UnityEngine;
/// <summary>
/// Represents pawn last token to home without reward for that  
/// </summary>
public class GetHome30 : Challenge
{
    public GetHome30(Sprite sprite, string name, long time, ChallengeManager challenegeManager, string hashTag) {
        mName = name;
        mSprite = sprite;
        mTime = time;
        mChallengeManager = challenegeManager;
        mHashTag = hashTag;
    }

    ///For this one, pawn will be a main instance variable since it will go into the challenge
    public override void Start()
    {
        // Marking the pawn prevents it from being offered Win Moment or GetHome30 again.
        mPawn.isUsedInChallenge = true;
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
        if (mChallengeManager.mLudoGame.GameManager.GetCurrentState() == MovePawnState.Instance)
        {
            if (mPawn.Tile.mTileType == TileType.HOME)
            {
                IsCompleted = true;
                IsSuccess = true;
            }
        }
    }

    public override void Exit()
    {
        mPawn.mChallengeHighlight.SetActive(false);
    }
}
