using UnityEngine;
/// <summary>
/// Represents the Magic Sequence challenge, rolling one of the magic sequences
/// </summary>
public class MagicSequence : Challenge
{
    private int count;
    public MagicSequence(Sprite sprite, string name, long time, ChallengeManager challenegeManager, string hashTag)
    {
        mName = name;
        mSprite = sprite;
        mTime = time;
        mChallengeManager = challenegeManager;
        mHashTag = hashTag;
    }

    ///For this one, pawn will be a main instance variable since it will go into the challenge
    public override void Start()
    {
        //start from first roll
        count = 1;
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
        if(mChallengeManager.mLudoGame.GameManager.GetCurrentState() == RollDiceState.Instance)
        {
            // Iterating backwards keeps the remaining indices valid while non-matching candidates
            // are removed. The shared list is cleared on every GetAvailableChallenges call.
            for (int i = mChallengeManager.sequence.Count - 1; i >= 0; i--)
            {
                if (mChallengeManager.mLudoGame.GameManager.CurrentNumber == mChallengeManager.mMagicSequence[mChallengeManager.sequence[i],count])
                {
                    if(count == 2)
                    {
                        //success
                        IsCompleted = true;
                        IsSuccess = true;
                        return;
                    }
                } else {
                    //removing the non magic sequence
                    mChallengeManager.sequence.RemoveAt(i);
                    if(mChallengeManager.sequence.Count == 0)
                    {
                        IsCompleted = true;
                        IsSuccess = false;
                        return;
                    }
                }
            }
            count++;
            
            

        }
    }

    public override void Exit()
    {
        
    }
}
