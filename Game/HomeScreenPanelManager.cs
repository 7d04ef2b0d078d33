/*
 * Runs the home screen. The three mode buttons record the chosen game type in GameData.
 * Multiplayer and play-with-friends open a server connection, while single player loads
 * GameSelectionScene directly. A pending connection covers this object with a black-panel activity
 * indicator. The GameRoom connected event subscribes to the room and loads the selection scene;
 * its error event shows the connection-failed panel instead. A stored room invite code starts the
 * friends flow as soon as the screen starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class HomeScreenPanelManager : MonoBehaviour
{
    public Button mPlayWithFriendsButton;
    public Button mMultiPlayerButton;
    public Button mSinglePlayerButton;
    public ActivityIndicator mActivityIndicator;
    public ScreenManager mScreenManager;
    public Animator mAnimator;
    public AudioClip mButtonClick;

    void Start()
    {
        // An invite code present at start skips the buttons and connects as a friends game
        // straight away.
        if (GameData.mGameData.mRoomInviteCode != null)
        {
            ConnectToGameRoom();
            SetGameType(GameType.PlayWithFriends);
        }

        // These handlers sit on the shared GameRoom singleton, so OnDestroy detaches them to keep
        // callbacks from reaching a destroyed panel.
        GameRoom.mGameRoom.StompConnected += ChangeScreen;
        GameRoom.mGameRoom.OnError += ConnectionError;

        mMultiPlayerButton.onClick.AddListener(() => ConnectToGameRoom());
        mMultiPlayerButton.onClick.AddListener(() => SetGameType(GameType.MultiPlayer));
        mMultiPlayerButton.onClick.AddListener(() => SoundManager.instance.PlayClip(mButtonClick));

        mPlayWithFriendsButton.onClick.AddListener(() => ConnectToGameRoom());
        mPlayWithFriendsButton.onClick.AddListener(() => SetGameType(GameType.PlayWithFriends));
        mPlayWithFriendsButton.onClick.AddListener(() => SoundManager.instance.PlayClip(mButtonClick));

        mSinglePlayerButton.onClick.AddListener(() => ChangeScreen("GameSelectionScene"));
        mSinglePlayerButton.onClick.AddListener(() => SetGameType(GameType.SinglePlayer));
        mSinglePlayerButton.onClick.AddListener(() => SoundManager.instance.PlayClip(mButtonClick));
    }

    void OnDestroy()
    {
        GameRoom.mGameRoom.StompConnected -= ChangeScreen;
        GameRoom.mGameRoom.OnError -= ConnectionError;
        mMultiPlayerButton.onClick.RemoveAllListeners();
    }


    public void ConnectToGameRoom()
    {
        GameRoom.mGameRoom.ConnectServer();
        // ChangeScreen(string) stops this indicator on success, and ConnectionError stops it on
        // failure.
        mActivityIndicator.StartActivityIndicatorWithBlackPanel(this.gameObject.transform);
    }

    public void SetGameType(GameType type)
    {
        GameData.mGameData.SetGameType(type);
    }

    /// <summary>
    /// Used once the connection is up: it subscribes on the room, then reuses the scene-change
    /// overload, which also hides the indicator.
    /// </summary>
    public void ChangeScreen()
    {
        GameRoom.mGameRoom.Subscribe();
        ChangeScreen("GameSelectionScene");
    }

    public void ChangeScreen(string scene)
    {
        mActivityIndicator.StopActivityIndicatorWithBlackPanel();
        ChangeScene.ToScreen(scene);
    }

    /// <summary>
    /// Clears the indicator first so the failure panel is not hidden behind the black panel.
    /// </summary>
    public void ConnectionError()
    {
        mActivityIndicator.StopActivityIndicatorWithBlackPanel();
        gameObject.GetComponent<ConnectionFailedPanel>().ShowConnectionFailedPanel("Failed to connect. Please retry later.");
        mScreenManager.OpenPanel(mAnimator);
    }
}
