/*
 * Fills one pooled leaderboard row from the shared LeaderBoardLoader.mPlist entry at the index
 * that the scroll view's ScrollCellIndex message passes in. Rows whose rank is below 1 are drawn
 * as a 50-high separator instead of a 100-high player cell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;


public class LeaderBoardCell : MonoBehaviour
{
	public GameObject mCell;
	public GameObject mSaperator;
	public GameObject mPlayerName;
	public Text mPlayerRank;
	public Text mPlayerChips;
	public Image mPlayerBadge;
	public SpriteAtlas mSpriteAtlas;

	void ScrollCellIndex(int idx)
	{
		// Cells are reused for different indices, so every call restores the normal layout before
		// the separator test.
		mCell.SetActive (true);
		mSaperator.SetActive (false);
		gameObject.GetComponent<LayoutElement> ().preferredHeight = 100;
		string cellName = idx.ToString ();
		if (LeaderBoardLoader.mPlist[idx].rank < 1) {
			mCell.SetActive (false);
			mSaperator.SetActive (true);
			gameObject.GetComponent<LayoutElement> ().preferredHeight = 50;
		}

		if (mPlayerName != null) {
			mPlayerName.GetComponent<DynamicTextTeset> ().staticBmpCreated (LeaderBoardLoader.mPlist [idx].playerName);
		}
		if (mPlayerRank != null) {
			mPlayerRank.text = LeaderBoardLoader.mPlist[idx].rank.ToString();
		}
		if (mPlayerChips != null) {			
			mPlayerChips.text = LeaderBoardLoader.mPlist[idx].chips.ToString();
		}

		if (mPlayerBadge != null) {
			try{
				// Tier is 1-based: tier 3 picks mBadgeNames[2]. Tier 0 or a tier past the table
				// throws, and the catch falls back to the first badge.
				mPlayerBadge.sprite = mSpriteAtlas.GetSprite(VipTierManager.mBadgeNames[LeaderBoardLoader.mPlist[idx].tier-1]);
			}catch(Exception e){
				mPlayerBadge.sprite = mSpriteAtlas.GetSprite(VipTierManager.mBadgeNames[0]);
			}
		}
		gameObject.name = cellName;
	}
}
