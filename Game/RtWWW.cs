/*
 * Downloads an image with WWW and passes a Sprite to the callback. On error it retries by starting
 * a fresh coroutine on the given MonoBehaviour, and after the last failed attempt the callback
 * receives null. Cancel clears the callback and behaviour, so a late result is dropped and no
 * retry starts.
 */
using UnityEngine;
using System.Collections;

public class RtWWW
{
	string mUrl;
	System.Action<Sprite> mCallback;
	MonoBehaviour mBehavior;
	public readonly int RETRY_COUNT = 3;
	int count = 1;

	public RtWWW(string url, System.Action<Sprite> callback, MonoBehaviour behavior)
	{
		mUrl = url;
		mCallback = callback;
		mBehavior = behavior;
	}

	public IEnumerator fetchImage()
	{
		WWW www = new WWW(mUrl);
		while(!www.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(www.error)) {
			// count starts at 1, so with RETRY_COUNT 3 there are three attempts in total before
			// null is reported.
			if (count < RETRY_COUNT) {
				count++;
				if(mBehavior != null) {
					mBehavior.StartCoroutine(fetchImage());
				}
			} else {
				if (mCallback != null) {
					mCallback(null);
				}
			}
		}else {
			if(mCallback != null) {
				Texture2D tex = new Texture2D(1, 1);
				www.LoadImageIntoTexture(tex);
				// A zero pivot anchors the sprite at its bottom-left corner.
				Sprite sprite = Sprite.Create(tex,new Rect(0,0, tex.width, tex.height), Vector2.zero);
				mCallback(sprite);
			}
		}
	}

	public void cancel()
	{
		mCallback = null;
		mUrl = null;
		mBehavior = null;
	}
}
