/*
 * Drives the lobby where players gather before a match. Awake hides everything. Start then picks
 * the two- or four-player layout from the PlayerCount preference, fetches the local player's
 * picture and seats players already in the room. Join and leave events from the GameRoom singleton
 * fill or clear opponent slots, and in friend rooms they also show or hide Play. The move-to-room
 * event plays effects, then after two seconds takes the entry fee and loads GameScene. Handlers
 * are attached in OnEnable and removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerMatchingSceneManager : MonoBehaviour {

    public GameObject mTwoPlayersWindow;
    public GameObject mFourPlayersWindow;

    public GameObject mGoldChest;

    public GameObject mPlayerName_2;
    public GameObject mPlayerName_4;

    public Image mPlayerImage_2;
    public Image mPlayerImage_4;

    public EchoEffect mPlayerCoinEffect_2;
    public EchoEffect mPlayerCoinEffect_4;

    /// <summary>
    /// Opponent slots that AddPlayer fills in order; Start replaces this list with
    /// mOpponentPanel2Players in a two-player room.
    /// </summary>
    public List<LoopPlayerProfiles> mOpponentPanel;
    public List<LoopPlayerProfiles> mOpponentPanel2Players;

    public Button mPlayButton;
    public Button mBackButton;

    public QuitGamePanel mQuitGamePanel;
    public ConnectionFailedPanel mConnectionFailedPanel;

    public ScreenManager mScreenManager;

    public Animator mAnimator;

    public AudioClip mButtonClick;
    public AudioClip mEffectsClip;

    public ActivityIndicator mActivityIndicator;

    /// <summary>
    /// Fetch of the local player's picture; OnDisable cancels it if one was started.
    /// </summary>
    private RtWWW mWww;

    public GameObject mRoomInviteObject;
    public Text mRoomCode;

    void OnEnable() {
        GameRoom.mGameRoom.MoveToGameRoom += StartParticleEffects;

        GameRoom.mGameRoom.OnError += ConnectionError;
        GameRoom.mGameRoom.PlayerAdded += AddPlayer;
        GameRoom.mGameRoom.PlayerDeleted += DelPlayer;
        mQuitGamePanel.QuittingGame += QuitGame;
    }

    void OnDisable()
    {
        GameRoom.mGameRoom.MoveToGameRoom -= StartParticleEffects;

        GameRoom.mGameRoom.OnError -= ConnectionError;
        GameRoom.mGameRoom.PlayerAdded -= AddPlayer;
        GameRoom.mGameRoom.PlayerDeleted -= DelPlayer;
        mQuitGamePanel.QuittingGame -= QuitGame;
        if(mWww != null) {
            mWww.cancel();
        }
    }

    /// <summary>
    /// Raised by the room on error: shows the disconnect message, opens the modal through its
    /// Animator and makes the Button on that Animator's object non-interactable.
    /// </summary>
    public void ConnectionError()
    {
        mConnectionFailedPanel.ShowConnectionFailedPanel("Disconnected. Please retry later.");
        mScreenManager.OpenPanel(mAnimator);
        mAnimator.GetComponent<Button>().interactable = false;
    }

    void Awake()
    {
        mTwoPlayersWindow.SetActive(false);
        mFourPlayersWindow.SetActive(false);
        mGoldChest.SetActive(false);

        mPlayButton.gameObject.SetActive(false);
        mBackButton.gameObject.SetActive(false);

        // Only friend rooms get a Back button and a Play handler; the Play button stays hidden
        // until AddPlayer reveals it for the room's creator.
        if(GameData.mGameData.mGameType == GameType.PlayWithFriends) {
            mBackButton.gameObject.SetActive(true);
            // Play sends the start request and covers this screen with a busy indicator, which
            // StartParticleEffects removes.
            mPlayButton.onClick.AddListener(() => {
                GameRoom.mGameRoom.SendStartMessage();
                SoundManager.instance.PlayClip(mButtonClick);
                mActivityIndicator.StartActivityIndicatorWithBlackPanel(gameObject.transform);
            });
        }
    }

	// Use this for initialization
	void Start () {
        // GetInt returns 0 for a missing key, so any count other than 2, including none saved,
        // gives the four-player layout.
        if(PlayerPrefs.GetInt("PlayerCount") == 2) {
            mPlayerCoinEffect_2.gameObject.SetActive(false);
            mOpponentPanel = mOpponentPanel2Players;
            mPlayerName_2.GetComponent<DynamicTextTeset>().staticBmpCreated(GameData.mGameData.mPlayerData.mPlayerName);
            // The fetch runs as a coroutine on this component and hands its Sprite to
            // CreateSpriteFromTexture.
            mWww = new RtWWW(GameData.mGameData.mPlayerData.mPlayerImageUrl, CreateSpriteFromTexture, this);
            StartCoroutine(mWww.fetchImage());
            mTwoPlayersWindow.SetActive(true);
        } else {
            mPlayerCoinEffect_4.gameObject.SetActive(false);
            mPlayerName_4.GetComponent<DynamicTextTeset>().staticBmpCreated(GameData.mGameData.mPlayerData.mPlayerName);
            mWww = new RtWWW(GameData.mGameData.mPlayerData.mPlayerImageUrl, CreateSpriteFromTexture, this);
            StartCoroutine(mWww.fetchImage());
            mFourPlayersWindow.SetActive(true);
        }

        // Public rooms hide the invite object; friend rooms show it with the room's name as the
        // code; other game types leave it as it is.
        if(GameData.mGameData.mGameType == GameType.MultiPlayer) {
            mRoomInviteObject.SetActive(false);
        } else if(GameData.mGameData.mGameType == GameType.PlayWithFriends) {
            mRoomInviteObject.SetActive(true);
            mRoomCode.text = GameRoom.mGameRoom.mName;
        }

        StartCoroutine(AddJoinedPlayers());

    }

    private void CreateSpriteFromTexture(Sprite sprite)
    {
        // A null sprite leaves the current picture in place; as in Start, the layout is chosen
        // again from PlayerCount.
        if(sprite == null) {

            return;
        }
        if(PlayerPrefs.GetInt("PlayerCount") == 2) {
            mPlayerImage_2.sprite = sprite;
        } else {
            mPlayerImage_4.sprite = sprite;
        }
    }

    public void DeductRoomCost()
    {
        GameData.mGameData.mPlayerData.mPlayerChips -= GameData.mGameData.mRoomEntry;
        GameData.mGameData.SaveChips();
    }

    public void StartParticleEffects()
    {
        mActivityIndicator.StopActivityIndicatorWithBlackPanel();
        mGoldChest.SetActive(true);
        SoundManager.instance.PlayClip(mEffectsClip);
        if(PlayerPrefs.GetInt("PlayerCount") == 2) {
            mPlayerCoinEffect_2.gameObject.SetActive(true);
            StartCoroutine(mPlayerCoinEffect_2.StartAnimation());
        } else {
            mPlayerCoinEffect_4.gameObject.SetActive(true);
            StartCoroutine(mPlayerCoinEffect_4.StartAnimation());
        }
        StartCoroutine(OpenGame());
    }

    public IEnumerator OpenGame()
    {
        yield return new WaitForSeconds(2.0f);
        // If the room dropped during the two-second wait, nothing is charged and GameScene is not
        // loaded.
        if(!GameRoom.mGameRoom.mGameRoomConnected) {
            yield break;
        }

        // The fee of a public or friend room is taken only just before GameScene loads.
        if(GameData.mGameData.mGameType == GameType.MultiPlayer || GameData.mGameData.mGameType == GameType.PlayWithFriends) {
            DeductRoomCost();
        }
        ChangeScene.ToScreen("GameScene");
        yield return null;
    }

    public IEnumerator AddJoinedPlayers()
    {
        yield return new WaitForEndOfFrame();
        string rdsid = GameData.mGameData.getRdsid();
        int addedCount = 0;
        // Every player already in the room except the local one, matched by rdsid, is seated
        // first; only then is the room's message queue processed, so queued joins and leaves apply
        // on top of these seats.
        for(int itr = 0; itr < GameRoom.mGameRoom.mPlayerInfos.Count; itr++) {
            PlayerInfo pInfo = GameRoom.mGameRoom.mPlayerInfos[itr];
            if(pInfo.rdsid == rdsid)
                continue;
            AddPlayer(pInfo);
            addedCount++;
        }
        StartCoroutine(GameRoom.mGameRoom.ProcessMessageQueue());
    }

    public void QuitGame()
    {
        GameRoom.mGameRoom.StartGameRoomDisconnection();
    }

    public void AddPlayer(PlayerInfo pinfo)
    {
        // Takes the first slot whose isFilled is false. For example, with slots [filled, empty,
        // empty] the player goes into the second; if every slot is filled the player is not shown.
        for(int itr = 0; itr < mOpponentPanel.Count; itr++) {
            if(mOpponentPanel[itr].isFilled == false) {
                mOpponentPanel[itr].SetPlayerDetails(pinfo);
                if(mOpponentPanel[itr].AddButton != null) {
                    mOpponentPanel[itr].AddButton.gameObject.SetActive(false);
                }
                if(GameData.mGameData.mGameType == GameType.PlayWithFriends) {
                    if(GameData.mGameData.mRoomType == RoomType.Create) {
                        mPlayButton.gameObject.SetActive(true);
                    }
                    // With four players in the room, Play is hidden and the start request is sent
                    // automatically.
                    if(GameRoom.mGameRoom.mPlayerInfos.Count == 4) {
                        mPlayButton.gameObject.SetActive(false);
                        GameRoom.mGameRoom.SendStartMessage();
                    }
                }
                break;
            }
        }
    }

    public void DelPlayer(string rdsid)
    {
        // Leaves are handled only in friend rooms: every slot whose rdsid matches is cleared and
        // its Add button is shown again.
        if(GameData.mGameData.mGameType == GameType.PlayWithFriends) {
            for(int itr = 0; itr < mOpponentPanel.Count; itr++) {
                if(mOpponentPanel[itr].rdsid == rdsid) {
                    mOpponentPanel[itr].ResetPlayerDetails();
                    if(mOpponentPanel[itr].AddButton != null) {
                        mOpponentPanel[itr].AddButton.gameObject.SetActive(true);
                    }
                }
            }
            // With one player left in the room, Play is hidden again.
            if(GameRoom.mGameRoom.mPlayerInfos.Count == 1) {
                mPlayButton.gameObject.SetActive(false);
            }
        }
    }
}
