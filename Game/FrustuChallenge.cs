/*
 * Challenge that is decided on the next pawn move. It succeeds at once when another player moves,
 * but on the local player's move it succeeds only if all of that player's pawns are home.
 */
using UnityEngine;

/// <summary>
/// Represets Frustu Challenge,
/// </summary>
public class FrustuChallenge : Challenge
{
    public FrustuChallenge(Sprite sprite, string name, long time, ChallengeManager challenegeManager, string hashTag)
    {
        mName = name;
        mSprite = sprite;
        mTime = time;
        mChallengeManager = challenegeManager;
        mHashTag = hashTag;
    }

    /// <summary>
    /// Clearing mFrustuActive stops GetAvailableChallenges from offering this challenge again; only
    /// InitChallenges sets the flag back.
    /// </summary>
    public override void Start()
    {
        base.Start();
        //setting up the disabling in class instead of the unity side works
        mChallengeManager.mFrustuActive = false;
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
            IsCompleted = true;
            if (mChallengeManager.mLudoGame.GameManager.CurrentPlayer.IsMe)
            {
                foreach (Pawn pawn in mChallengeManager.mLudoGame.GameManager.CurrentPlayer.Pawns)
                {
                    // A pawn that is not home resets IsCompleted and returns, so the challenge
                    // keeps running.
                    if (pawn.Tile.mTileType != TileType.HOME)
                    {
                        //not complete,fail
                        IsCompleted = false;
                        return ;
                    }
                }
            }
            IsSuccess = true;
        }
    }

    /// <summary>
    /// Nothing is undone here, and mFrustuActive stays false.
    /// </summary>
    public override void Exit()
    {
        
    }
}
