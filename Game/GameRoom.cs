/*
 * Keeps one persistent game-room object that talks to the game server over STOMP, turning outgoing
 * game events into JSON messages and incoming ones into C# events that scene code subscribes to.
 * Incoming messages go OnMessage → WriteToMessageQueue → ProcessMessageQueue, which handles only
 * the head of the queue, removes it and restarts itself after the end of the frame, so at most one
 * message is handled per coroutine step. Each scene only accepts certain message types, and the
 * rest stay queued until a later trigger. When the app resumes or a game manager is assigned,
 * ResetGameState skips ahead to the newest ACTION snapshot and rebuilds the board from it. Latency
 * tracks server and client timestamps, and its disconnect flag halts all message handling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using SimpleJSON;
using WebSocketSharp;

/// <summary>
/// Singleton MonoBehaviour: the first instance is kept in mGameRoom and any later one destroys its
/// own GameObject in Awake.
/// </summary>
public class GameRoom : MonoBehaviour
{
    public static GameRoom mGameRoom;
    /// <summary>
    /// Holds parsed JSONNode messages in arrival order with the head at index 0; CHAT messages
    /// never enter it.
    /// </summary>
    public ArrayList mMessageQueue;
    public List<PlayerInfo> mPlayerInfos;
    /// <summary>
    /// Seat order taken from BEGIN; an empty string marks an empty seat, both for server value "-1"
    /// and for a player removed by DelPlayer, so remaining seats keep their indices.
    /// </summary>
    public List<string> mPlayerOrder;
    private GameManager mGameManager;
    public string mName;

    public event Action MoveToGameRoom;
    public event Action StompConnected;
    public event Action<string> JoinedRoom;
    public event Action<PlayerInfo> PlayerAdded;
    public event Action<string> PlayerDeleted;
    public event Action<JSONNode, bool> ActionReceived;
    public event Action<JSONNode> SpinReceived;
    public event Action<JSONNode> OnChatMessage;
    public event Action RoomNotFound;
    public event Action OnClose;
    public event Action OnError;
    public event Action OnLatencyDisconnect;


    
    /// <summary>
    /// rmsgid of the last ACTION handled; echoed back in outgoing SPIN and MOVE messages.
    /// </summary>
    private int mRoomMsgId;
    /// <summary>
    /// Starts as a random value from 0 to 999999 and goes up by one on each ConnectServer, so every
    /// connection gets a new player key and JOIN cid.
    /// </summary>
    public int cid;
    /// <summary>
    /// Reset to cid on each connect and incremented before each Subscribe, so the first
    /// subscription after ConnectServer uses cid + 1.
    /// </summary>
    public int tmpCid;
    public bool mGamePaused;
    /// <summary>
    /// Set true by Connected and false on socket close, socket error or DisconnectStomp; resume
    /// handling does nothing while it is false.
    /// </summary>
    public bool mGameRoomConnected;
    public Latency mLatency;

    private StompClient mStompClient;

    void Awake()
    {
        // Only the first instance creates the shared collections, the Latency tracker and the
        // StompClient.
        if (mGameRoom == null)
        {
            Application.runInBackground = false;
            mGameRoom = this;
            mPlayerInfos = new List<PlayerInfo>();
            mMessageQueue = new ArrayList();
            mPlayerOrder = new List<string>();
            cid = UnityEngine.Random.Range(0, 1000000);
            mLatency = new Latency();
            mStompClient = new StompClient(this);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    void Update()
    {
        // Fires only when the disconnect flag is set and more than 75000 ms have passed since the
        // last timestamp Latency recorded; lastClientTS starts at long.MaxValue, so the difference
        // is negative until a message has been timed.
        if (mGameManager != null && Latency.CurrentTimeMillis() - mLatency.lastClientTS > 75000 && mLatency.disconnect)
        {
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                // Clearing the manager makes the event fire once; it can fire again only after
                // setGameManager supplies a new one.
                mGameManager = null;
                if (OnLatencyDisconnect != null)
                    OnLatencyDisconnect();
            }
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        RTLog.Log("application focus : " + (hasFocus ? "true" : "false"));
        
    }

    void OnApplicationPause(bool pauseStatus)
    {
        RTLog.Log("application Pause : " + (pauseStatus ? "true" : "false"));
        // Pausing just records the flag. Resuming also just records it unless the active scene is
        // GameScene or PlayerMatchingScene; only then is the queue caught up.
        if (pauseStatus ||(SceneManager.GetActiveScene().name != "GameScene" && SceneManager.GetActiveScene().name != "PlayerMatchingScene") )
        {
            mGamePaused = pauseStatus;
            RTLog.Log("pauseStatus true. so returning");
            return;
        }

        StartCoroutine(ResetGameStateCoRoutine(pauseStatus));

        
    }

    IEnumerator ResetGameStateCoRoutine(bool pauseStatus)
    {
        // Waits until the end of the frame before clearing the paused flag and touching the queue.
        yield return new WaitForEndOfFrame();
        mGamePaused = pauseStatus;
        if(mGameRoomConnected)
        {
            // Without a RemoteGameManager there is no board to rebuild, so queued messages are
            // simply replayed from the head.
            if (mGameManager == null || !(mGameManager is RemoteGameManager))
            {
                RTLog.Log("mGameManager is null. so returning");
                StartCoroutine(ProcessMessageQueue());
            }
            else
            {
                ResetGameState();
            }
        }
    }

    /// <summary>
    /// Catches up after a pause or a new manager by jumping to the newest ACTION in the queue
    /// instead of replaying every message. Example: queue [ADD, ACTION, SPIN, ACTION, SPIN] scans
    /// from index 4 and stops at 3, removes the first three items and leaves [ACTION, SPIN]. That
    /// ACTION stays at the head, so the ProcessMessageQueue(false, false) call at the end also
    /// hands it to ActionReceived with playback false.
    /// </summary>
    public void ResetGameState()
    {
        RTLog.Log("mMessageQueue.Count : " + mMessageQueue.Count.ToString());
        // With zero or one queued message there is nothing to skip.
        if (mMessageQueue.Count > 1)
        {
            bool reset = false;
            int i = mMessageQueue.Count - 1;
            // The loop stops before index 0, so an ACTION sitting only at the head does not count
            // as a reset point.
            for (; i > 0; i--)
            {
                JSONNode itemObj = (JSONNode)mMessageQueue[i];
                if (itemObj["TYPE"].Value == "ACTION")
                {
                    reset = true;
                    break;
                }
            }

            if (!reset)
            {
                RTLog.Log("reset is false. so returning");
                StartCoroutine(ProcessMessageQueue());
            }
            else
            {
                RTLog.Log("message queue size before removal : " + mMessageQueue.Count);
                // Drops everything before index i, so the chosen ACTION becomes mMessageQueue[0].
                mMessageQueue.RemoveRange(0, i);

                RTLog.Log("message queue size after removal : " + mMessageQueue.Count);
                ArrayList onlinePlayers = new ArrayList();
                
                JSONNode itemObj = (JSONNode)mMessageQueue[0];

                // The snapshot lists players under p.p; every rdsid found is remembered as still
                // online.
                JSONNode valueNode = itemObj["p"];
                JSONArray playersNode = valueNode["p"].AsArray;
                for (int j = 0; j < playersNode.Count; j++)
                {
                    JSONNode singlePlayer = playersNode[j];
                    //If pawns are all at home then player has won.

                    string rdsid = (string)singlePlayer["rdsid"];
                    onlinePlayers.Add(rdsid);

                    bool won = true;
                    JSONArray pawnsNode = singlePlayer["pawns"].AsArray;
                    // A player counts as a winner only if every pawn name ends with "H"; an empty
                    // pawns array leaves won true.
                    for (int k = 0; k < pawnsNode.Count; k++)
                    {
                        string pawn = (string)pawnsNode[k];

                        if (!pawn.EndsWith("H"))
                        {
                            won = false;
                            break;
                        }

                    }

                    //Player has won
                    if (won)
                    {
                        // Winners get their yard's win marker and the rank from LudoGame.GetRank.
                        Player winningPlayer = mGameManager.GetPlayerForRdsid(rdsid);
                        winningPlayer.PlayerYard.Win.gameObject.SetActive(true);
                        winningPlayer.PlayerYard.WinPosition = mGameManager.LudoGame.GetRank();
                        winningPlayer.PlayerYard.WinPositionText.text = mGameManager.LudoGame.GetRank().ToString();
                    }
                }

                // A copy: DelPlayer takes the player out of mPlayers.
                IEnumerator playerEnumerator = new ArrayList(mGameManager.LudoGame.mPlayers).GetEnumerator();
                while(playerEnumerator.MoveNext())
                {
                    Player player = (Player)playerEnumerator.Current;
                    // Players present locally but missing from the snapshot are removed through
                    // DelPlayer, which also blanks their seat and raises PlayerDeleted.
                    if(!onlinePlayers.Contains(player.rdsid))
                    {
                        DelPlayer(player.rdsid);
                    }
                }
                
                RTLog.Log("resetting gameeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeee");
                // Halts the current player's dice, dice mesh, pawn input and timer so nothing from
                // the old turn keeps running once the board is replaced.
                if (mGameManager.CurrentPlayer != null)
                {
                    mGameManager.CurrentPlayer.mDice.StopDiceRoll();
                    mGameManager.CurrentPlayer.mDice.DisableButton();
                    mGameManager.CurrentPlayer.mDiceMesh.transform.parent.gameObject.SetActive(false);
                    mGameManager.CurrentPlayer.DisablePlayerPawns();
                    mGameManager.CurrentPlayer.KillTimer(mGameManager.CurrentPlayer.mPlayerProfile, false);
                }
                // The state machine is put in ReadyState before the board is rebuilt from the
                // snapshot.
                mGameManager.mGameFSM.ChangeState(ReadyState.Instance);
                mGameManager.ResetGameToGivenState(itemObj);

                StartCoroutine(ProcessMessageQueue(false, false));
            }


        }
        else
        {
            StartCoroutine(ProcessMessageQueue());
        }
    }

    /// <summary>
    /// Clears queue and player lists and drops subscribers of five events (MoveToGameRoom,
    /// JoinedRoom, PlayerAdded, PlayerDeleted, ActionReceived); the other events keep theirs. The
    /// old client's heartbeat is stopped before a new StompClient and a new Latency replace both,
    /// which also clears the disconnect flag and the latency average.
    /// </summary>
    void cleanRoom()
    {
        mMessageQueue.Clear();
        mPlayerInfos.Clear();
        mPlayerOrder.Clear();
        MoveToGameRoom = null;
        JoinedRoom = null;
        PlayerAdded = null;
        PlayerDeleted = null;
        ActionReceived = null;
        mName = null;
        mGameManager = null;

        mStompClient.StopSendingHeartBeat();

        mLatency = new Latency();
        mStompClient = new StompClient(this);
    }

    /// <summary>
    /// cid is bumped before cleanRoom, and connectStomp runs on the fresh client that cleanRoom
    /// creates.
    /// </summary>
    public void ConnectServer()
    {
        RTLog.Log("connecting to server");
        cid++;
        tmpCid = cid;
        cleanRoom();
        mStompClient.connectStomp();
    }

    IEnumerator WaitAndReconnect(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Reconnects with the current player key, which depends on cid at the moment the wait
        // ends.
        mStompClient.reconnect(getPlayerKey());
    }

    public void startReconnectTimer()
    {
        StartCoroutine(WaitAndReconnect(1));
    }

    public void OnRetryStart()
    {
    }

    public void OnRetrySuccess()
    {
    }

    public void Subscribe()
    {
        // tmpCid grows by one on each subscription and is passed with the key.
        tmpCid = tmpCid + 1;
        mStompClient.Subscribe(getPlayerKey(), tmpCid);
    }

    public void UnSubscribe()
    {
        mStompClient.UnSubscribe(getPlayerKey());
    }

    public string getPlayerKey()
    {
        string rdsid = GameData.mGameData.getRdsid();
        // Takes the part of rdsid before its first '-', then appends "-" and cid; e.g. "ab12-xyz"
        // with cid 42 gives "ab12-42". rdsid must contain a '-', because IndexOf returns -1
        // otherwise and Substring throws.
        return rdsid.Substring(0, rdsid.IndexOf('-', 0)) + "-" + cid;
    }

    public void StartStompDisconnection()
    {
        StartCoroutine(DisconnectStomp());
    }

    /// <summary>
    /// The connected flag is cleared first, then unsubscribe runs and, 0.1 s later, disconnect
    /// runs; exceptions from either step are swallowed so cleanRoom always runs at the end.
    /// </summary>
    public IEnumerator DisconnectStomp()
    {
        try
        {
            mGameRoomConnected = false;
            RTLog.Log("unsubscribing stomppppp");
            UnSubscribe();
        }
        catch (Exception e)
        {
        }
        yield return new WaitForSeconds(0.1f);

        try
        {
            RTLog.Log("disconnecting stompp");
            mStompClient.DisconnectStomp();
        }
        catch (Exception e)
        {
        }
        cleanRoom();
    }

    public void StartGameRoomDisconnection()
    {
        StartCoroutine(DisconnectGameRoom());
    }

    /// <summary>
    /// Tells the server this player is leaving the room with an empty RID if none was joined, then
    /// starts the unsubscribe/disconnect sequence without waiting for a reply.
    /// </summary>
    public IEnumerator DisconnectGameRoom()
    {
        string rdsid = GameData.mGameData.getRdsid();

        
        JSONNode jsonNode = new JSONClass();
        jsonNode["TYPE"] = "DISCONNECT";
        jsonNode["RID"] = mName == null ? string.Empty : mName;
        
        jsonNode["rdsid"] = rdsid;

        StompHelper.StompMessage broad = new StompHelper.StompMessage("SEND", jsonNode.ToString());
        broad["content-type"] = "application/json";
        broad["destination"] = "/exchange/" + StompClient.UP_EXCHANGE + "/king.logger";
        mStompClient.sendMessage(broad);
        StartCoroutine(DisconnectStomp());
        yield return null;
    }

    /// <summary>
    /// Socket close handler; marks the room disconnected before notifying listeners.
    /// </summary>
    public void OnWSClose(CloseEventArgs e)
    {
        mGameRoomConnected = false;
        if (OnClose != null)
            OnClose();
    }

    /// <summary>
    /// Socket error handler; marks the room disconnected and raises OnError if anyone listens.
    /// </summary>
    public void OnWSError(ErrorEventArgs e)
    {
        mGameRoomConnected = false;
        if(OnError != null)
        {
            RTLog.Log("raising onerrorrrrrrrrrr");
            OnError();
        }
        else
        {
            RTLog.Log("coulnt raising onerrorrrrrrrrrr");
        }
    }

    /// <summary>
    /// Once the latency check has set the disconnect flag, incoming frames are dropped without
    /// being parsed.
    /// </summary>
    public void OnMessage(StompHelper.StompMessage message, bool whenreceived)
    {
        if (mLatency.disconnect)
            return;
        JSONNode jsonNode = JSON.Parse(message.Body);
        WriteToMessageQueue(jsonNode, whenreceived);
    }

    public void Connected()
    {
        mGameRoomConnected = true;
        if (StompConnected != null)
            StompConnected();
    }

    /// <summary>
    /// Assigning the manager immediately catches up on whatever was queued while it was absent.
    /// </summary>
    public void setGameManager(GameManager manager)
    {
        mGameManager = manager;
        ResetGameState();
    }

    /// <summary>
    /// CHAT skips the queue and is dropped entirely if it arrives during a pause. Other types are
    /// always stored, but during a pause they are not processed until a later trigger starts
    /// ProcessMessageQueue.
    /// </summary>
    public void WriteToMessageQueue(JSONNode jsonNode, bool receivedDuringPause)
    {
        RTLog.Log("writing to queue, received during pause : " + (receivedDuringPause?"true":"false"));
        if (jsonNode["TYPE"].Value == "CHAT")
        {
            if(!receivedDuringPause)
                StartCoroutine(ProcessChatMessage(jsonNode));
        }
        else
        {
            mMessageQueue.Add(jsonNode);
            if(!receivedDuringPause)
                StartCoroutine(ProcessMessageQueue(true, true));
        }
    }

    /// <summary>
    /// Default replay: playback true and serverMsg false, so the overflow check is skipped.
    /// </summary>
    public IEnumerator ProcessMessageQueue()
    {
        return ProcessMessageQueue(true, false);
    }

    /// <summary>
    /// Chat is shown only when a game manager exists and the scene is neither game selection nor
    /// player matching; otherwise it is discarded.
    /// </summary>
    public IEnumerator ProcessChatMessage(JSONNode jsonNode)
    {
        if (mLatency.disconnect)
            yield break;
        if (SceneManager.GetActiveScene().name == "GameSelectionScene" || SceneManager.GetActiveScene().name == "PlayerMatchingScene" || mGameManager == null)
            yield break;
        try
        {

            if (jsonNode["TYPE"].Value == "CHAT")
            {
                if (OnChatMessage != null)
                    OnChatMessage(jsonNode);
            }
            
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Looks only at the head message. Every early yield break leaves it queued for the next
    /// trigger. After a message is handled, it is removed and a new coroutine is started a frame
    /// later for the next one, so the chain ends when the queue is empty. playback is passed to
    /// ActionReceived, and serverMsg turns on the backlog check.
    /// </summary>
    public IEnumerator ProcessMessageQueue(bool playback, bool serverMsg)
    {
        RTLog.Log("ProcessMessageQueue playback : " + (playback?"true":"false") + " serverMsg : " + (serverMsg?"true":"false"));
        if (mLatency.disconnect)
            yield break;
        if (mMessageQueue.Count > 0)
        {
            JSONNode jsonNode = (JSONNode)mMessageQueue[0];

            if (serverMsg)
            {
                // A backlog of more than 30 messages in GameScene while new ones arrive sets the
                // disconnect flag, which stops all further handling and lets Update raise
                // OnLatencyDisconnect.
                if(SceneManager.GetActiveScene().name == "GameScene" && mMessageQueue.Count > 30)
                {
                    mLatency.disconnect = true;
                    yield break;
                }
            }

            // On the selection screen only the room-join result may be handled.
            if (SceneManager.GetActiveScene().name == "GameSelectionScene" && (jsonNode["TYPE"].Value != "JOINED" && jsonNode["TYPE"].Value != "NOTFOUND"))
                yield break;
            

            if (SceneManager.GetActiveScene().name == "PlayerMatchingScene")
            {
                // During matching, gameplay messages wait until the game scene is up.
                if(jsonNode["TYPE"].Value == "ACTION" || jsonNode["TYPE"].Value == "SPIN" || jsonNode["TYPE"].Value == "CHAT")
                    yield break;
            }

            if (SceneManager.GetActiveScene().name == "GameScene" && mGameManager == null)
                yield break;
            if (SceneManager.GetActiveScene().name == "GameScene" && mGameManager != null && !mGameManager.IsGameReadyForMessages())
            {
                if(jsonNode["TYPE"].Value != "CHAT")
                    yield break;
            }

            // Every handled message updates the latency average from its ts field and the turn
            // duration from its du field.
            mLatency.calculateLatency(jsonNode["ts"].AsLong);
            mLatency.setDu(jsonNode["du"].AsLong);
            if (jsonNode["TYPE"].Value == "JOINED")
            {
                // JOINED carries the room name, the entry fee and the players already present.
                // JoinedRoom is raised before they are added, and AddPlayer gets updateUI false,
                // so PlayerAdded is not raised for them.
                JSONNode valueNode = jsonNode["p"];
                JSONArray playersNode = valueNode["p"].AsArray;
                mName = jsonNode["n"].Value;
                GameData.mGameData.mRoomEntry = valueNode["fee"].AsLong;

                if (JoinedRoom != null)
                    JoinedRoom("PlayerMatchingScene");

                for (int i = 0; i < playersNode.Count; i++)
                {
                    JSONNode singlePlayer = playersNode[i];
                    AddPlayer(singlePlayer , false);
                }
            }
            else if (jsonNode["TYPE"].Value == "ADD")
            {
                JSONNode valueNode = jsonNode["p"];
                // A single new player; PlayerAdded fires unless the player is the local one.
                AddPlayer(valueNode , true);
            }
            else if (jsonNode["TYPE"].Value == "DEL")
            {
                JSONNode valueNode = jsonNode["p"];
                string rdsid = valueNode["rdsid"].Value;

                DelPlayer(rdsid);
            }
            else if (jsonNode["TYPE"].Value == "BEGIN")
            {
                JSONArray arrayNode = jsonNode["order"].AsArray;
                for (int i = 0; i < arrayNode.Count; i++)
                {
                    if (arrayNode[i].Value == "-1")
                        mPlayerOrder.Add(string.Empty);
                    else
                        mPlayerOrder.Add(arrayNode[i].Value);
                }

                if (MoveToGameRoom != null)
                    MoveToGameRoom();
            }
            else if (jsonNode["TYPE"].Value == "ACTION")
            {
                // Stores the message id so that later SPIN and MOVE messages refer to this action.
                mRoomMsgId = jsonNode["rmsgid"].AsInt;

                if (ActionReceived != null)
                    ActionReceived(jsonNode, playback);
            }
            else if (jsonNode["TYPE"].Value == "SPIN")
            {
                // Looks up the player named by token and forwards spins from other players only,
                // so the local player's own roll is not replayed.
                Player spinPlayer = mGameManager.GetPlayerForRdsid((string)jsonNode["token"]);
                if (!spinPlayer.IsMe)
                {
                    if (SpinReceived != null)
                        SpinReceived(jsonNode);
                }
            }
            else if (jsonNode["TYPE"].Value == "CHAT")
            {
                if (OnChatMessage != null)
                    OnChatMessage(jsonNode);
            }
            else if (jsonNode["TYPE"].Value == "NOTFOUND")
            {
                RoomNotFound();
            }

            // The count is checked again because a handler may have emptied the queue, for example
            // by reaching cleanRoom.
            if (mMessageQueue.Count > 0)
                mMessageQueue.RemoveAt(0);

            // Waits until the end of the frame before chaining the next message, so each message
            // gets its own frame.
            yield return new WaitForEndOfFrame();
            StartCoroutine(ProcessMessageQueue());
            yield return null;
        }
    }

    /// <summary>
    /// Does nothing until a room name has been received in JOINED.
    /// </summary>
    public void SendStartMessage()
    {
        string rdsid = GameData.mGameData.getRdsid();
        

        if (mName == null || mName == string.Empty)
            return;


        JSONNode jsonNode = new JSONClass();
        jsonNode["TYPE"] = "START";
        jsonNode["RID"] = mName;
        jsonNode["rdsid"] = rdsid;


        StompHelper.StompMessage broad = new StompHelper.StompMessage("SEND", jsonNode.ToString());
        broad["content-type"] = "application/json";
        broad["destination"] = "/exchange/" + StompClient.UP_EXCHANGE + "/king.logger";
        mStompClient.sendMessage(broad);
    }

    public void SendJoinMessage(long mServerFee,bool fourplayers , bool privateRoom)
    {
        SendJoinMessage(mName == null ? string.Empty : mName, mServerFee, fourplayers, privateRoom);
    }

    /// <summary>
    /// The JOIN message carries the player's profile and stats, the requested room, fee,
    /// four-player and private options, and the current cid. It goes to the join.logger routing
    /// key, while all other outgoing messages use king.logger.
    /// </summary>
    public void SendJoinMessage(string roomName ,long mServerFee, bool fourplayers , bool privateRoom)
    {
        string rdsid = GameData.mGameData.getRdsid();
        string playerName = GameData.mGameData.getName();
        long chips = GameData.mGameData.getChips();

        JSONNode jsonNode = new JSONClass();
        jsonNode["c"].AsLong = GameData.mGameData.mPlayerData.mPlayerChips;
        jsonNode["rdsid"] = rdsid;
        jsonNode["RID"] = roomName;
        jsonNode["lvl"].AsLong = GameData.mGameData.mPlayerData.mPlayerLevel;
        jsonNode["xp"].AsFloat = GameData.mGameData.mPlayerData.mPlayerXp;
        jsonNode["tier"].AsInt = GameData.mGameData.mPlayerData.mPlayerTier;
        jsonNode["TYPE"] = "JOIN";
        jsonNode["n"] = playerName;
        jsonNode["i"] = GameData.mGameData.mPlayerData.mPlayerImageUrl;
        jsonNode["4P"].AsBool = fourplayers;
        jsonNode["cid"].AsLong = cid;
        jsonNode["fee"].AsLong = mServerFee;
        jsonNode["pc"].AsInt = GameData.mGameData.mPlayerData.mCludoData.mPawnCaptured;
        jsonNode["wc"].AsInt = GameData.mGameData.mPlayerData.mCludoData.mWinsVsComputer;
        jsonNode["wm"].AsInt = GameData.mGameData.mPlayerData.mCludoData.mWinsVsMultiplayer;
        jsonNode["private"].AsBool = privateRoom;
        
        RTLog.Log("Sending Join message...");
        RTLog.Log(jsonNode.ToString());


        StompHelper.StompMessage broad = new StompHelper.StompMessage("SEND", jsonNode.ToString());
        broad["content-type"] = "application/json";
        broad["destination"] = "/exchange/" + StompClient.UP_EXCHANGE + "/join.logger";
        mStompClient.sendMessage(broad);
    }

    public void SendChatMessage(string type , int mMessageId)
    {
        string rdsid = GameData.mGameData.getRdsid();
        
        

        JSONNode jsonNode = new JSONClass();
        jsonNode["TYPE"] = "CHAT";
        jsonNode["RID"] = mName == null ? string.Empty : mName;
        jsonNode["rdsid"] = rdsid;
        jsonNode["type"] = type;
        // Level is always sent as 0; m carries the chat message id.
        jsonNode["lvl"].AsInt = 0;
        jsonNode["m"].AsLong = mMessageId;

        RTLog.Log("Sending Chat message...");
        RTLog.Log(jsonNode.ToString());
        StompHelper.StompMessage broad = new StompHelper.StompMessage("SEND", jsonNode.ToString());
        broad["content-type"] = "application/json";
        broad["destination"] = "/exchange/" + StompClient.UP_EXCHANGE + "/king.logger";
        mStompClient.sendMessage(broad);
    }

    public void sendDiceRolled(int num)
    {
        string rdsid = GameData.mGameData.getRdsid();
        string playerName = GameData.mGameData.getName();
        long chips = GameData.mGameData.getChips();

        JSONNode jsonNode = new JSONClass();
        jsonNode["TYPE"] = "SPIN";
        jsonNode["RID"] = mName == null ? string.Empty : mName;
        jsonNode["rdsid"] = rdsid;
        // Sends the rolled number together with the last action id seen.
        jsonNode["num"].AsInt = num;
        jsonNode["rmsgid"].AsInt = mRoomMsgId;

        RTLog.Log("Sending Spin message...");
        RTLog.Log(jsonNode.ToString());
        StompHelper.StompMessage broad = new StompHelper.StompMessage("SEND", jsonNode.ToString());
        broad["content-type"] = "application/json";
        broad["destination"] = "/exchange/" + StompClient.UP_EXCHANGE + "/king.logger";
        mStompClient.sendMessage(broad);
    }

    public void sendMoveMessage(Pawn pawn , Tile targetTile , Player player)
    {
        string rdsid = GameData.mGameData.getRdsid();
        string playerName = GameData.mGameData.getName();
        long chips = GameData.mGameData.getChips();


        JSONNode jsonNode = new JSONClass();
        jsonNode["TYPE"] = "MOVE";
        jsonNode["RID"] = mName == null ? string.Empty : mName;
        jsonNode["rdsid"] = rdsid;
        // lmp is the moved pawn's index in player.Pawns, or -1 when no pawn moved or the pawn is
        // not in that list.
        jsonNode["lmp"].AsInt = pawn == null ? -1 : player.Pawns.IndexOf(pawn);
        jsonNode["rmsgid"].AsInt = mRoomMsgId;

        JSONArray allPawns = new JSONArray();
        // Lists the tile of every pawn, with the moved pawn's target in its place. Example: moving
        // pawn 2 of four gives [t0, t1, target, t3] and lmp 2.
        foreach(Pawn playerPawn in player.Pawns)
        {
            if(playerPawn == pawn && targetTile != null)
                allPawns.Add(targetTile.mTileName);

            else
                allPawns.Add(playerPawn.Tile.mTileName);
        }
        for(int i = 0 ; i <allPawns.Count; i++)
        {
            // Client tile names are converted to the server's board naming before sending.
            allPawns[i] = mGameManager.ChangeClientTileNameToServerBoard(allPawns[i]);
        }

        jsonNode["pawns"] = allPawns;

        RTLog.Log("Sending Move message...");
        RTLog.Log(jsonNode.ToString());
        StompHelper.StompMessage broad = new StompHelper.StompMessage("SEND", jsonNode.ToString());
        broad["content-type"] = "application/json";
        broad["destination"] = "/exchange/" + StompClient.UP_EXCHANGE + "/king.logger";
        mStompClient.sendMessage(broad);
    }


    /// <summary>
    /// Removes only the first matching PlayerInfo. The seat is blanked rather than removed so other
    /// seats keep their indices, and PlayerDeleted is raised even when no match was found.
    /// </summary>
    private void DelPlayer(string rdsid)
    {
        for(int i = 0 ; i < mPlayerInfos.Count; i++)
        {
            if(mPlayerInfos[i].rdsid == rdsid)
            {
                mPlayerInfos.RemoveAt(i);
                break;
            }
        }
        for(int i = 0 ; i < mPlayerOrder.Count; i++)
        {
            if(mPlayerOrder[i] == rdsid)
            {
                mPlayerOrder[i] = string.Empty;
                break;
            }
        }
        
        if (PlayerDeleted != null)
            PlayerDeleted(rdsid);
    }

    /// <summary>
    /// Builds a PlayerInfo from a player node and always stores it, including the local player. If
    /// reading pc, wc or wm throws, fixed fallback values are used. The UI event fires only when
    /// updateUI is set and the player is not the local one, and exceptions from handlers are logged
    /// instead of propagating.
    /// </summary>
    private void AddPlayer(JSONNode node , bool updateUI)
    {
        PlayerInfo player = new PlayerInfo();
        player.playerName = node["n"].Value;
        player.ImageUrl = node["i"].Value;
        player.level = node["lvl"].AsInt;
        player.xp = node["xp"].AsFloat;
        player.tier = node["tier"].AsInt;
        player.chips = node["c"].AsLong;
        player.rdsid = node["rdsid"].Value;
        try
        {
            player.mPawnCaptured = node["pc"].AsInt;
            player.mWinsVsComputer = node["wc"].AsInt;
            player.mWinsVsMultiplayer = node["wm"].AsInt;
        }
        catch(Exception e)
        {
            player.mPawnCaptured = 6;
            player.mWinsVsComputer = 1;
            player.mWinsVsMultiplayer = 2;
        }
        mPlayerInfos.Add(player);

        if (!updateUI)
            return;
        string rdsid = GameData.mGameData.getRdsid();
        if (player.rdsid == rdsid)
        {
            return;
        }

        try
        {
            if (PlayerAdded != null)
                PlayerAdded(player);

        }catch(Exception e)
        {
            RTLog.Log("Error1" + e);
        }

    }
}

/// <summary>
/// Estimates network delay from message timestamps and holds the turn duration and the disconnect
/// flag used by GameRoom.
/// </summary>
public class Latency
{
    private readonly static DateTime Jan1st1970 = new DateTime
  (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public static long CurrentTimeMillis()
    {
        // Milliseconds since the Unix epoch in UTC, the same unit as the server ts values.
        return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }
    /// <summary>
    /// Average starts at 500 ms and counts as one sample in the first update.
    /// </summary>
    private long latency = 500;
    private long msgCounter = 0;
    private long lastServerTS = long.MaxValue;
    public long lastClientTS = long.MaxValue;
    /// <summary>
    /// Turn duration in ms; replaced by the du of every handled message.
    /// </summary>
    private long du = 10000;
    public bool disconnect;

    /// <summary>
    /// The first call only records a baseline. Later calls take the client time elapsed minus the
    /// server time elapsed as one delay sample and fold it into a running mean with integer
    /// division. Example: baseline after one message, then 1200 ms on the client and 1000 ms on the
    /// server gives diff 200 and latency (500*1 + 200)/2 = 350.
    /// </summary>
    public void calculateLatency(long serverTS)
    {
        RTLog.Log("server ts " + serverTS);
        RTLog.Log("current ts " + CurrentTimeMillis());
        if (msgCounter == 0)
        {
            lastClientTS = CurrentTimeMillis();
            lastServerTS = serverTS;
        }
        else
        {
            long current = CurrentTimeMillis();
            long diff = current - lastClientTS - (serverTS - lastServerTS);
            latency = (latency * msgCounter + diff) / (msgCounter + 1);
            lastServerTS = serverTS;
            lastClientTS = current;
        }
        msgCounter++;
    }

    public long getLatency()
    {
        // Clock differences can make the average negative, so it is clamped to 0.
        if (latency < 0)
            return 0;
        return latency;
    }

    public void setDu(long du)
    {
        this.du = du;
    }
    public long getDu()
    {
        // Turn time left after network delay; with du 10000 and latency 350 this returns 9650.
        return du - getLatency();
    }
}
