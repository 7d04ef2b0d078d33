/*
 * Slides the challenge panel with DOTween anchored-Y tweens and keeps the static challenge list
 * its cells read. Button listeners are removed when a slide starts and added back only when the
 * 0.2-second tween completes, so taps during a slide do nothing. After that, the Down button
 * toggles between raising and lowering the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ChallengePanel : MonoBehaviour
{
	public LoopVerticalScrollRect mScroller;
	public Button Down;
	public Button mCloseButton;
	public static List<Challenge> mChallenges;
	public void Awake ()
	{
	}

	void OnDisable ()
	{
		mScroller . ClearCells ();
	}

	public void LoadData (List<Challenge> Challenges)
	{
		mScroller . ClearCells ();
		// The caller's list reference is stored as given, so later changes to it show up in the
		// cells.
		mChallenges = Challenges;
		mScroller . totalCount = mChallenges.Count;
		mScroller . RefillCells ();
	}

	public void ShowFirstChallenge (RectTransform rt)
	{
		rt . gameObject . SetActive (true);
		Down . onClick . RemoveAllListeners ();	
		mCloseButton . onClick . RemoveAllListeners ();
		rt . DOAnchorPosY (200, 0.2f, false) . SetEase (Ease . Linear) . OnComplete (
			() => {
				Down.onClick.AddListener (()=>{GetOnScreen(rt);});
				mCloseButton.onClick.AddListener (()=>{GetOffScreen ();});
			}
		);
	}

	public void GetOnScreen (RectTransform rt)
	{
		rt . gameObject . SetActive (true);
		Down . onClick . RemoveAllListeners ();
		rt . DOAnchorPosY (rt.rect.height, 0.2f, false) . SetEase (Ease . Linear) . OnComplete (
			() => {
				Down.onClick.AddListener (()=>{GetOffScreen ();});
			}
		);
	}

	public void GetOffScreen ()
	{
		gameObject.GetComponent<RectTransform>().gameObject .SetActive (true);
		Down . onClick . RemoveAllListeners ();
		// Slides to y = -50, then deactivates the panel once the tween ends.
		gameObject.GetComponent<RectTransform>() . DOAnchorPosY (-50, 0.2f, false) . SetEase (Ease . Linear) . OnComplete (
			() => {
				gameObject.SetActive(false);
			});
	}
}
