using UnityEngine;

/// <summary>
/// Plays the game's sounds on its audio sources: effects and emojis only while the player's sound
/// setting is on, background music muted while the music setting is off. One instance is kept
/// across scenes.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource mEffectsSource;
    public AudioSource mEmojiSource;
    public AudioSource mBackgroundSource;
    public AudioClip mDiceRollClip;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        MuteBackgroundAudioSource();
    }

    private bool IsSoundOn()
    {
        return GameData.mGameData == null || GameData.mGameData.mPlayerData.mCludoData.mSettingsData.mSound;
    }

    public void PlayClip(AudioClip clip)
    {
        PlayOn(mEffectsSource, clip);
    }

    public void PlayDiceRollClip()
    {
        PlayOn(mEffectsSource, mDiceRollClip);
    }

    public void PlayEmojiClip(AudioClip clip)
    {
        PlayOn(mEmojiSource, clip);
    }

    private void PlayOn(AudioSource source, AudioClip clip)
    {
        if (clip == null || source == null || !IsSoundOn())
        {
            return;
        }
        source.clip = clip;
        source.Play();
    }

    /// <summary>
    /// Applies the music setting to the background music.
    /// </summary>
    public void MuteBackgroundAudioSource()
    {
        if (mBackgroundSource != null && GameData.mGameData != null)
        {
            mBackgroundSource.mute = !GameData.mGameData.mPlayerData.mCludoData.mSettingsData.mMusic;
        }
    }
}
