/*
 * Fills a recycled cell of the challenge list from ChallengePanel.mChallenges at the given index.
 * Its take button closes the panel and passes that challenge to ChallengeManager.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChallengeCell : MonoBehaviour
{
	public Text mChallengeName;
	public Image mChallengeImage;
	public Button mtakeButton;
	
	void ScrollCellIndex (int idx)
	{
		string name = idx.ToString ();
		if (mChallengeName != null) {
			mChallengeName.text =ChallengePanel . mChallenges[idx] . GetName (); 
			// The shown name is also set as the RTTextScript key before Load runs.
			mChallengeName.gameObject. GetComponent<RTTextScript>().key=mChallengeName.text;
			mChallengeName.gameObject. GetComponent<RTTextScript>().Load();


		}
		if (mChallengeImage != null) {
			mChallengeImage . sprite = ChallengePanel . mChallenges [idx] . GetSprite ();
		}
		this . gameObject . name = name;
		// Listeners are cleared first so a reused cell accepts only its current challenge.
		mtakeButton . onClick . RemoveAllListeners ();
		mtakeButton.onClick.AddListener (() => {
			AcceptChallenge (idx);
		});
	}

	void AcceptChallenge (int index)
	{
		GameObject . FindGameObjectWithTag ("ChallengePanel") . GetComponent<ChallengePanel> () . GetOffScreen ();
		RTLog.Log ("accepting challengee..........................." +ChallengePanel . mChallenges [index] . GetName ());
		GameObject . FindGameObjectWithTag ("ChallengeManager") . GetComponent<ChallengeManager> () . AcceptChallenge (ChallengePanel . mChallenges [index]);
	}
}
