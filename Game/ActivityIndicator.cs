/*
 * Shows a loading indicator by reparenting this object under a given transform, placing it one
 * unit back along the parent's z axis at 150 times scale, and enabling it. The "WithBlackPanel"
 * variants also show or hide a covering panel button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityIndicator : MonoBehaviour {

	public Button mBlackPanel;

	public void StartActivityIndicatorWithBlackPanel (Transform parent)
	{
		mBlackPanel.gameObject.SetActive (true);
		// Clearing listeners makes taps on the panel do nothing while loading.
		mBlackPanel . onClick . RemoveAllListeners ();
		StartActivityIndicator (parent);
	}

	public void StartActivityIndicator (Transform parent)
	{
		Debug.Log ("Start Indicator");
		this . gameObject.transform.SetParent (parent);
		this . gameObject  . transform . localPosition = -Vector3 . forward;
		this . gameObject  . transform . localScale = Vector3 . one * 150;
		this . gameObject . SetActive (true);
	}

	public void StopActivityIndicator ()
	{
		this . gameObject . SetActive(false);
	}

	public void StopActivityIndicatorWithBlackPanel ()
	{
		mBlackPanel.gameObject.SetActive (false);
		StopActivityIndicator ();
	}
}
