using UnityEngine;

/// <summary>
/// Base of the challenges offered during a game. The manager marks the ones that can be taken
/// (with the pawn they are about), starts the accepted one, updates it each turn step until it is
/// complete, then exits it.
/// </summary>
public abstract class Challenge
{
    protected string mName;
    protected Sprite mSprite;
    /// <summary>
    /// Length of the challenge in seconds.
    /// </summary>
    protected long mTime;
    protected string mHashTag;
    protected ChallengeManager mChallengeManager;
    protected Pawn mPawn;
    protected bool IsCompleted;
    protected bool IsSuccess;
    private bool mIsActive;

    /// <summary>
    /// Starts a fresh run: neither complete nor successful.
    /// </summary>
    public virtual void Start()
    {
        IsCompleted = false;
        IsSuccess = false;
    }

    public abstract void IsRunning();

    public abstract bool IsComplete();

    public abstract void Update();

    public abstract void Exit();

    public void SetIsActive(bool isActive)
    {
        mIsActive = isActive;
    }

    public void SetIsActive(bool isActive, Pawn pawn)
    {
        mIsActive = isActive;
        mPawn = pawn;
    }

    public bool GetIsActive()
    {
        return mIsActive;
    }

    public string GetName()
    {
        return mName;
    }

    public Sprite GetSprite()
    {
        return mSprite;
    }

    public long GetTime()
    {
        return mTime;
    }

    public string GetHashTag()
    {
        return mHashTag;
    }

    public bool IsSuccessful()
    {
        return IsSuccess;
    }
}
