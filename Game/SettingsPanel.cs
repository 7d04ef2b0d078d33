/*
 * Mirrors the sound and music toggles into the player's settings data and back. SaveData copies
 * the toggles into GameData, updates the ON/OFF labels and has SoundManager apply the change to
 * the background audio. LoadData sets the toggles from the stored settings. The labels are plain
 * text in English, and in other languages they are RTTextScript keys re-cut from the static text
 * bitmap.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    #region Public Fields

    public Toggle mSounds;

    public Toggle mMusic;

    public GameObject mSoundStatusText;

    public GameObject mMusicStatusText;

    public AudioClip mButtonClick;
    #endregion

    #region Public Methods

    /// <summary>
    /// The click sound plays before the settings change, so it is not affected by the new sound
    /// setting.
    /// </summary>
    public void SaveData()                                                                          //  ONBUTTON onclcik . 
    {
        SoundManager.instance.PlayClip(mButtonClick);
        GameData.mGameData.mPlayerData.mCludoData.mSettingsData.mSound = mSounds.isOn;              //  SoundData Settings . 
        GameData.mGameData.mPlayerData.mCludoData.mSettingsData.mMusic = mMusic.isOn;               //  Music Settings . 
        SetStatusText();
        // Runs after the settings are written, so SoundManager reads the new values.
        SoundManager.instance.MuteBackgroundAudioSource();
    }

    public void LoadData()
    {
        // Setting isOn in code can trigger the toggles' value-changed handlers.
        mSounds.isOn = GameData.mGameData.mPlayerData.mCludoData.mSettingsData.mSound;              //  Load PlayerSettings From Game And Apply {Game Settings} . 
        mMusic.isOn = GameData.mGameData.mPlayerData.mCludoData.mSettingsData.mMusic;
        SetStatusText();
    }

    private void SetStatusText()                                                                    //  Update Status Text . 
    {
        if (LoadPreferences.instance.IsEnglish())
        {
            mSoundStatusText.GetComponent<Text>().text = mSounds.isOn ? "ON" : "OFF";
            mMusicStatusText.GetComponent<Text>().text = mMusic.isOn ? "ON" : "OFF";
        }
        else
        {
            // The keys "on" and "off" must exist in the static bitmap's metadata, or RTTextScript
            // keeps its current image.
            mSoundStatusText.GetComponent<RTTextScript>().key = mSounds.isOn ? "on" : "off";
            mMusicStatusText.GetComponent<RTTextScript>().key = mMusic.isOn ? "on" : "off";
            // Load cuts the new key's sprite only once the static texture has loaded.
            mSoundStatusText.GetComponent<RTTextScript>().Load();
            mMusicStatusText.GetComponent<RTTextScript>().Load();
        }
    }

    #endregion
}
