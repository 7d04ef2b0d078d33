/*
 * Wraps a UnityWebRequest GET and a JSON POST as coroutines that report through one string
 * callback. On a network or HTTP error, each retries by starting a new coroutine on the supplied
 * MonoBehaviour while count is below RETRY_COUNT. The count is shared, so GET and POST retries on
 * one instance draw from the same budget. GET returns the body text, or null after the final
 * failure; POST returns fixed status messages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class RtWebRequest
{
	string mUrl;
	System.Action<string> mCallback;
	MonoBehaviour mBehavior;
	public readonly int RETRY_COUNT = 3;
	/// <summary>
	/// Starting at 1 gives three attempts in total when RETRY_COUNT is 3.
	/// </summary>
	int count = 1;

	public RtWebRequest(string url, System.Action<string> callback, MonoBehaviour behavior)
	{
		mUrl = url;
		mCallback = callback;
		mBehavior = behavior;
	}

	public IEnumerator fetch()
	{
		UnityWebRequest www = UnityWebRequest.Get(mUrl);
		yield return www.SendWebRequest();
		if(www.isNetworkError || www.isHttpError) {
			if (count < RETRY_COUNT) {
				count++;
				if(mBehavior != null) {
					mBehavior.StartCoroutine(fetch());
				}
			} else {
				if (mCallback != null) {
					mCallback(null);
				}
			}
		}else {
			if(mCallback != null) {
				mCallback(www.downloadHandler.text);
			}
		}
		// Each attempt disposes its own request, including attempts that started a retry, because
		// the retry creates a new request.
		www.Dispose();
	}

	protected static byte[] GetBytes(string str)
	{
		return Encoding.UTF8.GetBytes(str);
	}

	public IEnumerator post(string json)
	{
		// The form string passed here is replaced by the raw JSON upload handler on the next
		// lines, so the JSON is the body that gets sent.
		UnityWebRequest www = UnityWebRequest.Post(mUrl, "POST");
		byte[] bytes = GetBytes(json);
		www.uploadHandler = new UploadHandlerRaw(bytes);
		www.SetRequestHeader("Content-Type", "application/json");
		yield return www.SendWebRequest();
		if(www.isNetworkError || www.isHttpError) {
			if (count < RETRY_COUNT) {
				count++;
				if(mBehavior != null) {
					mBehavior.StartCoroutine(post(json));
				}
			} else {
				if (mCallback != null) {
					// POST reports only fixed success or failure messages, never the response
					// body.
					mCallback("Error in sending");
				}
			}
		}else {
			if(mCallback != null) {
				mCallback("Notification Sent");
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// Once the behaviour is cleared, a failing attempt starts no further retry and a result
	/// reaches no callback.
	/// </summary>
	public void cancel()
	{
		mCallback = null;
		mUrl = null;
		mBehavior = null;
	}
}
