/*
 * Runs the room selection screen for multiplayer, play-with-friends and single-player modes. Awake
 * reads the game type from GameData, shows the matching windows and binds the play button to the
 * matching action. The entry cost is chosen from mRoomCost by index with the arrow buttons, and
 * the win label shows that cost times a multiplier. Join and create first check the player's
 * chips, record the entry in GameData, send a join request through GameRoom and start the activity
 * indicator. GameRoom events then stop the indicator: JoinedRoom moves to the next scene,
 * RoomNotFound shows a toast and OnError opens the failure panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelectionWindowManager : MonoBehaviour
{

    #region Public Fields
    public GameObject mGameRoomWindow;

    public GameObject mPlayWithFriendsWindow;

    public GameObject mSelectPlayersWindow;
    
    public GameObject mCreateRoomPanel;

    public GameObject mJoinRoomPanel;

    public InputField mJoinRoomCode;

    public Button mPlayButton;

    public Text mRoomEntryText;

    public Text mCreateRoomEntryText;

    public Text mRoomWinText;

    public ActivityIndicator mActivityIndicator;

    /// <summary>
    /// Entry costs ordered for the arrow buttons. Multiplayer and play-with-friends modes read
    /// element 0 in Awake, so the list must not be empty in those modes.
    /// </summary>
    public List<long> mRoomCost;

    public List<Color> mRoomColor;

    public QuitGamePanel mQuitGamePanel;

    public ConnectionFailedPanel mConnectionFailedPanel;

    public ScreenManager mScreenManager;

    public Toggle mCreateToggle;

    public Toggle mJoinToggle;
    #endregion

    #region Private Fields
    /// <summary>
    /// Position in mRoomCost, kept between 0 and Count-1 by IncreaseRoomCost and DecreaseRoomCost.
    /// </summary>
    private int index;
    #endregion

    #region Private Methods
    private void OnEnable()
    {
        // These handlers are attached only while the screen is enabled, so events raised while it
        // is disabled are not handled here.
        GameRoom.mGameRoom.JoinedRoom += ChangeScreen;                                                     //  While opening a new screen .
        GameRoom.mGameRoom.OnError += ConnectionError;                                                     //  Show Screen To Retry Later . 
        GameRoom.mGameRoom.RoomNotFound += InvalidRoom;                                                    //  Show Invalid Room Message .
        mQuitGamePanel.QuittingGame += QuitGame;                                                           
    }

    private void OnDisable()
    {
        GameRoom.mGameRoom.JoinedRoom -= ChangeScreen;
        GameRoom.mGameRoom.OnError -= ConnectionError;
        GameRoom.mGameRoom.RoomNotFound -= InvalidRoom;
        mQuitGamePanel.QuittingGame -= QuitGame;

    }
    #endregion

    #region Public Methods

    public Animator mAnimator;

    public GameObject mCreateText;

    public GameObject mJoinText;

    public Color mHighlightedColor;

    public Color mNormalColor;

    public AudioClip mButtonClick;

    public void ConnectionError()
    {
        // This does not stop the activity indicator started by the send methods.
        mConnectionFailedPanel.ShowConnectionFailedPanel("Disconnected. Please retry later.");
        mScreenManager.OpenPanel(mAnimator);
        // The panel's Button is disabled after it opens.
        mAnimator.GetComponent<Button>().interactable = false;
    }

    public RTTextScript mPlaceHolderRTText;

    public void ChangeText()
    {
        com.rt.androidunityplugintext.TextLibHelper.instance.handleImage();
    }

    private void Awake()
    {
        // Clearing the listeners first leaves exactly one play action, the one added for the
        // current mode.
        mPlayButton.onClick.RemoveAllListeners();
        index = 0;
        if (GameData.mGameData.mGameType == GameType.MultiPlayer)   //   Multiplayer Window .
        {
            mSelectPlayersWindow.SetActive(true);
            mGameRoomWindow.SetActive(true);
            mPlayWithFriendsWindow.SetActive(false);
            mRoomEntryText.text = mRoomCost[index].ToString();
            GetWinAmount();
            mPlayButton.onClick.AddListener(() =>
            {
                SendJoinMessage();
                SoundManager.instance.PlayClip(mButtonClick);
            });
        }
        else if (GameData.mGameData.mGameType == GameType.PlayWithFriends)
        {
            mSelectPlayersWindow.SetActive(false);
            mGameRoomWindow.SetActive(false);
            mPlayWithFriendsWindow.SetActive(true);
            // Redirects the entry label to the create-room text, so IncreaseRoomCost and
            // DecreaseRoomCost update that label in this mode. No win amount is shown here.
            mRoomEntryText = mCreateRoomEntryText;
            mRoomEntryText.text = mRoomCost[index].ToString();
            mPlayButton.onClick.AddListener(() =>
            {
                SendCreateRoomMessage();
                SoundManager.instance.PlayClip(mButtonClick);
            });

        }
        else
        {
            // Any other game type, such as single player, shows only the player selection window,
            // and Play loads GameScene directly.
            mSelectPlayersWindow.SetActive(true);
            mGameRoomWindow.SetActive(false);
            mPlayWithFriendsWindow.SetActive(false);
            mPlayButton.onClick.AddListener(() =>
            {
                ChangeScreen("GameScene");
                SoundManager.instance.PlayClip(mButtonClick);
            });
        }

    }

    private void Start()
    {
        // An invite opens the join panel with the code filled in. The code is cleared so it is
        // used only once. SendCreateRoomMessage then sees the join panel active, so
        // getPrivateRoomCode sends the code as a Join request.
        if(GameData.mGameData.mRoomInviteCode != null)
        {
            mJoinToggle.isOn =true;
            mJoinRoomCode.text = GameData.mGameData.mRoomInviteCode;
            JoinRoom();
            GameData.mGameData.mRoomInviteCode = null;
            SendCreateRoomMessage();
        }
        else
        {
            // Without an invite, the screen opens on the create-room panel.
            CreateRoom();
        }
    }

    public void QuitGame()
    {
        // Only online modes hold a connection that needs closing.
        if (GameData.mGameData.mGameType != GameType.SinglePlayer)
        {
            GameRoom.mGameRoom.StartStompDisconnection();
        }
    }

    public void ChangeScreen(string scene)                                                                 //  Multiplayer To Select Rooms .
    {
        if (GameData.mGameData.mGameType == GameType.PlayWithFriends)                                      //  InCase OF  PlayWithFriends .
        {
            // Play-with-friends checks the entry against the player's chips again before leaving
            // the screen. For example, an entry of 500 with 300 chips shows a toast, clears the
            // joined players and keeps the screen open.
            if (GameData.mGameData.mRoomEntry <= GameData.mGameData.mPlayerData.mPlayerChips)
            {
                mActivityIndicator.StopActivityIndicatorWithBlackPanel();
                ChangeScene.ToScreen(scene);
            }
            else
            {
                mActivityIndicator.StopActivityIndicatorWithBlackPanel();
                GameRoom.mGameRoom.mPlayerInfos.Clear();
                GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("You Don't Have Enough Chips To Join This Room.");
            }
        }
        else
        {
            mActivityIndicator.StopActivityIndicatorWithBlackPanel();
            ChangeScene.ToScreen(scene);                                                                    //  Open New Scene .
        }
    }

    public string getPrivateRoomCode()
    {
        // Besides returning the code, this records in GameData whether the request creates or
        // joins a room.
        if (mJoinRoomPanel.activeSelf)                                                                      //  If Join Panel Is Active . 
        {
            GameData.mGameData.mRoomType = RoomType.Join;                                                  //  Join Existing Room .
            return mJoinRoomCode.text;
        }
        GameData.mGameData.mRoomType = RoomType.Create;                                                   //  Create New Room .
        return string.Empty;
    }

    public void SendJoinMessage()
    {
        // A cost equal to the chip count is allowed. For example, with 1000 chips an entry of 1000
        // can be joined but 2000 cannot.
        if (mRoomCost[index] <= GameData.mGameData.mPlayerData.mPlayerChips)
        {
            GameData.mGameData.mRoomEntry = mRoomCost[index];
            // The entry is deducted by PlayerMatchingSceneManager when the game starts, so a join
            // that fails costs nothing.
            // The last saved PlayerCount picks between a 4-player room and a 2-player room; any
            // value other than 4 counts as 2.
            GameRoom.mGameRoom.SendJoinMessage(mRoomCost[index], (PlayerPrefs.GetInt("PlayerCount") == 4), false);
            // The indicator stays up until ChangeScreen or InvalidRoom stops it.
            mActivityIndicator.StartActivityIndicatorWithBlackPanel(this.gameObject.transform);             //  Call Activity Indicator Handler . 
        }
        else
        {
            GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("Not Enough Chips.");
        }
    }

    public void SendCreateRoomMessage()
    {
        // Same chip check as SendJoinMessage.
        if (mRoomCost[index] <= GameData.mGameData.mPlayerData.mPlayerChips)
        {
            GameData.mGameData.mRoomEntry = mRoomCost[index];
            // Saving 4 makes later GetWinAmount and SendJoinMessage calls use the 4-player rules
            // too.
            PlayerPrefs.SetInt("PlayerCount", 4);
            // The room code comes from getPrivateRoomCode, so an empty code means create and a
            // typed code means join.
            GameRoom.mGameRoom.SendJoinMessage(getPrivateRoomCode(), mRoomCost[index], true, true);            // Private Room . 
            mActivityIndicator.StartActivityIndicatorWithBlackPanel(this.gameObject.transform);             //  Call Activity Indicator Handler . 
        }
        else
        {
            GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("Not Enough Chips To Create Room.");
        }
    }

    public void IncreaseRoomCost()                                                                              //  Button Event Listener . ArrowUp .
    {
        SoundManager.instance.PlayClip(mButtonClick);
        // The click sound plays even at the ends of the list. For example, with 3 costs and index
        // 2, Up changes nothing.
        if ((index + 1) < mRoomCost.Count)
        {
            mRoomEntryText.text = mRoomCost[++index].ToString();                                                //  RoomCost to be displayed . 
            GetWinAmount();
        }
    }

    public void DecreaseRoomCost()                                                                              //  Button Event Listener . ArrowDown . 
    {
        SoundManager.instance.PlayClip(mButtonClick);
        // Down at index 0 leaves the cost unchanged.
        if ((index - 1) >= 0)
        {
            mRoomEntryText.text = mRoomCost[--index].ToString();                                                //  RoomCost to be displayed .
            GetWinAmount();
        }
    }

    public void GetWinAmount()                                                                                  //  Multiply With Respected Winnings and Price .
    {
        // With a saved count of 2 or 4, the win equals the cost times element 0 of the matching
        // GameData array. Any other value, including an unset 0, leaves the label as it was.
        if (PlayerPrefs.GetInt("PlayerCount") == 2) 
        {
            mRoomWinText.text = ((mRoomCost[index]) * GameData.twoPlayerWin[0]).ToString();
        }
        else if(PlayerPrefs.GetInt("PlayerCount") == 4)
        {
            mRoomWinText.text = ((mRoomCost[index]) * GameData.fourPlayerWin[0]).ToString();
        }
    }

    public void PlayWithFriendsToggle()                                                                         //  Create Or Join Room .
    {
        SoundManager.instance.PlayClip(mButtonClick);
        // The join toggle alone decides which panel is shown.
        if (mJoinToggle.isOn)
        {
            JoinRoom();
        }
        else
        {
            CreateRoom();
        }
    }

    public void CreateRoom()                                                                                    //  OnValue Changed Event . 
    {
        mJoinRoomPanel.SetActive(false);
        mCreateRoomPanel.SetActive(true);

        // In English the labels are Text components. Otherwise RTTextScript may have replaced them
        // with Images, so the Image colours are changed instead, and only when the create label
        // has an Image.
        if (LoadPreferences.instance.IsEnglish())
        {
            mCreateText.GetComponent<Text>().color = mHighlightedColor;
            mJoinText.GetComponent<Text>().color = mNormalColor;
        }
        else
        {
            if (mCreateText.GetComponent<Image>() != null)
            {
                mCreateText.GetComponent<Image>().color = mHighlightedColor;
                mJoinText.GetComponent<Image>().color = mNormalColor;
            }
        }
    }

    public void DeductRoomCost()                                                                                //  Playerchips - mRoomEntry . 
    {
        // Subtracts the entry recorded by the send methods and saves the new total.
        GameData.mGameData.mPlayerData.mPlayerChips -= GameData.mGameData.mRoomEntry;
        GameData.mGameData.SaveChips();
    }

    public void JoinRoom()                                                                                      // OnValue Changed Event .
    {
        mJoinRoomPanel.SetActive(true);
        mCreateRoomPanel.SetActive(false);

        if (LoadPreferences.instance.IsEnglish())
        {
            mCreateText.GetComponent<Text>().color = mNormalColor;
            mJoinText.GetComponent<Text>().color = mHighlightedColor;
        }
        else
        {
            if (mCreateText.GetComponent<Image>() != null)
            {
                mCreateText.GetComponent<Image>().color = mNormalColor;
                mJoinText.GetComponent<Image>().color = mHighlightedColor;
            }
           
        }
    }

    public void InvalidRoom()                                                                                   // Subscribed to RoomNotFound(Action) .
    {
        // Stops the indicator started when the invalid code was sent.
        mActivityIndicator.StopActivityIndicatorWithBlackPanel();
        GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("ROOM CODE INVALID / EXPIRED");
    }

    public void PlaceHolderHandler()                                                                            //  Placeholder Image . 
    {
        // Only non-English screens use an image placeholder, which is shown while the code field
        // is empty. In English this does nothing.
        if (!LoadPreferences.instance.IsEnglish())
        {
            if (mJoinRoomCode.text == string.Empty)
            {
                mPlaceHolderRTText.gameObject.GetComponent<Image>().enabled = true;
            }
            else
            {
                mPlaceHolderRTText.gameObject.GetComponent<Image>().enabled = false;
            }
        }
    }
   
    #endregion
}
