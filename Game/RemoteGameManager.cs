/*
 * Runs a multiplayer game whose turns come from the GameRoom. CreatePlayers builds a player for
 * each filled seat, rotated so the local player is profile 0. InitFSM maps server seat colours to
 * board colours and subscribes to room events, and DestroyFSM unsubscribes them. ActionReceived
 * stores each action and either replays a remote pawn move or runs StartTimer, which corrects pawn
 * positions and gives the turn to the player the action names. The local player's rolls and moves
 * are sent to the room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
public class RemoteGameManager : GameManager
{
    /// <summary>
    /// ActionReceived writes this and StartTimer reads it, so StartTimer needs an action to have
    /// arrived first.
    /// </summary>
    private JSONNode mCurrentActionJSONNode;

    /// <summary>
    /// Keyed by the first character of tile names and filled by MapColor; the tile-name conversion
    /// methods swap that character through these maps.
    /// </summary>
    public Dictionary<string, string> mTileServerToClient;
    public Dictionary<string, string> mTileClientToServer;

    public RemoteGameManager (LudoGame game) : base (game)
	{
	}

	public override int getMyPlayerOrder ()
	{
		string id = GameData.mGameData.getRdsid ();
		for (int i = 0; i < GameRoom.mGameRoom.mPlayerOrder.Count; i++) {
			if (GameRoom.mGameRoom.mPlayerOrder [i] == id) {
				return i;
			}
		}
		return 0;


	}

	public PlayerInfo GetPlayerInfo (string rdsid)
	{
		// Linear search by rdsid; returns null when no record matches.
		for (int i = 0; i < GameRoom.mGameRoom.mPlayerInfos.Count; i++) {
			if (GameRoom.mGameRoom.mPlayerInfos [i].rdsid == rdsid) {
				return GameRoom.mGameRoom.mPlayerInfos [i];
			}
		}
		return null;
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

		// The room's record for the local player is attached to profile 0, then its chips, stats
		// and level are overwritten from locally stored player data.
		PlayerInfo playerInfo = GetPlayerInfo (GameData.mGameData.getRdsid ());
		LudoGame.mBoard.mPlayerProfile [0].mPlayerInfo = playerInfo;

		LudoGame.mBoard.mPlayerProfile [0].mPlayerName.GetComponent<UnityEngine.UI.Text> ().text = "You";
		LudoGame.mBoard.mPlayerProfile [0].LoadPlayerImage (GameData.mGameData.mPlayerData.mPlayerImageUrl);
		LudoGame.mBoard.mPlayerProfile [0].mPlayerInfo.chips = GameData.mGameData.mPlayerData.mPlayerChips;
		LudoGame.mBoard.mPlayerProfile [0].mChipvalue.text = GameData.mGameData.mPlayerData.mPlayerChips.ToString ();
		LudoGame.mBoard.mPlayerProfile [0].mPlayerInfo.mPawnCaptured = GameData.mGameData.mPlayerData.mCludoData.mPawnCaptured;
		LudoGame.mBoard.mPlayerProfile [0].mPlayerInfo.mWinsVsComputer = GameData.mGameData.mPlayerData.mCludoData.mWinsVsComputer;
		LudoGame.mBoard.mPlayerProfile [0].mPlayerInfo.mWinsVsMultiplayer = GameData.mGameData.mPlayerData.mCludoData.mWinsVsMultiplayer;		
		LudoGame.mBoard.mPlayerProfile [0].mPlayerInfo.level = GameData.mGameData.mPlayerData.mPlayerLevel;

		try {
			LudoGame.mBoard.mPlayerProfile [0].mPlayerBadge.sprite = LudoGame.mSpriteAtlas.GetSprite (VipTierManager.mBadgeNames [LudoGame.VipTierManager.GetTier () - 1]);
		} catch (System.Exception ) {
			LudoGame.mBoard.mPlayerProfile [0].mPlayerBadge.sprite = LudoGame.mSpriteAtlas.GetSprite (VipTierManager.mBadgeNames [0]);
		}	


		player.rdsid = playerInfo.rdsid;
		player.IsMe = true;
		playerList.Add (player);

		// Seats are read starting after the local one: with local order 2, i = 1, 2 and 3 read
		// seats 3, 0 and 1. An empty id marks an empty seat whose profile is hidden.
		for (int i = 1; i < GameRoom.mGameRoom.mPlayerOrder.Count; i++) {
			string id = GameRoom.mGameRoom.mPlayerOrder [(getMyPlayerOrder () + i) % 4];
			if (id == string.Empty) {
				LudoGame.mBoard.mPlayerProfile [i].gameObject.SetActive (false);
				continue;
			}
			// Opponents reuse the Human prefab loaded for the local player.
			instant = Object.Instantiate (prefab, LudoGame.transform);
			player = instant.GetComponent<Player> ();
			player.PlayerYard = LudoGame.mBoard.GetPlayerYard (LudoGame.mBoard.GetColor (((int)LudoGame.mBoard.mPlayerColor + i) % 4));
			if (i != 1) {
				player.PlayerYard.WalkedOut.GetComponent<RectTransform> ().localScale = Vector3.one;
			}
			player.mPlayerProfile = LudoGame.mBoard.mPlayerProfile [i];
			player.Dice = LudoGame.mDice;
			player.mDiceMesh = player.mPlayerProfile.mDice;

			playerInfo = GetPlayerInfo (id);
			player.rdsid = playerInfo.rdsid;
			LudoGame.mBoard.mPlayerProfile [i].mPlayerInfo = playerInfo;
			LudoGame.mBoard.mPlayerProfile [i].mPlayerName.GetComponent<DynamicTextTeset> ().staticBmpCreated (playerInfo.playerName);
			LudoGame.mBoard.mPlayerProfile [i].LoadPlayerImage (playerInfo.ImageUrl);
			LudoGame.mBoard.mPlayerProfile [i].mChipvalue.text = playerInfo.chips.ToString ();
			try {
				LudoGame.mBoard.mPlayerProfile [i].mPlayerBadge.sprite = LudoGame.mSpriteAtlas.GetSprite (VipTierManager.mBadgeNames [playerInfo.tier - 1]);
			} catch (System.Exception) {
				LudoGame.mBoard.mPlayerProfile [i].mPlayerBadge.sprite = LudoGame.mSpriteAtlas.GetSprite (VipTierManager.mBadgeNames [0]);
			}



			playerList.Add (player);
		}
		// The count is stored under the same PlayerCount key that LocalGameManager reads.
		PlayerPrefs.SetInt("PlayerCount",playerList.Count);


		
		LudoGame.StartCoroutine(OnPlayersCreated());

		return playerList;
	}

	public IEnumerator OnPlayersCreated(){
		yield return new WaitForSeconds(0.5f);
		GameRoom.mGameRoom.setGameManager (this);
	}

	public override void InitFSM ()
	{
		base.InitFSM ();
		// MapColor needs mPlayers, which LudoGame fills from CreatePlayers before calling InitFSM.
		MapColor ();
		GameRoom.mGameRoom.ActionReceived += ActionReceived;
		GameRoom.mGameRoom.SpinReceived += SpinReceived;
		GameRoom.mGameRoom.PlayerDeleted += DelPlayer;
		GameRoom.mGameRoom.OnChatMessage += DisplayChatMessage;

		GameRoom.mGameRoom.OnLatencyDisconnect += OnLatencyDisconnect;

	}

	public override void DestroyFSM ()
	{
		base.DestroyFSM ();
		GameRoom.mGameRoom.ActionReceived -= ActionReceived;
		GameRoom.mGameRoom.SpinReceived -= SpinReceived;
		GameRoom.mGameRoom.PlayerDeleted -= DelPlayer;
		GameRoom.mGameRoom.OnChatMessage -= DisplayChatMessage;
		GameRoom.mGameRoom.OnLatencyDisconnect -= OnLatencyDisconnect;

	}

	public void OnLatencyDisconnect(){
		try{
			RTLog.Log ("latency disconnect raisedddddddddddddddddddddddddddddddddddddddddddddddddddddddddd");
			LudoGame.ConnectionFailedPanelObject.ShowConnectionFailedPanel ("Disconnected due to inactivity.");
			LudoGame.mScreenManager.OpenPanel (LudoGame.mAnimator);
			LudoGame.mAnimator.GetComponent<UnityEngine.UI.Button> ().interactable = false;
		}catch(System.Exception e){
			RTLog.Log (e);
		}
	}

	public void DelPlayer (string rdsid)
	{
		// If the deleted player is current player pass the token on.

		Player deletedPlayer = null;
		// The loop breaks right after Remove, because enumerating an ArrayList after changing it
		// throws.
		foreach (Player player in LudoGame.mPlayers) {
			if (player.rdsid == rdsid) {
				deletedPlayer = player;
				LudoGame.mPlayers.Remove (player);
				break;
			}
		}

		if (deletedPlayer != null) {
			foreach (Pawn pawn in deletedPlayer.Pawns) {
				pawn.DisablePawn ();
				pawn.Tile.removePawn (pawn);
				pawn.gameObject.SetActive (false);
			}
			deletedPlayer.mPlayerProfile.gameObject.SetActive (false);
			deletedPlayer.PlayerYard.WalkedOut.gameObject.SetActive (true);
			deletedPlayer.mDiceMesh.transform.parent.gameObject.SetActive (false);
			deletedPlayer.StopBlink ();
			deletedPlayer.KillTimer (deletedPlayer.mPlayerProfile, false);
		}

		// This is also true when no player matched and CurrentPlayer is already null. With
		// CurrentPlayer null, IsGameReadyForMessages reports ready, so the room's next message can
		// proceed.
		if (deletedPlayer == CurrentPlayer) {
			CurrentPlayer = null;
			mGameFSM.ChangeState (ReadyState.Instance);
		}
		// When at most one player remains and it is the local player, it takes first place and its
		// win chips before the game ends.
		if (LudoGame.mPlayers.Count <= 1) {
			if (((Player)LudoGame.mPlayers [0]).IsMe) { // only one player is left
				((Player)LudoGame.mPlayers [0]).PlayerYard.WinPosition = 1;
				AddWinChips ();
			}
			mGameFSM.ChangeState (GameOverState.Instance);
			return;

		}

	}

	public override bool IsGameReadyForMessages ()
	{
		// Room messages may be handled when there is no current player, never after game over, and
		// for the local player only in ReadyState. For a remote player they are blocked only while
		// it rolls, moves a pawn or sends one home.
		if (CurrentPlayer == null) {
			return true;
		}
		if (mGameFSM.CurrentState == GameOverState.Instance) {
			return false;
		}
		if (CurrentPlayer.IsMe) {
			if (mGameFSM.CurrentState == ReadyState.Instance) {
				return true;
			} else {
				return false;
			}
		} else {
			if (mGameFSM.CurrentState == RollDiceState.Instance || mGameFSM.CurrentState == MovePawnState.Instance || mGameFSM.CurrentState == BackToHomeState.Instance) {
				return false;
			}

			return true;
		}
	}


	public void SpinReceived (JSONNode jsonNode)
	{
		int spinNum = jsonNode ["sn"].AsInt;
		CurrentPlayer.mDice.RollDice (CurrentPlayer.mDiceMesh, false);
	}

	public void ActionReceived (JSONNode jsonNode, bool playback)
	{
        RTLog.Log("ActionReceived - start!!!!!!!!!!!!!!!!!!!!!!!!!!");
        mCurrentActionJSONNode = jsonNode;

		// lt names the player the action belongs to. lmp is that player's chosen pawn index, with
		// -1 meaning none.
		string nextToken = (string)jsonNode ["lt"];
		int nextTokenSpinNum = jsonNode ["ls"].AsInt;
		int chosenPawnId = jsonNode ["lmp"].AsInt;

		Player movingPlayer = GetPlayerForRdsid (nextToken);

		// During playback the remote current player's timer is stopped first, since its move is
		// replayed or the turn restarted.
		if (playback && movingPlayer != null && !movingPlayer.IsMe && movingPlayer == CurrentPlayer) {
			CurrentPlayer.KillTimer (CurrentPlayer.mPlayerProfile, false);
		}

		// A move is replayed only during playback, for the remote current player, with a real pawn
		// index; otherwise StartTimer syncs the board and sets up the turn. Example: playback
		// true, lmp 2 and lt naming the current remote player give PawnChosen with that player's
		// pawn 2.
		if (!playback || chosenPawnId == -1 || movingPlayer == null || movingPlayer.IsMe || movingPlayer != CurrentPlayer) {

            RTLog.Log("starting timer directly, playback : " + (playback ? "true" : "false"));
            LudoGame.StartCoroutine(StartTimer());
		} else {
			
				
			PawnChosen(CurrentPlayer.Pawns [chosenPawnId], false);
				
				
		}
	}

    public override bool ResetGameToGivenState(JSONNode jsonNode)
    {
        // The payload lists players by rdsid, each with its pawns' server tile names in pawn
        // order. Players not found locally are skipped.
        JSONNode payloadNode = jsonNode["p"];
        JSONArray playersNode = payloadNode["p"].AsArray;
        bool discrepancyFound = false;
        for (int i = 0; i < playersNode.Count; i++)
        {
            JSONNode playerNode = playersNode[i];
            string rdsid = (string)playerNode["rdsid"];
            var player = GetPlayerForRdsid(rdsid);
            if(player == null)
            {
                continue;
            }
            JSONArray pawnsNode = playerNode["pawns"].AsArray;
            for (int j = 0; j < pawnsNode.Count; j++)
            {
                string serverTileName = (string)pawnsNode[j];
                string clientTileName = player.Pawns[j].Tile.mTileName;
                
                // Client names are converted to server naming before the comparison: if the map
                // turns A into C, client tile A7 is compared as C7.
                if (serverTileName != ChangeClientTileNameToServerBoard(clientTileName))
                {
                    discrepancyFound = true;
                    RTLog.Log("discrepanccccccccccyyyyyyyyyyyyyyyyyyyyyyyyyyyyyy");
                    Tile tile = LudoGame.mBoard.GetTile(ChangeServerTileNameToClientBoard(serverTileName));
                    // On a mismatch the pawn's hop tween is stopped before the pawn is placed on
                    // the tile the server reports.
                    player.Pawns[j].GetComponent<PawnHop>().KillTween();
                    player.Pawns[j].AllotSlot(tile);
                    AdjustPawnScaleAfterMove(tile);
                }
            }

        }

        return discrepancyFound;
    }

    public IEnumerator StartTimer ()
	{
		StopCurrentPlayerBlink ();
        var discrepancyFound = ResetGameToGivenState(mCurrentActionJSONNode);
        if (discrepancyFound)
        {
            GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("Your connection is slow. Syncing game state with server.");
        }

        if (mGameFSM.CurrentState != ReadyState.Instance) {
			mGameFSM.ChangeState (ReadyState.Instance);
		}
		string lastToken = (string)mCurrentActionJSONNode ["lt"];
		string token = (string)mCurrentActionJSONNode ["token"];
		int spinNum = mCurrentActionJSONNode ["sn"].AsInt;
		// The spin count restarts only when the turn goes to a different player than the one who
		// acted.
		if (lastToken != token) {
			mCurrenPlayerSpinCount = 0;
		}
		// A null token means there is no next player, so the game ends.
		if (token != null) {
			CurrentPlayer = GetPlayerForRdsid (token);
			CurrentPlayer.SpinNumber = spinNum;
			mGameFSM.ChangeState (WaitForRollState.Instance);
			// A local player waits for its own roll. For a remote player the room's message queue
			// resumes after 0.2 s so its next action is handled.
			if (!CurrentPlayer.IsMe) {
				yield return new WaitForSeconds (0.2f);
				LudoGame.StartCoroutine (GameRoom.mGameRoom.ProcessMessageQueue ());
			}
		} else {
			mGameFSM.ChangeState (GameOverState.Instance);
		}
	}


	public override IEnumerator DecideNextTurn (Pawn pawn)
	{
		// For the local player the FSM returns to ReadyState and the message queue resumes, so the
		// room's next action decides the turn. For a remote player StartTimer applies the stored
		// action.
		if (CurrentPlayer.IsMe) {
			if (mGameFSM.CurrentState != ReadyState.Instance) {
				mGameFSM.ChangeState (ReadyState.Instance);
			}
			LudoGame.StartCoroutine (GameRoom.mGameRoom.ProcessMessageQueue ());

		} else {
			LudoGame.StartCoroutine (StartTimer ());
		}

		yield break;
	}

	public override void ChoosePawn ()
	{
		base.ChoosePawn ();
		// While a remote player chooses, the message queue resumes so its move message can be
		// handled.
		if (!CurrentPlayer.IsMe) {
			LudoGame.StartCoroutine (GameRoom.mGameRoom.ProcessMessageQueue ());
		}
	}

	public override Tile PawnChosen (Pawn p, bool botMode)
	{
        
		Tile tile = base.PawnChosen (p, botMode);
		// Local moves are reported to the room even when p and tile are null, after the pawns are
		// disabled and the timer is stopped.
		if (CurrentPlayer.IsMe) {
			CurrentPlayer.DisablePlayerPawns ();
			CurrentPlayer.KillTimer (CurrentPlayer.mPlayerProfile, botMode);
			GameRoom.mGameRoom.sendMoveMessage (p, tile, CurrentPlayer);
		}
		if (p == null) {
			RTLog.Log ("Cant choose pawn. So continuing.");
			LudoGame.StartCoroutine (DecideNextTurn (p));
		}

		return tile;

	}

	public override void DiceRolled (int num)
	{
		// Sent first: choosing a remote player's pawn (in base) may already hand the turn on.
		if (CurrentPlayer.IsMe) {
			GameRoom.mGameRoom.sendDiceRolled (num);
		}
		base.DiceRolled (num);

	}

	public override long GetWaitTime ()
	{
		// Example: getDu 2500 gives 500, and getDu 1800 gives -200, which is raised to the floor
		// of 200.
		long du = GameRoom.mGameRoom.mLatency.getDu () - 2000;
		if (du < 200) {
			du = 200;
		}
		return du;
	}

	/// <summary>
	/// Maps server seat colours to the local board colours, using the first character of tile
	/// names. Seats with no player take the colours that follow the last mapped colour (before the
	/// first seat, the colour before the one the local seat order gives it), wrapping after the
	/// last colour. Add throws if two seats map to the same index.
	/// </summary>
	public void MapColor ()
	{
        mTileServerToClient = new Dictionary<string, string>();
        mTileClientToServer = new Dictionary<string, string>();

        // lastColor starts one colour before seat 0's. With mPlayerColor 1 and local order 2 it is
        // (1 - 2 + 3) % 4 = 2, so an empty seat 0 takes colour 3. That matches the colour
        // CreatePlayers gives seat 0: (1 + 2) % 4.
        int lastColor = ((int)LudoGame.mBoard.mPlayerColor - getMyPlayerOrder () + 3) % 4;
		for (int i = 0; i < GameRoom.mGameRoom.mPlayerOrder.Count; i++) {
			
			string token = GameRoom.mGameRoom.mPlayerOrder [i];
			Player p = GetPlayerForRdsid (token);
			string serverIndex;
			string clientIndex;
			if (p != null) {
				// For a filled seat the yard colour is used, and lastColor follows it so later
				// empty seats continue from there.
				serverIndex = LudoGame.mBoard.GetColorIndex (i);
				clientIndex = LudoGame.mBoard.GetColorIndex ((int)p.PlayerYard.color);
				lastColor = (int)p.PlayerYard.color;
			} else {
				serverIndex = LudoGame.mBoard.GetColorIndex (i);
				clientIndex = LudoGame.mBoard.GetColorIndex (lastColor = (lastColor + 1) % 4);
			}

			mTileServerToClient.Add (serverIndex, clientIndex);
			mTileClientToServer.Add (clientIndex, serverIndex);
		}

	}

	public override string ChangeServerTileNameToClientBoard (string tileName)
	{
		// Only the first character is swapped and the rest is kept. An unmapped first character
		// makes the Dictionary indexer throw KeyNotFoundException, and an empty name makes
		// Substring throw.
		return mTileServerToClient [tileName.Substring (0, 1)] + tileName.Remove (0, 1);
	}

	public override string ChangeClientTileNameToServerBoard (string tileName)
	{
		return mTileClientToServer [tileName.Substring (0, 1)] + tileName.Remove (0, 1);
	}

	public void DisplayChatMessage (JSONNode jsonNode)
	{
		try {
			// An unknown rdsid gives a null player; the exception that follows is ignored and no
			// message is shown.
			Player player = GetPlayerForRdsid ((string)jsonNode ["rdsid"]);
			player.mPlayerProfile.DisplayMessage ((string)jsonNode ["type"], jsonNode ["m"].AsInt, player.IsMe);
		} catch (System.Exception) {
		}
	}

	public override Player GetPlayerForRdsid (string rdsid)
	{
		// Linear search of mPlayers. Players removed by DelPlayer are no longer found, so null is
		// returned for them.
		foreach (Player player in LudoGame.mPlayers) {
			if (player.rdsid == rdsid) {
				return player;
			}
		}
		return null;
	}

	public override void ShowGameOver ()
	{
		GameRoom.mGameRoom.StartGameRoomDisconnection ();
		base.ShowGameOver ();
	}



	public override void QuittingGame ()
	{
		// This override only starts the room disconnection and does not call the base method.
		GameRoom.mGameRoom.StartGameRoomDisconnection ();
        
	}
}
