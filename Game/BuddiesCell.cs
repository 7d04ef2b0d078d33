/*
 * Fills one recycled row of the buddies scroll list from BuddiesLoader.mPlist and loads the avatar
 * asynchronously. It wires the invite button by scene: in the home scene it joins a friends game
 * room, and in the matching scene it posts a game invite for the current room. Notification and
 * Payload form the JSON body of that post.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class BuddiesCell : MonoBehaviour
{
	public GameObject mPlayerName;
	public Image mPlayerImage;
	public Button mInviteButton;
	RtWWW mWww;
	public Color mNormalColor;
	public AudioClip mButtonClick;
	string mFriendId;
	RtWebRequest www;
	/// <summary>
	/// Called with the list index this reused cell must now show; every field and listener is
	/// reset, since the cell may still hold a previous entry.
	/// </summary>
	void ScrollCellIndex (int idx)
	{
		string name = idx.ToString ();
		if (mPlayerName != null) {
			mPlayerName . GetComponent<DynamicTextTeset> () . staticBmpCreated (BuddiesLoader . mPlist [idx] . playerName); }
		if (mPlayerImage != null) {
			// Cancel the image request of the cell's earlier entry before starting a new one.
			if (mWww != null) {
				mWww . cancel ();
			}
			mWww = new RtWWW (BuddiesLoader.mPlist [idx].ImageUrl,
				CreateSpriteFromTexture, this);
			StartCoroutine (mWww . fetchImage ());
		}
		mFriendId = BuddiesLoader . mPlist [idx] . mPlayerId;
		mInviteButton . onClick . RemoveAllListeners ();
		// Any other scene leaves the button with no listener.
		if (SceneManager . GetActiveScene () . name == "HomeScene") {
			mInviteButton.onClick.AddListener (() => {
				ConnectToGameRoom ();
			});
		} else if (SceneManager . GetActiveScene () . name == "PlayerMatchingScene") {
			mInviteButton.onClick.AddListener (() => {
				SendInvitation (idx);
			});
		}
		this . gameObject . name = name;
		// Undoes the disabled look that SendInvitation may have left on this reused cell.
		mInviteButton . interactable = true;
		var colors = mInviteButton . colors;
		colors . normalColor = mNormalColor;
		mInviteButton . colors = colors;
	}

	public void ConnectToGameRoom ()
	{
		GameObject . FindGameObjectWithTag ("ScreenManager") . GetComponent<ScreenManager> () .
		GetOffScreen (GameObject . FindGameObjectWithTag ("BuddiesPanel") . GetComponent<RectTransform> (),false);
		GameData . mGameData . SetGameType (GameType . PlayWithFriends);
		GameObject . FindGameObjectWithTag ("HomeScreenPanel") . GetComponent<HomeScreenPanelManager> () . ConnectToGameRoom ();
	}

	public void SendInvitation (int idx)
	{
		string date = System . DateTime . Now . ToString ();
		Notification mNotification = new Notification ();
		Payload mPayload = new Payload ();

		mNotification . id = mFriendId;
		mPayload . type = "gameInvite";
		mPayload . displayMsg = GameData . mGameData . mPlayerData . mPlayerName + " is inviting to play Cludo";
		mPayload . roomCode = GameRoom . mGameRoom . mName;
		mPayload . largeIcon = GameData . mGameData . mPlayerData . mPlayerImageUrl;
		mPayload . notifTime = date;
		mNotification . payload = mPayload;

		// Passing no callback means the server's reply is not handled.
		www = new RtWebRequest ("http://api.game-backend.example/notifications", null, this);
		StartCoroutine (www . post (JsonUtility . ToJson (mNotification)));
		SoundManager.instance.PlayClip (mButtonClick);
		mInviteButton . interactable = false;
		var colors = mInviteButton . colors;
		// Shows the button as pressed to mark the invite as sent.
		colors . normalColor = colors . pressedColor;
		mInviteButton . colors = colors;
	}

	void OnDisable ()
	{
		if (mWww != null) {
			mWww . cancel ();
		}
	}

	void CreateSpriteFromTexture (Sprite sprite)
	{
		// A null sprite keeps whatever image the cell already shows.
		if (sprite == null) {
			return;
		}
		mPlayerImage . sprite = sprite;

	}

}

[System . Serializable]
public class Notification
{
	public string id;
	public Payload payload;
}

[System . Serializable]
public class Payload
{
	public string type;
	public string displayMsg;
	public string roomCode;
	public string largeIcon;
	public string notifTime;
}
