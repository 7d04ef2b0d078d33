using UnityEngine;
/// <summary>
/// Fastest Run challenge is when your pawn makes it to the home column entrance on the first roll
/// </summary>
public class FastestRun : Challenge 
{
    public FastestRun(Sprite sprite, string name, long time, ChallengeManager challenegeManager, string hashTag) {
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
        // Checked on every Update while pawns are moving; reaching HOME succeeds at once.
        if (mChallengeManager.mLudoGame.GameManager.GetCurrentState() == MovePawnState.Instance) {
            if (mPawn.Tile.mTileType == TileType.HOME) {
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
