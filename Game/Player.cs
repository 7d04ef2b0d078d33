using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 *@abstract
 *@class Player
 *Abstract class inherited by BotPlayer and HumanPlayer class
 *Contains all the common functions between humna and bot
 **/
public abstract class Player : MonoBehaviour
{
    public DiceManager mDice;
    public string rdsid;
    public GameObject mDiceMesh;
    public bool mAutoPlay;                                  //Flag to check if autoplay is active for the player
    public bool mTimerRunning;                              //Flag to check if timer is running for the player
    public AudioClip mPawnChooseClip;
    public PlayerProfile mPlayerProfile;

    #region Fields
    GameObject mPawnPrefab;
    protected List<Pawn> mPawns;                            //List of pawns of the player                      
    protected PlayerYard mPlayerYard;
    protected bool mIsItMe;
    protected GameManager mGameManager;
    int mSpinNum = -1;
    #endregion

    #region Properties
    //getters and setters
    public List<Pawn> Pawns { get { return mPawns; } }
    public bool IsMe { get { return mIsItMe; } set { mIsItMe = value; } }
    public DiceManager Dice { get { return mDice; } set { mDice = value; } }
    public GameManager GameManager { get { return mGameManager; } set { mGameManager = value; } }
    public PlayerYard PlayerYard { get { return mPlayerYard; } set { mPlayerYard = value; } }
    public int SpinNumber { get { return mSpinNum; } set { mSpinNum = value; } }
    #endregion

    public abstract bool PromptToChoosePawn(int num);
    public abstract Pawn GetPawnToMove(int num);
    public abstract ArrayList GetPawnsToHighlight(int num);
    public abstract void AnimatePawnHighlight(int num);
    public abstract void PawnSelected(Pawn p);

    //Start() function is called before the first frame update
    //You can init variables that you want to init only once
    protected void Start()
    {
        // DOTween.Init is safe to call more than once, so each Player can call it in Start without
        // a shared setup step.
        DOTween.Init();
        mPawns = new List<Pawn>();

        // The pawn prefab must be at Resources/Prefabs/Pawn. If it is missing, the Instantiate
        // call below has nothing to clone.
        mPawnPrefab = Resources.Load("Prefabs/Pawn") as GameObject;
        // mPlayerYard must be assigned before Start runs. Its mYardTiles needs at least
        // mNumberOfPawns entries, because pawn i takes tile i.
        for (int i = 0; i < mNumberOfPawns; i++)
        {
            GameObject go = Instantiate(mPawnPrefab, transform);
            Pawn p = go.GetComponent<Pawn>();
            p.Player = this;
            p.AllotSlot(mPlayerYard.mYardTiles[i]);
            p.SetPawnColor(mPlayerYard);
            mPawns.Add(p);
        }
    }

    //Update() function is called once per frame
    protected void Update()
    {
    }

    /// <summary>
    /// The value set in the Inspector overrides this default of 3. Start reads it once, so changing
    /// it later does not add or remove pawns.
    /// </summary>
    public int mNumberOfPawns = 3;                          //Number of pawns each player has
    Coroutine mAutoPlayCoroutine;

    /*
     * Invokes timer ended function after the time specific from profile
     */
    public IEnumerator HumanAutoPlayTimer()
    {
        // GetWaitTime is in milliseconds. Below 1000 ms no early autoplay is scheduled, and the
        // full timer tween decides instead.
        if (GameManager.GetWaitTime() < 1000) {
            yield break;
        }
        //Wait for half of the time specified in the Profile
        yield return new WaitForSeconds(GameManager.GetWaitTime() / 2000f);

        //Once for the time elapsed timer is ended
        KillTimer(mPlayerProfile, true);    //Kill the timer UI also
        timerEnded();
    }

    /*
     * Stops the timer when the player takes any action
     */
    public void StopHumanAutoPlayTimer()
    {
        //Stop the coroutine if it is active
        if (mAutoPlayCoroutine != null)
            StopCoroutine(mAutoPlayCoroutine);

        //Reset the reference
        mAutoPlayCoroutine = null;
    }

    /*
     * Starts the timer UI and runs the tween for the ui
     */
    public void AnimateTimer(PlayerProfile playerProfile, long time)
    {
        //Set the time to full on the UI
        playerProfile.mTimerImg.fillAmount = 1;

        //Run tween with the required time
        //timerEnded is called after completion from Dotween
        playerProfile.mTimerImg.DOFillAmount(0, time / 1000f)
            .SetEase(Ease.Linear)
            .OnComplete(timerEnded)
            .SetId("Timer");

        // timerEnded clears this flag again.
        mTimerRunning = true;

        // The half-time coroutine only runs for the local player once bot mode is already on. The
        // first timeout still waits the full time.
        if (IsMe && mAutoPlay)
        {
            mAutoPlayCoroutine = StartCoroutine(HumanAutoPlayTimer());
        }
    }

    /*
     * Invoked when timer ends
     * State changes to wait for roll in case of wait to roll state
     * Pawn is chosen randomly in case of choose pawn state
     * Also activates the autoplay mode for the human player
     * All this functions are done only if local player is human
     */
    public void timerEnded()
    {
        mTimerRunning = false;
        // For remote players the timer only drives the UI. Their moves are not made from here.
        if (!IsMe)
        {
            return;
        }

        // The bot badge and toast appear only on the switch into autoplay, not on every later
        // timeout.
        if(!mAutoPlay)
        {
            mPlayerProfile.mBotImage.SetActive(true);
            GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("Bot mode activated");
        }

        mAutoPlay = true;

        // The state is read again before each check, so at most the branches matching the current
        // state run.
        if (mGameManager.GetCurrentState() == WaitForRollState.Instance) {

            mDice.RollDice(mDiceMesh, mSpinNum, false);
        }
        if (mGameManager.GetCurrentState() == ChoosePawnState.Instance) {
            // Pawns are disabled before the automatic pick so a late tap cannot also select one.
            DisablePlayerPawns();
            ChoosePawnState.Instance.SelectPawn();
        }
    }

    /*
     *  Disable player's pawn's Button Component so that player can not click on it
     */
    public void DisablePlayerPawns()
    {
        foreach (Pawn mPawn in mPawns)
        {
            mPawn.DisablePawn();
        }
    }

    /*
     * Kills the timer running using Dotween.Kill command using id "Timer"
     */
    public void KillTimer(PlayerProfile playerProfile, bool botMode)
    {
        if(IsMe)
        {
            StopHumanAutoPlayTimer();
        }
        mDiceMesh.transform.parent.gameObject.SetActive(false); //Disables dice
        mAutoPlay = botMode;        //Sets autoplay mode for the player
        // The id "Timer" is shared by every player's timer tween, so this kills all of them. It
        // does not trigger timerEnded.
        DOTween.Kill("Timer");  //Kills the timer
        playerProfile.mTimerImg.fillAmount = 0;
    }

    /*
     * Function to Blink the PlayerYards of the player
     */
    public void Blink()
    {
        // Each branch tags its endless yoyo tween with the yard's colour index, and StopBlink
        // kills by that same id. A colour not listed here does not blink.
        switch (mPlayerYard.color)
        {
            case PlayerColor.RED:
                mPlayerYard.mPlayerYardImg.DOColor(mPlayerYard.mPlayerYardColors.mRedBlinkColor, mPlayerYard.mPlayerYardColors.mBlinkDuration)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetId(mGameManager.LudoGame.mBoard.GetColorIndex((int)mPlayerYard.color));
                break;
            case PlayerColor.GREEN:
                mPlayerYard.mPlayerYardImg.DOColor(mPlayerYard.mPlayerYardColors.mGreenBlinkColor, mPlayerYard.mPlayerYardColors.mBlinkDuration)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetId(mGameManager.LudoGame.mBoard.GetColorIndex((int)mPlayerYard.color));
                break;
            case PlayerColor.YELLOW:
                mPlayerYard.mPlayerYardImg.DOColor(mPlayerYard.mPlayerYardColors.mYellowBlinkColor, mPlayerYard.mPlayerYardColors.mBlinkDuration)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetId(mGameManager.LudoGame.mBoard.GetColorIndex((int)mPlayerYard.color));
                break;


            case PlayerColor.BLUE:
                mPlayerYard.mPlayerYardImg.DOColor(mPlayerYard.mPlayerYardColors.mBlueBlinkCOlor, mPlayerYard.mPlayerYardColors.mBlinkDuration)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetId(mGameManager.LudoGame.mBoard.GetColorIndex((int)mPlayerYard.color));
                break;
        }
    }

    /*
     * Stop the blinking of player yards
     */
    public void StopBlink()
    {
        // This must use the same id as Blink, or the looping tween keeps running after the reset.
        DOTween.Kill(mGameManager.LudoGame.mBoard.GetColorIndex((int)mPlayerYard.color));
        mPlayerYard.ResetPlayerYardColor();
    }

    /*
     * Virtual Function to be called when dice is rolled
     * Called in Waiting for Roll state of all the player type
     */
    public virtual void RollDice(GameObject mDiceMesh, long time)
    {

    }

    /*
     * Returns the boolean value of move possible for the pawn p
     * if n steps only if allowed by the game rules
     */
    public bool IsMovePossibleForPawn(Pawn p, int num)
    {
        return GameManager.LudoGame.mGraph.IsMovePossibleForSteps(p.Tile, num, mPlayerYard.color);
    }

    /*
     * Returns true if all the pawns of player are at end
     * i.e. home
     */
    public bool GameOver()
    {
        // If the list is empty, this returns true. Before Start has run, mPawns is still null.
        bool mGameOver = true;
        foreach (Pawn p in mPawns)
        {
            if(p.Tile.mTileType!=TileType.HOME)
            {
                mGameOver = false;
                break;
            }
        }
        return mGameOver;
    }

    /*
     * Checks if any of the pawn can make a move
     * if n steps allowed by the game rules
     * Returns true if atleast one pawn has a move to make
     */
    public bool IsMovePossibleForAnyPawn(int num)
    {
        // Returns false when there are no pawns.
        foreach (Pawn p in mPawns)
        {
            if(IsMovePossibleForPawn(p, num))
            {
                return true;
            }
        }
        return false;
    }
}
