/*
 * A coroutine spawns mEcho children 0.1 seconds apart until seven exist, then destroys this
 * object.
 */
using UnityEngine;
using System.Collections;

public class EchoEffect : MonoBehaviour
{

	public GameObject mEcho;

	int mEchoCount = 0;

	public IEnumerator StartAnimation ()
	{
		while (mEchoCount < 7) {
			mEchoCount++;
			Instantiate (mEcho, transform);
			yield return new WaitForSeconds (0.1f);
		}
		Destroy (gameObject);
		yield return null;
	}

}
