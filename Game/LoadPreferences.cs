/*
 * Picks the localization file for the device language and asks LocalizationManager to load it. On
 * Awake the component keeps itself as the single shared instance across scene loads. It then reads
 * the user language from the current Android activity through the Java bridge and passes it to
 * LoadPlayerPreferences. Other screens call IsEnglish to choose between plain Text labels and
 * bitmap text.
 */
using UnityEngine;

public class LoadPreferences : MonoBehaviour
{
    #region Public Fields

    /// <summary>
    /// Shared instance read by SettingsPanel and SelectionWindowManager through IsEnglish.
    /// </summary>
    public static LoadPreferences instance;
    /// <summary>
    /// Starts as the English file and only changes in LoadPlayerPreferences.
    /// </summary>
    private string mTextFileName = "localizedText_en.json"; 

    private void Awake()
    {
        // The first copy becomes the shared instance, and any later copy destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        AndroidJavaClass utilsClass = new AndroidJavaClass("com.mw.comm_module.RTUserData");
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        // The activity must provide a getUserLanguage method returning one of the upper-case names
        // compared below.
        var userLanguage = currentActivity.Call<string>("getUserLanguage");              //  Java To LoadPrerefences . 
        LoadPlayerPreferences(userLanguage);
    }

    /// <summary>
    /// Loads the player preferences.
    /// </summary>
    /// <param name="language">Language.</param>
    public void LoadPlayerPreferences(string language)                                              //  string language = ENGLISH && HINDI && TELUGU && MARATHI . 
    {
        // English loads nothing. Any other value, including null or an unlisted language, loads
        // whatever mTextFileName holds, which is the English file unless an earlier call changed
        // it.
        if (!string.Equals(language,"ENGLISH"))
        {
            if(string.Equals(language, "TELUGU"))
            {
                mTextFileName = "localizedText_te.json";

            }else if (string.Equals(language, "HINDI"))
            {
                // For example, "HINDI" selects localizedText_hn.json, which LocalizationManager
                // then reads from streaming assets.
                mTextFileName = "localizedText_hn.json";

            } else if (string.Equals(language, "MARATHI"))
            {
                mTextFileName = "localizedText_ma.json";

            }

            LocalizationManager.instance.LoadLocalizedText(mTextFileName);                       //  Local Manager Load Text . 
        }
    }

    /// <summary>
    /// Determines whether this instance is english.
    /// </summary>
    /// <returns><c>true</c> if this instance is english; otherwise, <c>false</c>.</returns>
    public bool IsEnglish()                                                                     //  Is Game Language ENGLISH . 
    {
        // This is true for English and also for an unlisted language, because both leave the
        // default file name in place.
        if (string.Equals(mTextFileName, "localizedText_en.json"))
        {
            return true;
        }
        return false;
    }
    #endregion
}
