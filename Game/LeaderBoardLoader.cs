/*
 * Fetches the player's leaderboard as a JSON array over HTTP into the static mPlist, which
 * LeaderBoardCell rows read by index. LoadData clears the list and scroller, shows the activity
 * indicator and starts the request coroutine. DataReceived parses each row, sets the scroller's
 * totalCount and refills from cell 0. Empty or unparsable responses hide the indicator and show a
 * "No results." toast. Disabling clears both list and cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class PlayerLeaderBoardInfo{
	public string playerName;
	public string ImageUrl;
	public int level;
	public int tier;
	public long chips;
    public int rank;
}

public class LeaderBoardLoader : MonoBehaviour 
{
	public LoopVerticalScrollRect mScroller;
    /// <summary>
    /// Static so cells can read rows without a reference to the loader; Awake creates it anew.
    /// </summary>
    public static List<PlayerLeaderBoardInfo> mPlist;
	public ActivityIndicator mActivityIndicator;

	/// <summary>
	/// The latest request, kept so StopFetch can cancel it; it stays null until LoadData first
	/// runs.
	/// </summary>
	RtWebRequest www;

    public void Awake()
    {
        mPlist = new List<PlayerLeaderBoardInfo>();
    }

    void OnDisable(){
		mScroller.ClearCells ();
		mPlist.Clear ();
	}

    public void LoadData()
    {
        
        Debug.Log("Load Data");

        mScroller.ClearCells();
        mActivityIndicator.StartActivityIndicator(this.gameObject.transform);
        mPlist.Clear();
		// The request path carries the player's id and chip count, and DataReceived is the
		// completion callback.
		www = new RtWebRequest (
			"http://api.game-server.example/scores/" + 
			GameData.mGameData.mPlayerData.mPlayerId+ 
			"/tokens/"+
			GameData.mGameData.mPlayerData.mPlayerChips, 
			this.DataReceived,this);
		StartCoroutine(www.fetch());
	}

    public void StopFetch()
    {
		try{
			if (www != null) {
				www.cancel ();
			}
		}catch(Exception e){
		}
	}

	public void DataReceived(string data)
	{
        try { 
            if (String.IsNullOrEmpty(data))
            {
                mActivityIndicator.StopActivityIndicator();
                GameData.mGameData.gameObject.GetComponent<ToastMessage>().showToastOnUiThread("No results.");
                return;
            }
			// Each element must supply name, level, tier, tokens and rank; ImageUrl is left unset.
			var rows = JSON.Parse(data).AsArray;
			for (int i = 0; i < rows.Count; i++)
			{
                PlayerLeaderBoardInfo pi = new PlayerLeaderBoardInfo ();
				pi.playerName = rows[i] ["name"].Value;
				pi.level = rows[i] ["level"].AsInt;
				pi.tier = rows[i] ["tier"].AsInt;
                pi.chips = rows[i] ["tokens"].AsLong;
				pi.rank = rows[i]["rank"].AsInt;
				mPlist.Add(pi);
			}
            // totalCount is set before RefillCells so the scroller requests exactly one index per
            // parsed row.
            mScroller.totalCount = mPlist.Count;
            mScroller.RefillCells(0);
            mActivityIndicator.StopActivityIndicator(); 
		}catch(Exception e){
            mActivityIndicator.StopActivityIndicator();
            GameData.mGameData.gameObject.GetComponent<ToastMessage>().showToastOnUiThread("No results.");
		}
	}
}
