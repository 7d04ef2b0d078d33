using System;

/// <summary>
/// The player's saved record; a new one is a guest at level 1, tier 1.
/// </summary>
[Serializable]
public class PlayerData
{
    public string mPlayerId;
    public string mPlayerName;
    public string mPlayerImageUrl;
    public long mPlayerChips = 5000;
    public int mPlayerLevel = 1;
    public float mPlayerXp;
    public int mPlayerTier = 1;
    public long mPlayerSp;
    public BoardGameData mCludoData = new BoardGameData();
}
