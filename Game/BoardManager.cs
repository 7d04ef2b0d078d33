using UnityEngine;
using UnityEngine.UI;

public class BoardManager : MonoBehaviour {

	[System . Serializable]
	public struct mColorToggle {
		public PlayerColor mColor;
		public Toggle  mToggleSwitch;
	}
	public mColorToggle[] mToggle;
	public AudioClip mButtonClick;

	[System . Serializable]
	public struct mPlayerCountToggle{
		public int mNumber;
		public Toggle  mToggleSwitch;
	}
	public mPlayerCountToggle[] mNoOfPlayers;

	void Start ()
	{
		OnColorChange ();
		SelectPlayers ();
	}

	public void OnColorChange ()
	{
		foreach (mColorToggle c in mToggle) {
			if (c . mToggleSwitch . isOn) {
				PlayerPrefs . SetInt ("PlayerColor" , (int)c . mColor);
			}
		}
	}
	public void PlayButtonClipAudio ()
	{
		SoundManager . instance . PlayClip (mButtonClick);
	}
	public void SelectPlayers ()
	{
		foreach (mPlayerCountToggle c in mNoOfPlayers) {
			if (c . mToggleSwitch . isOn) {
				PlayerPrefs . SetInt ("PlayerCount" , c . mNumber);
				gameObject . GetComponent<SelectionWindowManager> () . GetWinAmount ();
			}
		}
	}

}
