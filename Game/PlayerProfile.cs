/*
 * Drives one player's side-panel UI. It fills a detail panel from the player's data, downloads an
 * avatar from a URL and shows chat text or emoji bubbles for a fixed time. A new message first
 * stops the tracked Message coroutine and then starts another. After mMessageDisplayTime, Message
 * hides both bubbles, resets the emoji animation and clears the handle. OnDisable cancels any
 * avatar download still running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/**
 * @class PlayerProfile
 * All UI elements and details for the player profile
 * Attached on a ui element on the player's side in game scene
 **/
public class PlayerProfile : MonoBehaviour {

    public PlayerColor mPlayerProfileColor;
    public GameObject mDice;
    public GameObject mPlayerName;
    public Image mPlayerBadge;
    public Image mPlayerImage;
    public Image mTimerImg;
    public Text mChipvalue;
    /// <summary>
    /// Seconds a chat or emoji bubble stays visible before Message hides it.
    /// </summary>
    public float mMessageDisplayTime = 5f;
    public GameObject mChatMessage;
    public GameObject mEmojiMessage;
    public ChatPanel mChatPanel;
    public Animator mAnimator;
    /// <summary>
    /// Held so OnDisable can cancel a download still in progress; each LoadPlayerImage call
    /// replaces it.
    /// </summary>
    RtWWW mWww;
    public PlayerProfilePanel mPlayerProfilePanel;
    public PlayerInfo mPlayerInfo;
    /// <summary>
    /// Handle of the running Message coroutine, null when none is active.
    /// </summary>
    Coroutine mChatMsgCoroutine;
    public GameObject mBotImage;

    public void DisplayPanel()
    {
        // In single-player games this method does nothing.
        if (GameData.mGameData.mGameType != GameType.SinglePlayer)
        {
            mPlayerProfilePanel.GetOnScreen();
            mPlayerProfilePanel.mPlayerName.GetComponent<DynamicTextTeset>().staticBmpCreated(mPlayerInfo.playerName, true);
            mPlayerProfilePanel.mPlayerImage.sprite = mPlayerImage.sprite;
            mPlayerProfilePanel.mPlayerChips.text = mPlayerInfo.chips.ToString();
            mPlayerProfilePanel.mPlayerBadge.sprite = mPlayerBadge.sprite;
            // Slider value is xp scaled by 100; for example xp 45 gives 0.45.
            mPlayerProfilePanel.mXp.value = mPlayerInfo.xp / 100f;
            mPlayerProfilePanel.mLevel.text = mPlayerInfo.level.ToString();
            mPlayerProfilePanel.mPawnCaptured.text = mPlayerInfo.mPawnCaptured.ToString();
            mPlayerProfilePanel.mWinsVsComputer.text = mPlayerInfo.mWinsVsComputer.ToString();
            mPlayerProfilePanel.mWinsVsMultiplayer.text = mPlayerInfo.mWinsVsMultiplayer.ToString();
        }
    }

    private void OnDisable()
    {
        if (mWww != null)
        {
            mWww.cancel();
        }
    }

    public void LoadPlayerImage(string Url)
    {
        mWww = new RtWWW(Url, SetPlayerImage, this);
        StartCoroutine(mWww.fetchImage());
    }

    public void SetPlayerImage(Sprite sprite)
    {
        // A failed or empty fetch leaves the current avatar in place.
        if (sprite == null)
        {
            return;
        }
        mPlayerImage.sprite = sprite;
    }

    public void DisplayMessage(string msgType, int id, bool isMe)
    {
        if (mChatMsgCoroutine != null)
        {
            // A stopped coroutine skips its hide step, but the new one deactivates both bubbles
            // after its own wait.
            StopCoroutine(mChatMsgCoroutine);
        }
        mChatMsgCoroutine = StartCoroutine(Message(msgType, id, isMe));

    }

    public IEnumerator Message(string type, int id, bool isMe)
    {
        // Errors while showing a message are logged, so the wait and hide steps still run.
        try
        {
            if (isMe)
            {
                // Called with false while the local player's own message shows, and with true once
                // it is hidden.
                mChatPanel.HideChatButton(false);
            }
            Debug.Log("RTTextScript:" + id);
            if (type == "text")
            {
                mChatMessage.SetActive(true);
                try
                {
                    // Text is copied from the chat panel's preset entry at index id; the inner
                    // catch lets the localisation step still run if this fails.
                    mChatMessage.GetComponentInChildren<Text>().text = mChatPanel.mChatMessages[id].GetComponentInChildren<Text>().text;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("chat error" + e.Message);
                }

                // For languages other than English the localisation key is copied and reloaded,
                // replacing the copied text.
                if (!LoadPreferences.instance.IsEnglish())
                {
                    mChatMessage.GetComponentInChildren<RTTextScript>().key = mChatPanel.mChatMessages[id].GetComponentInChildren<RTTextScript>().key;
                    mChatMessage.GetComponentInChildren<RTTextScript>().Load();
                }


            }
            else if (type == "emoji")
            {
                mEmojiMessage.SetActive(true);
                SoundManager.instance.PlayEmojiClip(mChatPanel.mEmojiAudioClip[id]);
                // The Animator's "Id" integer selects the emoji animation; the cleanup sets it
                // back to -1.
                mAnimator.SetInteger("Id", id);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("chat error" + ex.Message);
        }


        // The yield sits outside the try blocks because C# does not allow yield return inside a
        // try that has a catch.
        yield return new WaitForSeconds(mMessageDisplayTime);

        try
        {
            mAnimator.SetInteger("Id", -1);
            mChatMessage.SetActive(false);
            mEmojiMessage.SetActive(false);
            if (isMe)
            {
                mChatPanel.HideChatButton(true);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("chat error 2" + ex.Message);
        }

        // Cleared so the next DisplayMessage sees no coroutine to stop.
        mChatMsgCoroutine = null;
    }
}
