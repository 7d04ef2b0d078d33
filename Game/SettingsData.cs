using System;

/// <summary>
/// Sound effects and music switches; both on at first.
/// </summary>
[Serializable]
public class SettingsData
{
    public bool mSound = true;
    public bool mMusic = true;
}
