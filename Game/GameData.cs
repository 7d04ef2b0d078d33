using System;
using UnityEngine;

/// <summary>
/// The player's saved data and the choices of the current game (type, room entry, room type,
/// invite code). One object tagged "GameData" holds it with a ToastMessage; it is kept across
/// scenes, and a second copy destroys itself.
/// </summary>
public class GameData : MonoBehaviour
{
    public static GameData mGameData;

    /// <summary>
    /// Payout multipliers of the room entry, indexed by rank - 1.
    /// </summary>
    public static float[] twoPlayerWin = new float[] { 2f, 0f };
    public static float[] threePlayerWin = new float[] { 2f, 1f, 0f };
    public static float[] fourPlayerWin = new float[] { 3f, 1f, 0f, 0f };

    private const string PLAYER_DATA_KEY = "PlayerData";

    public PlayerData mPlayerData;
    public GameType mGameType;
    public string mRoomInviteCode;
    public long mRoomEntry;
    public RoomType mRoomType;

    void Awake()
    {
        if (mGameData != null && mGameData != this)
        {
            Destroy(gameObject);
            return;
        }
        mGameData = this;
        DontDestroyOnLoad(gameObject);
        gameObject.tag = Constants.TAG_GAMEDATA;
        if (GetComponent<ToastMessage>() == null)
        {
            gameObject.AddComponent<ToastMessage>();
        }
        LoadPlayerData();
        mRoomInviteCode = GetInviteCodeFromDevice();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Save();
        }
    }

    void OnApplicationQuit()
    {
        Save();
    }

    /// <summary>
    /// Reads the saved player, or makes a guest on the first run. The rdsid is a GUID, so it has
    /// the '-' that GameRoom.getPlayerKey splits on.
    /// </summary>
    private void LoadPlayerData()
    {
        string json = PlayerPrefs.GetString(PLAYER_DATA_KEY, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            mPlayerData = JsonUtility.FromJson<PlayerData>(json);
            return;
        }
        mPlayerData = new PlayerData();
        mPlayerData.mPlayerId = Guid.NewGuid().ToString();
        mPlayerData.mPlayerName = "Guest" + UnityEngine.Random.Range(1000, 10000);
        mPlayerData.mPlayerImageUrl = "http://api.game-backend.example/pictures/" + mPlayerData.mPlayerId;
        Save();
    }

    /// <summary>
    /// The device hands over a room invite code when the game was opened from an invite; none
    /// gives null.
    /// </summary>
    private string GetInviteCodeFromDevice()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        string code = currentActivity.Call<string>("getRoomInviteCode");
        return string.IsNullOrEmpty(code) ? null : code;
    }

    public void SetGameType(GameType type)
    {
        mGameType = type;
    }

    public string getRdsid()
    {
        return mPlayerData.mPlayerId;
    }

    public string getName()
    {
        return mPlayerData.mPlayerName;
    }

    public long getChips()
    {
        return mPlayerData.mPlayerChips;
    }

    /// <summary>
    /// The player data is one record under one key, so each save writes all of it.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString(PLAYER_DATA_KEY, JsonUtility.ToJson(mPlayerData));
        PlayerPrefs.Save();
    }

    public void SaveChips()
    {
        Save();
    }

    public void SaveSp()
    {
        Save();
    }
}
