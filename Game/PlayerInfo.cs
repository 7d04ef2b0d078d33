/// <summary>
/// Serializable record of one player's name, image, level, tier, chips, XP, rdsid and win counts.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
	public string playerName;
	public string ImageUrl;
	public int level;
	public int tier;
	public long chips;
	public float xp;
	public string rdsid ;
	public int mPawnCaptured;
	public int mWinsVsComputer;
	public int mWinsVsMultiplayer;

}
