/*
 * Sends chat text and emoji picks to the shared GameRoom by message id, tagged "text" or "emoji".
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatPanel : MonoBehaviour {
    public GameObject mChatButton;
    public GameObject[] mChatMessages;
    public Image[] mAnimoji;
    public AudioClip[] mEmojiAudioClip;

    void Awake() {
        HideChatButton(true);
    }   
    public void SendChatMessage(int mMessageId) {
        GameRoom.mGameRoom.SendChatMessage("text", mMessageId);
    }
    public void SendEmojiMessage(int mMessageId){
        GameRoom.mGameRoom.SendChatMessage("emoji", mMessageId);
    }
    /// <summary>
    /// A true argument shows the button, and Awake passes true.
    /// </summary>
    public void HideChatButton(bool show)
    {
        mChatButton.SetActive(show);
    }

    
}
