/*
 * Holds a game's scene references and builds the game when the board raises BoardLoaded.
 * InitPlayers picks a LocalGameManager for single player or a RemoteGameManager otherwise. It then
 * creates the level and VIP managers, takes the manager's players and starts its FSM. Update
 * forwards each frame to that manager, and the class also handles connection errors, quitting, XP
 * gain and level-up bonuses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class LudoGame : MonoBehaviour
{
    public Board mBoard;
    public Graph mGraph;
    public DiceManager mDice;
    public Pointer mPointer;

    public ArrayList mPlayers;
    public GameOver mGameOver;

    public QuitGamePanel QuitGamePanelObject;
    public ConnectionFailedPanel ConnectionFailedPanelObject;
    public AudioClip mPawnSafeClip;
    public AudioClip mPawnHomeClip;
    public AudioClip mGameWinClip;
    public AudioClip mPawnReturnClip;

    private GameManager mGameManager;
    public GameManager GameManager {
        get {
            return mGameManager;
        }
    } 

    public Pointer Pointer
    {
        get
        {
            return mPointer;
        }
    } 
	public ScreenManager mScreenManager;
	public Animator mAnimator;
	public ParticleSystem mHomeParticleSystem;
	public ParticleSystem mWinParticleSystem;
	public ConnectionFailedPanel mConnectionFailedPanel;

	public ChallengeManager mChallengeManager;
	public GameObject mChatButton;
	private LevelManager mLevelManager;
	public LevelManager LevelManager {
		get {
			return mLevelManager;
		}
	}
	private VipTierManager mVipTierManager;

	public VipTierManager VipTierManager {
		get {
			return mVipTierManager;
		}
	}

	public IncrementDisplay mIncrementDisplay;

	
	public UnityEngine.U2D.SpriteAtlas mSpriteAtlas;

	public int mLevelUpChipsBonus;
	public int mLevelUpSpBonus;
	public int mNumberOfPlayers = 1;
	public UnityEngine.UI.Button mBackButton;
    void Start()
    {
		mIncrementDisplay.mXpValue.text = mLevelManager.GetXp ().ToString ();
        mDice.mLudoGame = this;
    }

    void Update()
    {

        if (mGameManager != null)
        {
            mGameManager.Update();
        }


    }

    private void OnEnable()
    {
        mBoard.BoardLoaded += InitPlayers;
        GameRoom.mGameRoom.OnError += ConnectionError;
		QuitGamePanelObject.QuittingGame += QuittingGame;
    }


    private void OnDisable()
    {
        GameRoom.mGameRoom.OnError -= ConnectionError;
        if (mBoard != null)
            mBoard.BoardLoaded -= InitPlayers;
        if (mGameManager != null)
        {
            // Destroying the FSM lets a RemoteGameManager drop its GameRoom event subscriptions.
            mGameManager.DestroyFSM();
        }
		if (QuitGamePanelObject != null) {
			QuitGamePanelObject.QuittingGame -= QuittingGame;	
		}

		if (mLevelManager != null) {
			// LevelIncrement is subscribed in InitPlayers, so it is removed only once the level
			// manager exists.
			mLevelManager.LevelIncrement -= AddLevelUpBonus;
		}
    }

	public void ConnectionError(){
		RTLog.Log ("connection error......................");
		// The panel is shown before the try block, so it appears even if the game manager or
		// current player is missing and the rest throws.
		mConnectionFailedPanel.ShowConnectionFailedPanel ("Disconnected. Please retry later.");
		mScreenManager.OpenPanel (mAnimator);
		mAnimator.GetComponent<UnityEngine.UI.Button> ().interactable = false;
		try {
			if (mGameManager.CurrentPlayer != null) {
				mGameManager.CurrentPlayer.mDice.StopDiceRoll ();
				mGameManager.CurrentPlayer.mDice.DisableButton ();
				mGameManager.CurrentPlayer.mDiceMesh.transform.parent.gameObject.SetActive (false);
				mGameManager.CurrentPlayer.DisablePlayerPawns ();
				mGameManager.CurrentPlayer.KillTimer (mGameManager.CurrentPlayer.mPlayerProfile, false);
			}
			mGameManager.mGameFSM.ChangeState (ReadyState.Instance);
		} catch(System.Exception){
		}
	}

	public void InitPlayers ()
	{
		mPlayers = new ArrayList ();
		if (GameData.mGameData.mGameType == GameType.SinglePlayer) {
			mGameManager = new LocalGameManager (this);
			mChatButton.SetActive (false);
		} else {
			mGameManager = new RemoteGameManager (this);
			mChatButton.SetActive (true);
		}
		mLevelManager = new LevelManager ();
		// The VIP manager must exist before CreatePlayers, which reads LudoGame.VipTierManager to
		// pick the local player's badge.
		mVipTierManager = new VipTierManager ();
		mLevelUpChipsBonus = 0;
		mLevelUpSpBonus = 0;
		// Players are stored before InitFSM because the remote manager's MapColor looks players up
		// in mPlayers, and the local manager's ready coroutine reads mPlayers[0].
		mPlayers = mGameManager.CreatePlayers ();
		mNumberOfPlayers = mPlayers.Count;
        mGameManager.InitFSM ();

		mLevelManager.LevelIncrement += AddLevelUpBonus;
        foreach (Player player in mPlayers)
        {
            player.GameManager = mGameManager;
        }


		// With one player or none, the game goes straight to game over.
		if (mPlayers.Count <= 1) {
			mGameManager.ChangeToGameOverState ();
		}

    }

    public void PlayParticleSystem(ParticleSystem ps)
    {
        // A copy is made under this object, so the given system itself is not played.
        ParticleSystem tempPS = Instantiate(ps, transform);
        tempPS.Play();
    }

	public void ShowGameOver ()
	{
		mGameOver.ShowGameOver (this);
	}

    public int GetRank()
    {
        int count = 0;
		foreach (Player player in mPlayers)
        {
            // Counts finished players; with one player already finished the result is 1.
            if (player.GameOver())
                count++;
        }
        return count;
    }


	public void QuittingGame ()
	{
		// stop the timer
		mChallengeManager.TimerOver ();

		// do the actual job of quitting the game.
		mGameManager.QuittingGame ();

	}

	public void IncreaseXP (int incrementConstant)
	{
		try{
			// Example: incrementConstant 10, level 20 and multiplier 1.5 give 10 - 2 * 1.5 = 7,
			// rounded to two places. Results at or below 0.5 become 0.5, and only constants of 5
			// or more add the VIP XP bonus.
			float deltaXp =(float)System.Math.Round(incrementConstant - (mLevelManager.GetLevel () / 10) * mLevelManager.GetXpMultiplier (),2);
		if (deltaXp <= 0.5f) {
			deltaXp = 0.5f;
		}
		if (incrementConstant < 5) {
			mLevelManager.IncrXp (deltaXp);
		} else {
			mLevelManager.IncrXp (deltaXp + mVipTierManager.GetXPBonusIncrement ());
		}						
		}catch(System.Exception){
		}
		
	}

	public void AddLevelUpBonus ()
	{
		try{
			
		// Bonuses add up over every level gained in this game; InitPlayers resets them to 0. The
		// int casts drop fractions, so 2.7 becomes 2.
		mLevelUpSpBonus += (int)(mVipTierManager.GetVipPerLvlConst () * mVipTierManager.GetVIPIncrementMultiplier ());
		mLevelUpChipsBonus += (int)(mLevelManager.GetLevelUpBonus () * mVipTierManager.GetLevelUpBonusMultiplier ());
		}catch(System.Exception){
		}

	}
	

}
