/*
 * Builds the game-over screen from a finished LudoGame. ShowGameOver calls Init, which picks the
 * header from the local player's finishing place and fills the ranking images, and then the screen
 * slides in. CollectBonus credits the level-up chips and SP bonus.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
	public ScreenManager mScreenManager;
	LudoGame mLudoGame;
	public Text mChipsWon;
	public Text mHeaderText;
	public Image mHeaderImage;
	public Sprite mWinSprite;
	public Sprite mLoseSprite;
	public Button mPlayButton;
	public Button mCollectButton;
	public GameObject mLevelUp;
	public Text mLevelUpChips;
	public Text mLevelUpSp;

	public List<Image> mPlayerImages;
	public List<GameObject> mPlayerObjects;

	public void Init (LudoGame ludoGame)
	{
		mLudoGame = ludoGame;
		ChangeLayout ();
		InitPlayerOrder ();
	}

	public void ChangeLayout ()
	{
		if (mLudoGame . mLevelUpChipsBonus > 0) {
			mLevelUpChips.text = mLudoGame . mLevelUpChipsBonus . ToString ();
			mLevelUpSp.text = mLudoGame . mLevelUpSpBonus . ToString ();
		} else {
			mLevelUp . SetActive (false);
		}
		foreach (Player player in mLudoGame . mPlayers) {
			if(player.IsMe)
			{
				// Place 1 shows "VICTORY!", places from 2 up to the player count minus one show
				// "You Win!", and any other value shows "YOU LOSE". With 4 players, place 3 wins
				// and place 4 loses.
				if (player . PlayerYard.WinPosition == 1) {
					mLudoGame.mGameOver.mHeaderText.text = "VICTORY!";
					mLudoGame.mGameOver.mHeaderImage.sprite = mLudoGame.mGameOver.mWinSprite;
				} else if ((player . PlayerYard.WinPosition) > 1 && (player . PlayerYard.WinPosition) < mLudoGame.mPlayers.Count) {
					mLudoGame.mGameOver.mHeaderText.text = "You Win!";
					mLudoGame.mGameOver.mHeaderImage.sprite = mLudoGame.mGameOver.mWinSprite;
				} else {
					mLudoGame.mGameOver.mHeaderText.text = "YOU LOSE";
					mLudoGame.mGameOver.mHeaderImage.sprite = mLudoGame.mGameOver.mLoseSprite;
				}
			}
		}
	}

	public void InitPlayerOrder ()
	{
		if (mLudoGame != null) {
			// A positive place takes slot place minus one, and negative places fill slots
			// backwards from the end. With 4 players, the first negative place goes to slot 3.
			int j = mLudoGame . mPlayers . Count;
			foreach (Player player in mLudoGame . mPlayers) {
				if (player . PlayerYard.WinPosition > 0) {
					mPlayerImages [player . PlayerYard.WinPosition - 1] . sprite = player . mPlayerProfile . mPlayerImage . sprite;
				}
				if (player . PlayerYard.WinPosition < 0) {
					mPlayerImages [--j] . sprite = player . mPlayerProfile . mPlayerImage . sprite;
				}
			}
			// Rows for seats beyond the player count are hidden; with 2 players, rows 2 and 3 are
			// turned off.
			for (int i = mLudoGame . mPlayers . Count; i < 4; i++) {
				mPlayerObjects [i] . SetActive (false);
			}
		}
	}

	public void CollectBonus ()
	{
		if (mLudoGame != null) {
			// Disabling the button first stops repeat taps from crediting the bonus again.
			mCollectButton . interactable = false;
			GameData . mGameData . mPlayerData . mPlayerChips += mLudoGame . mLevelUpChipsBonus;

			mLudoGame.VipTierManager.IncrSp (mLudoGame.mLevelUpSpBonus, false);
		}
	}

	public void ShowGameOver (LudoGame ludoGame)
	{
		Init (ludoGame);
		mScreenManager . GetOnScreen (gameObject . GetComponent<RectTransform> (), false);
	}

}
