/*
 * Fetches the player's friends list and fills the static mPlist that BuddiesCell reads by index,
 * then sizes and refills the scroller. An activity indicator covers the wait. Empty replies and
 * parse failures both end in a "No Buddies." toast.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class BuddiesLoader : MonoBehaviour
{
	public LoopVerticalScrollRect mScroller;

	public static List<BuddieInfo> mPlist;

	public ActivityIndicator mActivityIndicator;

	RtWebRequest www;

	public void Awake ()
	{
		mPlist = new List<BuddieInfo> ();
	}

	public void LoadData ()
	{
		mScroller . ClearCells ();
		mActivityIndicator . StartActivityIndicator (gameObject . transform);
		// The list is emptied before each new request, so DataReceived appends to an empty list.
		mPlist . Clear ();
		www = new RtWebRequest ("http://api.game-backend.example/friends/" + GameData . mGameData . mPlayerData . mPlayerId + "?start=0",
			DataReceived, this);
		StartCoroutine (www . fetch ());
	}

	public void StopFetch ()
	{
		try {
			if (www != null) {
				www . cancel ();
			}
		} catch (Exception) {
		}
	}

	void OnDisable ()
	{
		mScroller . ClearCells ();
		mPlist . Clear ();
	}

	public void DataReceived (string data)
	{
		try {
			if (string.IsNullOrEmpty (data)) {
				mActivityIndicator . StopActivityIndicator ();
				GameData . mGameData . GetComponent<ToastMessage> () . showToastOnUiThread ("No Buddies.");
				return;
			}
			JSONArray mBuddies = JSON . Parse (data) . AsArray;
			// An empty array is not an error: a count of 0 leaves an empty list and shows no
			// toast.
			for (int i = 0; i < mBuddies.Count; i++) {
				BuddieInfo info = new BuddieInfo ();
				info . playerName = mBuddies [i] ["socialUser"] ["user"] ["name"] . Value;
				info . ImageUrl = mBuddies [i] ["socialUser"] ["user"] ["imUrl"] . Value;
				info . mPlayerId = mBuddies [i] ["socialUser"] ["user"] ["id"] . Value;
				mPlist . Add (info);
			}
			// Set only after mPlist holds every entry, because refilling makes the cells read
			// mPlist by index.
			mScroller . totalCount = mBuddies . Count;
			mScroller . RefillCells ();
			mActivityIndicator . StopActivityIndicator ();

		} catch (Exception) {
			mActivityIndicator . StopActivityIndicator ();
			GameData . mGameData . GetComponent<ToastMessage> () . showToastOnUiThread ("No Buddies.");
		}
	}
}

public class BuddieInfo
{
	public string playerName;
	public string ImageUrl;
	public string mPlayerId;
}
