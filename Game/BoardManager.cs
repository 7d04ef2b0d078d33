/*
 * Saves the lobby toggles' choices to PlayerPrefs under "PlayerColor" and "PlayerCount". Start
 * stores the initial toggle state, and both public methods can be rerun whenever a toggle changes.
 */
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
		// If more than one toggle is on, the last one in array order is the value that stays
		// saved.
		foreach (mColorToggle colorToggle in mToggle) {
			if (colorToggle . mToggleSwitch . isOn) {
				PlayerPrefs . SetInt ("PlayerColor" , (int)colorToggle . mColor);
			}
		}
	}
	public void PlayButtonClipAudio ()
	{
		SoundManager . instance . PlayClip (mButtonClick);
	}
	public void SelectPlayers ()
	{
		foreach (mPlayerCountToggle countToggle in mNoOfPlayers) {
			if (countToggle . mToggleSwitch . isOn) {
				PlayerPrefs . SetInt ("PlayerCount" , countToggle . mNumber);
				// Runs after the count is stored, and needs a SelectionWindowManager on this same
				// object.
				gameObject . GetComponent<SelectionWindowManager> () . GetWinAmount ();
			}
		}
	}

}
