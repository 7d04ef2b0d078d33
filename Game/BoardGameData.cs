using System;

/// <summary>
/// The board game's own counts and settings inside the player's record.
/// </summary>
[Serializable]
public class BoardGameData
{
    public int mPawnCaptured;
    public int mWinsVsComputer;
    public int mWinsVsMultiplayer;
    public SettingsData mSettingsData = new SettingsData();
}
