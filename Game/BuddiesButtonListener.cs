/*
 * Loads the buddies list when ScreenManager reports an activation and stops the fetch on a
 * deactivation, but only while the loader's object is itself active. The handlers are unsubscribed
 * on disable.
 */
using UnityEngine;

public class BuddiesButtonListener: MonoBehaviour
{
	public ScreenManager mScreenManager;
	public BuddiesLoader mBuddiesLoader;
	void OnEnable() {
		mScreenManager.ObjectActivated += LoadData;
		mScreenManager.ObjectDeActivated += StopFetch;
	}
	void OnDisable() {
		mScreenManager.ObjectActivated -= LoadData;
		mScreenManager.ObjectDeActivated -= StopFetch;
	}

	void LoadData ()
	{
		if (mBuddiesLoader.gameObject.activeSelf) {
			mBuddiesLoader . LoadData ();
		}
	}

	void StopFetch ()
	{
		if (mBuddiesLoader.gameObject.activeSelf) {
			mBuddiesLoader . StopFetch ();
		}
	}

}
