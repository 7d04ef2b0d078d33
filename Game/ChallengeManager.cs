using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms.Impl;
using System;
using UnityEngine.U2D;

/// <summary>
/// Owns every challenge instance and the one running challenge; it sits on the same GameObject as
/// ChallengeTimer, which both sides reach through GetComponent.
/// </summary>
public class ChallengeManager : MonoBehaviour
{
    public LudoGame mLudoGame;
    //Static names of the challenges
    public static readonly string TARGETKILLCHALLENGE = "TARGETKILLCHALLENGE", ESCAPECHALLENGE = "ESCAPECHALLENGE", FRUSTUCHALLENGE = "FRUSTUCHALLENGE", FOURROLLSCHALLENGE = "FOURROLLSCHALLENGE",
    GETHOME30CHALLENGE = "GETHOME30CHALLENGE", WINMOMENTCHALLENGE = "WINMOMENTCHALLENGE", FASTESTRUNCHALLENGE = "FASTESTRUNCHALLENGE", MAGICSEQUENCECHALLENGE = "MAGICSEQUENCECHALLENGE";

    //Stores the challenge instances in a dictionary(hashtable). This key is also used to inject the hashtag
    public Dictionary<string, Challenge> mChallenges;

    //the challenge which is currently running.If the value is null there is no challenge running.
    private Challenge mCurrentChallenge = null;
    //Challenge Panel
    public ChallengePanel mChallengePanel;
    //If this is true it means that the app is recording.
    public bool mRequestedRecording = false;
    //specially for magic sequence our luck numbers
    public int[,] mMagicSequence;
    public List<int> sequence;
    //unity side turn on/off frustu
    public bool mFrustuActive = true;
    public SpriteAtlas mSpriteAtlas;

    private void Start()
    {
        InitChallenges();
    }

    /// <summary>
    /// Pausing mid-challenge counts as a failure, unless the pause came from the recording request,
    /// which leaves the app briefly; resuming clears that flag so a later pause fails again.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        //if we paused the app during challenge then fail the challenge
        if (pauseStatus == true && IsChallengeRunning() && mRequestedRecording == false)
        {
            ChallengeFailed();
        }
        if (pauseStatus == false && mRequestedRecording == true)
        {
            mRequestedRecording = false;
        }

    }
    //To create the challenges
    public void InitChallenges()
    {

        // Each row is a three-roll magic sequence; column 0 is checked on the current roll, and
        // columns 1 and 2 are checked by MagicSequence on the next two rolls.
        mMagicSequence = new int[,] { { 6, 1, 1 }, { 6, 1, 2 }, { 6, 1, 3 }, { 6, 6, 6 }, { 6, 5, 5 } };
        //for unity side for disabling
        mFrustuActive = true;
        // The dictionary is rebuilt on every call, so calling this again drops all challenge
        // state, including anything running.
        mChallenges = new Dictionary<string, Challenge>();
        mChallenges.Add(TARGETKILLCHALLENGE, new TargetKillChallenge(mSpriteAtlas.GetSprite("TargetKill"), "Target Kill Challenge", 30, this, "#TargetKill"));
        mChallenges.Add(ESCAPECHALLENGE, new EscapeChallenge(mSpriteAtlas.GetSprite("Escape"), "Escape Challenge", 30, this, "#Escape"));
        mChallenges.Add(FRUSTUCHALLENGE, new FrustuChallenge(mSpriteAtlas.GetSprite("Frustu"), "Frustu Challenge", 60, this, "#Frustu"));
        mChallenges.Add(FOURROLLSCHALLENGE, new FourRolls(mSpriteAtlas.GetSprite("4Rolls_in_a_turn"), "Four Rolls Challenge", 60, this, "#4Rolls"));
        mChallenges.Add(GETHOME30CHALLENGE, new GetHome30(mSpriteAtlas.GetSprite("Get_home30"), "GetHome30 Challenge", 30, this, "#GetHome30"));
        // Win Moment reuses the Frustu sprite.
        mChallenges.Add(WINMOMENTCHALLENGE, new WinMoment(mSpriteAtlas.GetSprite("Frustu"), "Win Moment Challenge", 60, this, "#WinMoment"));
        mChallenges.Add(FASTESTRUNCHALLENGE, new FastestRun(mSpriteAtlas.GetSprite("Fastest_Run"), "FastestRun Challenge", 60, this, "#FastestRun"));
        mChallenges.Add(MAGICSEQUENCECHALLENGE, new MagicSequence(mSpriteAtlas.GetSprite("Magic_Sequence"), "MagicSequence Challenge", 60, this, "#MagicSequence"));

    }
    /// <summary>
    ///to exit challenges when game over happens
    /// </summary>
    public void DestroyChallengesOnGameOver()
    {
        //if a challenge is already running, do on finish
        if (IsChallengeRunning()){
            GetComponent<ChallengeTimer>().OnFinish();
        }
    }
    /// <summary>
    /// Checks it the challenges are true, and sends valid challenges to mChallengePanel.
    /// Needs to be called every roll.
    /// </summary>
    public List<Challenge> GetAvailableChallenges()
    {
        //to set all challenges to inactive
        SetAllChallengesInactive();

        //for magic sequence, clear and reinitial data
        sequence.Clear();
        // mCount counts pawns already at HOME, and lastPawn is the most recent pawn seen in
        // iteration order that is not at HOME.
        int mCount = 0;
        Pawn lastPawn = null;
        foreach (Pawn pawn in mLudoGame.GameManager.CurrentPlayer.Pawns) {
            // A pawn in its home column or yard cannot reach an enemy, so it is skipped; distances
            // 1 to 6 cover every possible die face.
            if (pawn.Tile.mTileType != TileType.Home_COLUMN && pawn.Tile.mTileType != TileType.YARD_SLOT) {
                for (int i = 1; i < 7; i++) {
                    Tile tileAhead = mLudoGame.mGraph.GetTileAfterSteps(pawn.Tile, mLudoGame.mBoard.mPlayerColor, i);
                    if (tileAhead != null) {
                        foreach (Pawn pawnOnTile in tileAhead.Pawns) {
                            if (pawnOnTile.Player.PlayerYard.color != pawn.Player.PlayerYard.color) {
                                // When several pawns qualify, the last one checked becomes the
                                // challenge pawn, because each call overwrites it.
                                mChallenges[TARGETKILLCHALLENGE].SetIsActive(true, pawn);
                            }
                        }
                    }
                }
            }
            // Escape also excludes SAFE tiles, where the pawn cannot be captured, and looks
            // backwards up to 6 tiles for a chasing enemy.
            if (pawn.Tile.mTileType != TileType.Home_COLUMN && pawn.Tile.mTileType != TileType.SAFE && pawn.Tile.mTileType != TileType.YARD_SLOT) {
                for (int j = 1; j < 7; j++) {
                    Tile tileBehind = mLudoGame.mGraph.GetPreviousTileAfterSteps(pawn.Tile, mLudoGame.mBoard.mPlayerColor, j);
                    if (tileBehind != null) {
                        foreach (Pawn pawnOnTile in tileBehind.Pawns) {
                            if (pawnOnTile.Player.PlayerYard.color != pawn.Player.PlayerYard.color) {
                                mChallenges[ESCAPECHALLENGE].SetIsActive(true, pawn);
                            }
                        }
                    }
                }
            }
            // Matches the tile named by colour letter plus "20", for example "R20" for index 0;
            // the colour comes from the board's local player colour.
            if (pawn.Tile.mTileName == this.mLudoGame.mBoard.GetColorIndex((int)this.mLudoGame.mBoard.mPlayerColor) + "20") {
                mChallenges[FASTESTRUNCHALLENGE].SetIsActive(true, pawn);
            }
            if (pawn.Tile.mTileType == TileType.HOME) {
                mCount++;
            }
            else {
                //get the latest pawn not in home
                lastPawn = pawn;
            }
            // This is evaluated inside the loop, so it fires once two pawns are home and the
            // latest non-home pawn is in the home column, even if later pawns change that. It also
            // switches off GetHome30 so the two never show together.
            if (lastPawn != null && lastPawn.Tile.mTileType == TileType.Home_COLUMN && lastPawn.isUsedInChallenge == false && mCount == 2) {
                mChallenges[WINMOMENTCHALLENGE].SetIsActive(true, lastPawn);
                mChallenges[GETHOME30CHALLENGE].SetIsActive(false, null);
            }
            if (pawn.Tile.mTileType == TileType.Home_COLUMN && pawn.isUsedInChallenge == false && !mChallenges[WINMOMENTCHALLENGE].GetIsActive()) {
                mChallenges[GETHOME30CHALLENGE].SetIsActive(true, pawn);
            }
        }

        // Four Rolls and Magic Sequence only open after at least one roll this turn. Every
        // sequence whose first value equals the current roll is kept as a candidate index; for
        // example, a roll of 6 keeps all five.
        if (mLudoGame.GameManager.mCurrenPlayerSpinCount >= 1) {
            mChallenges[FOURROLLSCHALLENGE].SetIsActive(true, null);
            for (int i = 0; i < 5; i++) {
                if (mLudoGame.GameManager.CurrentNumber == mMagicSequence[i, 0]) {
                    sequence.Add(i);
                    mChallenges[MAGICSEQUENCECHALLENGE].SetIsActive(true, null);
                }
            }
        }
        // mFrustuActive is cleared once Frustu starts, so it is offered at most once until
        // InitChallenges runs again.
        if(mFrustuActive == true && FrustuChallenge() == true) {
            mChallenges[FRUSTUCHALLENGE].SetIsActive(true, null);
        }
        return AddAvailableChallenges();
    }
    /// <summary>
    /// Actual condition checking for when to activate Frustu Challenge
    /// </summary>
    private bool FrustuChallenge() {
        foreach (Player player in mLudoGame.mPlayers) {
            if (player.IsMe == false) {
                int mCount = 0;
                Pawn lastPawn = null;
                foreach (Pawn pawnLocal in player.Pawns) {
                    if (pawnLocal.Tile.mTileType == TileType.HOME) {
                        mCount++;
                    } else {
                        //get the latest pawn not in home
                        lastPawn = pawnLocal;
                    }
                }
                if (mCount == 2 && lastPawn != null && lastPawn.Tile.mTileType == TileType.Home_COLUMN) {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Sets all categories to IsActive = false
    /// </summary>
    public void SetAllChallengesInactive()
    {
        foreach (Challenge challenge in mChallenges.Values)
        {
            challenge.SetIsActive(false);
        }
    }
    /// <summary>
    /// Returns all the challenges with IsActive = true
    /// </summary>
    public List<Challenge> AddAvailableChallenges()
    {
        List<Challenge> activeChallenges = new List<Challenge>();
        foreach (Challenge challenge in mChallenges.Values)
        {
            if (challenge.GetIsActive() == true)
            {
                activeChallenges.Add(challenge);
            }
        }

        return activeChallenges;

    }
    /// <summary>
    /// Player accepts the challenge in the panel ,the panel calls this function
    /// </summary>
    /// <param name="challenge"></param>
    public void AcceptChallenge(Challenge challenge)
    {
        // Challenges of 5 seconds or less are ignored, because the timer reserves its last 5
        // seconds for the warning phase and needs a positive first phase.
        if (challenge.GetTime() > 5)
        {
            //set it to the Manager's current challenge
            SetCurrentChallenge(challenge);
            //start the current challenge
            challenge.Start();
            // This is set before the recording request so that the pause caused by the recording
            // prompt is not treated as quitting.
            mRequestedRecording = true;
            //call the callback
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // The Java activity method must run on the Android UI thread, so the call is posted
            // there instead of being made directly.
            currentActivity.Call("runOnUiThread",new AndroidJavaRunnable(StartRecording));
            //animate the timer
            GetComponent<ChallengeTimer>().AnimateTimer(challenge.GetTime());
        }
    }
    public void StartRecording()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        //The recording starts and stays in background for now until it is notified to stop,stop the recording discards/publishes the recording
        currentActivity.Call("StartRecording");
    }
    /// <summary>
    /// When the Timer for challenge over is over
    /// </summary>
    public void TimerOver()
    {
        if (GetCurrentChallenge() != null)
        {
            mRequestedRecording = false;
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            //stop the recording and provide it the hashtag
            currentActivity.Call("StopRecording", GetCurrentChallenge().GetHashTag());
            //exit the challenge
            GetCurrentChallenge().Exit();
            SetCurrentChallenge(null);
        }

    }
    /// <summary>
    /// Checks if any challenge is running
    /// </summary>
    public bool IsChallengeRunning()
    {
        if(mCurrentChallenge == null)
            return false;
        else
            return true;
    }
    /// <summary>
    /// Update the current challenge
    /// </summary>
    public void UpdateChallenge()
    {
        if(mCurrentChallenge != null)
        {
            mCurrentChallenge.Update();
            //if the complete challenge has a successful value,the challenge complete
            if(mCurrentChallenge.IsComplete() == true)
            {
                if(mCurrentChallenge.IsSuccessful() == true)
                {
                    ChallengeSuccess();
                }
                else
                {
                    ChallengeFailed();
                }
            }
            
        }
    }
    /// <summary>
    /// Sets the current challenge variable.This parameter is null when no challenge is running ,otherwise it contains the running challenge
    /// </summary>
    /// <param name="challenge"></param>
    public void SetCurrentChallenge(Challenge challenge)
    {
        mCurrentChallenge = challenge;
    }
    /// <summary>
    /// Returns the current challenge
    /// </summary>
    /// <returns></returns>
    public Challenge GetCurrentChallenge()
    {
        return mCurrentChallenge;
    }
    /// <summary>
    /// Sets the challenges panel active and sends the list of the valid challenges ,then shows the first challenge
    /// </summary>
    /// <param name="challengeList"></param>
    public void GetOnScreen(List<Challenge> challengeList)
    {
        // Any exception while showing the panel is swallowed, so a failed load leaves the panel
        // partly shown without an error.
        try{
            mChallengePanel.gameObject.SetActive(true);
            mChallengePanel.LoadData(challengeList);
            mChallengePanel.ShowFirstChallenge(mChallengePanel.gameObject.GetComponent<RectTransform>());
        }catch(Exception){
        }

    }
    /// <summary>
    /// Sets the panel inactive
    /// </summary>
    public void GetOffScreen()
    {
        mChallengePanel.GetOffScreen();
    }
    /// <summary>
    /// When a challenge is successfully completed.
    /// </summary>
    public void ChallengeSuccess()
    {
        GetComponent<ChallengeTimer>().CancelTimerOnSuccess();
        mLudoGame.IncreaseXP(mLudoGame.LevelManager.GetXpPerChallengeWinConst());
        mLudoGame.mIncrementDisplay.mXpValue.text = mLudoGame.LevelManager.GetXp().ToString();
        // The premium points are truncated to int after the multiplier; for example, 10 × 1.5
        // gives 15 and 10 × 1.25 gives 12.
        int vipPoints = (int)(mLudoGame.VipTierManager.GetVipPerChallengeConst() * mLudoGame.VipTierManager.GetVIPIncrementMultiplier());
        mLudoGame.VipTierManager.IncrSp(vipPoints);
        mLudoGame.mIncrementDisplay.ShowSpIncrement(vipPoints);
    }
    /// <summary>
    /// When the challenge fails
    /// </summary>
    public void ChallengeFailed()
    {
        GetComponent<ChallengeTimer>().CancelTimerOnFailure();
    }
}
