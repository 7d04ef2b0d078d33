/*
 * Counts dice rolls while the challenge runs and succeeds once the count reaches four.
 */
using UnityEngine;

/// <summary>
/// Represents the 4 Rolls in a turn challenge
/// </summary>
public class FourRolls : Challenge
{
    //number of roll variable
    public int mSpinCount;

    public FourRolls(Sprite sprite, string name, long time, ChallengeManager challenegeManager, string hashTag)
    {
        mName = name;
        mSprite = sprite;
        mTime = time;
        mChallengeManager = challenegeManager;
        mHashTag = hashTag;
    }

    /// <summary>
    /// Starting at 1 counts the roll that was made before the challenge was accepted.
    /// </summary>
    public override void Start()
    {
        //setting the count
        mSpinCount = 1;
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
        // Each Update that finds RollDiceState adds one, so 1 becomes 4 after three such calls.
        if (mChallengeManager.mLudoGame.GameManager.GetCurrentState() == RollDiceState.Instance)
        {
            mSpinCount++;

            if (mSpinCount >= 4)
            {
                IsCompleted = true;
                IsSuccess = true;
            }
        }
    }

    public override void Exit()
    {
        //reset the count
        mSpinCount = 0;
    }
}
