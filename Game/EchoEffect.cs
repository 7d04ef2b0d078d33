using UnityEngine;
using System.Collections;

public class EchoEffect : MonoBehaviour
{

	public GameObject mEcho;

	int i = 0;

	public IEnumerator StartAnimation ()
	{
		while (i < 7) {
			i++;
			GameObject instance = Instantiate (mEcho, transform);
			yield return new WaitForSeconds (0.1f);
		}
		Destroy (gameObject);
		yield return null;
	}

}
