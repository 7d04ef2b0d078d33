/*
 * Opens the Android share sheet with a plain-text message, or the store page for rating the game.
 * The click handler plays a sound and starts a coroutine. After the frame ends, the coroutine
 * builds an ACTION_SEND intent with a subject and text, wraps it in a chooser and starts it from
 * the current Unity activity. When mShareType is ShareRoomCode, the room code on screen is
 * appended to the message.
 */
using UnityEngine;
using System.Collections;

public class ShareAndRate : MonoBehaviour
{
    #region Public Fields

    public UnityEngine.UI.Text roomCode;

    public ShareType mShareType;

    public AudioClip mButtonClick;
    #endregion

    /// <summary>
    /// Sent as the intent's EXTRA_SUBJECT.
    /// </summary>
    private string subject = "Brarerel App";
    private string body = "Brarerel is Terrific.Try playing Game's in Brarerel App. #Brarerel-Cludo https://play.google.com/store/apps/details?id=com.example.boardgame";
    /// <summary>
    /// Joined directly after body. Its leading space and trailing colon separate the body from the
    /// code.
    /// </summary>
    private string privateInvite =" Your Cludo Private Online Multiplayer Code is :";
    
    public void OnAndroidTextSharingClick()
    {
        SoundManager.instance.PlayClip(mButtonClick);
        StartCoroutine(ShareAndroidText());
    }

    private IEnumerator ShareAndroidText()
    {
        // The intent is built only after the current frame has finished.
        yield return new WaitForEndOfFrame();

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Intent setters return the intent itself, so each call is typed as returning an
        // AndroidJavaObject.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);

        if(mShareType == ShareType.ShareRoomCode)
        {
            // For example, a code of ABC12 produces the body, then the invite line, then ABC12,
            // with no other separator.
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body + privateInvite + roomCode.text);
        }
        else
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
        }
        

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // The chooser, titled "Share Via", lets the user pick the receiving app instead of a
        // default one.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);

    }

    public void OniOSTextSharingClick()
    {
    }

    public void RateUs()
    {

        // A market: URI is handled by the device's store app.
        Application.OpenURL("market://details?id=com.example.boardgame");
    }
}
