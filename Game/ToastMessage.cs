using UnityEngine;

/// <summary>
/// Shows an Android toast. Toasts must be made on the Android UI thread, so the call is posted
/// there through the activity.
/// </summary>
public class ToastMessage : MonoBehaviour
{
    private AndroidJavaObject mCurrentActivity;
    private string mToastString;

    public void showToastOnUiThread(string toastString)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mCurrentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        mToastString = toastString;
        mCurrentActivity.Call("runOnUiThread", new AndroidJavaRunnable(ShowToast));
    }

    private void ShowToast()
    {
        AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject toast = toastClass.CallStatic<AndroidJavaObject>("makeText", mCurrentActivity, mToastString, toastClass.GetStatic<int>("LENGTH_SHORT"));
        toast.Call("show");
    }
}
