/*
 * Challenge bound to one pawn, which SetIsActive must supply before Start. Start marks that pawn
 * isUsedInChallenge so it is not offered again and highlights it. The challenge succeeds when the
 * pawn stands on a HOME tile during MovePawnState, and Exit removes the highlight.
 */
using UnityEngine;
/// <summary>
/// Represents the Bragging Rights Special fx challenge
/// </summary>
public class WinMoment : Challenge
{
    public WinMoment(Sprite sprite, string name, long time, ChallengeManager challenegeManager, string hashTag) {
        mName = name;
        mSprite = sprite;
        mTime = time;
        mChallengeManager = challenegeManager;
        mHashTag = hashTag;
    }

    public override void Start()
    {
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
