/*
 * Runs a single-player game against computer opponents. CreatePlayers puts the human in profile 0
 * and fills the other seats with computers. InitFSM hands the first turn to the human after a
 * one-second delay. DecideNextTurn either grants an extra roll or calls ChangeToken, which passes
 * the turn to the next player who has not finished.
 */
using UnityEngine;
using System.Collections;

public class LocalGameManager : GameManager
{
	public LocalGameManager (LudoGame game) : base(game)
	{
	}

	public override void InitFSM ()
	{	
		base.InitFSM ();
		// WaitAndSendReady runs on LudoGame's coroutines, so CurrentPlayer is set and OnReady
		// called only one second after the FSM starts.
		LudoGame.StartCoroutine (WaitAndSendReady ());
	}

	IEnumerator WaitAndSendReady ()
	{	

		yield return new WaitForSeconds (1);
		// Index 0 is the human, since CreatePlayers adds that player first.
		CurrentPlayer = (Player)LudoGame.mPlayers [0];
		OnReady ();
		
	}

	public override Tile PawnChosen (Pawn p, bool botMode)
	{
		Tile tile= base.PawnChosen (p, botMode);
		// A null pawn means no move was possible, so the next turn is decided at once.
		if (p == null) {
			RTLog.Log ("Cant choose pawn. So continuing.");
			LudoGame.StartCoroutine (DecideNextTurn (p));
		}

		return tile;

	}


	public override int getMyPlayerOrder ()
	{
		return 0;
	}

	public override ArrayList CreatePlayers ()
	{
		ArrayList playerList = new ArrayList ();

		Player player;
		GameObject prefab = Resources.Load ("Prefabs/Human") as GameObject;
		GameObject instant = Object.Instantiate (prefab, LudoGame.transform);
		player = instant.GetComponent<Player> ();
		player.PlayerYard = LudoGame.mBoard.GetPlayerYard (LudoGame.mBoard.mPlayerColor);
		player.mPlayerProfile = LudoGame.mBoard.mPlayerProfile [0];
		player.Dice = LudoGame.mDice;
		player.mDiceMesh = player.mPlayerProfile.mDice;

		LudoGame.mBoard.mPlayerProfile [0].mPlayerName.GetComponent<UnityEngine.UI.Text> ().text = "You";
		LudoGame.mBoard.mPlayerProfile [0].LoadPlayerImage (GameData.mGameData.mPlayerData.mPlayerImageUrl);
		LudoGame.mBoard.mPlayerProfile [0].mChipvalue.text = GameData.mGameData.mPlayerData.mPlayerChips.ToString ();

		try {
			// GetTier is used 1-based, so tier 1 takes badge 0. Any exception, such as an index
			// out of range, falls back to the first badge.
			LudoGame.mBoard.mPlayerProfile [0].mPlayerBadge.sprite = LudoGame.mSpriteAtlas.GetSprite (VipTierManager.mBadgeNames [LudoGame.VipTierManager.GetTier () - 1]);
		} catch (System.Exception ) {
			LudoGame.mBoard.mPlayerProfile [0].mPlayerBadge.sprite = LudoGame.mSpriteAtlas.GetSprite (VipTierManager.mBadgeNames [0]);
		}	
		player.IsMe = true;
		playerList.Add (player);

		prefab = Resources.Load ("Prefabs/Computer") as GameObject;
		LudoGame.mNumberOfPlayers = PlayerPrefs.GetInt ("PlayerCount");
		// With two players only seat 2, opposite the human, stays set, so the single computer sits
		// across the board.
		if (LudoGame.mNumberOfPlayers == 2) {
			LudoGame.mBoard.mPlayerOrder [1] = 0;
			LudoGame.mBoard.mPlayerOrder [3] = 0;
		}
		for (int i = 1; i < 4; i++) {

			// A zero in mPlayerOrder marks an empty seat: its profile is hidden and no player is
			// made.
			if (LudoGame.mBoard.mPlayerOrder [(getMyPlayerOrder () + i) % 4] == 0) {
				LudoGame.mBoard.mPlayerProfile [i].gameObject.SetActive (false);
				continue;
			}
			instant = Object.Instantiate (prefab, LudoGame.transform);
			player = instant.GetComponent<Player> ();
			// Colours rotate with the seat offset: with mPlayerColor 2 and i = 3 the computer gets
			// colour (2 + 3) % 4 = 1.
			player.PlayerYard = LudoGame.mBoard.GetPlayerYard (LudoGame.mBoard.GetColor (((int)LudoGame.mBoard.mPlayerColor + i) % 4));
			player.mPlayerProfile = LudoGame.mBoard.mPlayerProfile [i];
			player.Dice = LudoGame.mDice;
			player.mDiceMesh = player.mPlayerProfile.mDice;

			LudoGame.mBoard.mPlayerProfile [i].mPlayerName.GetComponent<DynamicTextTeset> ().staticBmpCreated ("Comp" + i);
			LudoGame.mBoard.mPlayerProfile [i].mPlayerImage.sprite = LudoGame.mBoard.mComputerImage [i - 1];
			LudoGame.mBoard.mPlayerProfile [i].mPlayerBadge.gameObject.SetActive (false);
			playerList.Add (player);
		}
		return playerList;
	}

	public override IEnumerator DecideNextTurn (Pawn pawn)
	{
		StopCurrentPlayerBlink ();
		yield return new WaitForSeconds (0.1f);
		bool gameOver = false;
		// gameOver stays false for a null pawn, and then only the BackToHomeState check can keep
		// the turn.
		if (pawn != null) {
			gameOver = pawn.Player.GameOver ();
		}
		if (!gameOver) {
			// A six keeps the turn only while fewer than three spins were made and some pawn can
			// move six. A capture (BackToHomeState) or a pawn reaching a HOME tile also keeps it.
			if (CurrentNumber == 6 && mCurrenPlayerSpinCount < 3 && pawn != null && pawn.Player.IsMovePossibleForAnyPawn (6)) {
				mGameFSM.ChangeState (WaitForRollState.Instance);
				yield break;
			}
			if (mGameFSM.CurrentState == BackToHomeState.Instance) {
				mGameFSM.ChangeState (WaitForRollState.Instance);
				yield break;
			}
			if (pawn != null && pawn.Tile.mTileType == TileType.HOME) {
				mGameFSM.ChangeState (WaitForRollState.Instance);
				yield break;
			}
		}
		ChangeToken ();
	}

	public override void ChangeToken ()
	{
		int playerIndex = -1;
		int i = 0;
		// The current player is found by reference. If it is not in mPlayers, CurrentPlayer is
		// unchanged and only base.ChangeToken runs.
		foreach (Player player in LudoGame.mPlayers) {
			if (player == CurrentPlayer) {
				playerIndex = i;
				break;
			}
			i++;
		}
		if (playerIndex != -1) {
			int newPlayerIndex = 0;
			for (int index = 0; index < LudoGame.mPlayers.Count; index++) {
				// The search starts after the current player, wraps round and ends with the
				// current player itself. With 3 players and current index 2, indices 0, 1 and then
				// 2 are tried. If every player's GameOver is true, CurrentPlayer stays as it was.
				newPlayerIndex = (index + playerIndex + 1) % LudoGame.mPlayers.Count;
				Player player = (Player)LudoGame.mPlayers [newPlayerIndex];
				if (!player.GameOver ()) {
					if (CurrentPlayer != null)
						CurrentPlayer.mDiceMesh.transform.parent.gameObject.SetActive (false);
					CurrentPlayer = player;  
					break;
				}
			}
		}

		base.ChangeToken ();
	}
}
