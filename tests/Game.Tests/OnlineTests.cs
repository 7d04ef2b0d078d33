/*
 * Tests online play between this client and a StompPlayer over the room server. A two-player match
 * is played through to a win by disconnect, and silent turns are shown to switch on bot mode,
 * followed by a server shutdown. Other tests skip the network: RemoteGame seats players in
 * GameRoom by hand and Feed pushes server messages into its queue. These check message holding and
 * the disconnect limit, replay on resume, latency averaging, and the colour mapping between server
 * seats and the board.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : RoomTest
{
    /// <summary>amir waits in a two-player room of 1000; this player joins it from the home screen.</summary>
    StompPlayer Meet()
    {
        StompPlayer friend = Friend("amir");
        // amir waits in a two-player room with a fee of 1000, unlocked, so this player can match
        // into it.
        friend.Join(1000, false, false);
        Until(() => friend.Last("JOINED") != null);
        Connect("MultiPlayerButton");
        // TwoPlayersToggle and one step of RoomCostUp pick the same kind of room amir is in, with
        // a fee of 1000.
        Run("click TwoPlayersToggle", "click RoomCostUp", "click PlayButton");
        Assert.Equal(5000, Me.mPlayerChips);   // the fee is taken when the game starts, so a failed join costs nothing
        Until(() => In("PlayerMatchingScene") && TextOf("Seat1/Name") == "amir");
        Until(() => In("GameScene") && Game.GameManager?.CurrentPlayer != null);
        Assert.Equal(4000, Me.mPlayerChips);
        return friend;
    }

    [Fact]
    public void TwoPlayersOfOneFeeMeetAndPlayTheServersTurnsAndTheOneLeftWins()
    {
        StompPlayer friend = Meet();
        int last = 0;
        Player mine = null, theirs = null;
        Until(() => {
            // On every poll the friend plays any turn the server gives it, and this player rolls
            // and moves when its dice button is live.
            friend.PlayTurn(ref last);
            if (Get<Button>("DiceButton").interactable) Run("click DiceButton", "wait 1", "click Pawn(Clone)");
            mine = (Player)Game.mPlayers[0];
            theirs = (Player)Game.mPlayers[1];
            // The poll stops once a friend pawn stands on a tile whose second letter is not Y
            // (yard tiles look like RY1), it is this player's turn again, and this client's board
            // positions for the friend, turned into server tile names, match the friend's own
            // list.
            return friend.Pawns != null && friend.Pawns.Any(t => t[1] != 'Y') && Game.GameManager.CurrentPlayer == mine
                && theirs.Pawns.Select(p => Game.GameManager.ChangeClientTileNameToServerBoard(p.Tile.mTileName)).SequenceEqual(friend.Pawns);
        }, 60);
        // Every sn the server sent in SPIN must match, in order, the number this client printed as
        // rolled.
        int[] drawn = friend.All("SPIN").Select(m => (int)m["sn"]).ToArray();
        int[] shown = Output.Where(l => l.Contains("dice rolled num")).Select(l => int.Parse(l.Split(':').Last().Trim())).ToArray();
        Assert.Equal(drawn, shown.Take(drawn.Length));

        // With its only opponent gone this player wins first place: two fees of 1000 give 2000,
        // and 4000 + 2000 = 6000 chips.
        friend.Send("DISCONNECT", new System.Text.Json.Nodes.JsonObject());
        Until(() => Find("GameOverPanel") != null && Get<Text>("Header").text == "VICTORY!");
        Assert.Equal(1, mine.PlayerYard.WinPosition);
        Assert.Equal("2000", Get<Text>("ChipsWon").text);
        Assert.Equal(6000, Me.mPlayerChips);
    }

    [Fact]
    public void ASilentPlayerTurnsOnBotModeAndAStoppedServerShowsTheConnectionFailedPanel()
    {
        StompPlayer friend = Meet();
        int last = 0;
        Until(() => {
            friend.PlayTurn(ref last);
            // The friend keeps playing its own turns while this player does nothing until the
            // toast appears.
            return Printed("TOAST: Bot mode activated");   // this player's turn ran out
        });
        Assert.True(((Player)Game.mPlayers[0]).mPlayerProfile.mBotImage.activeSelf);

        // Shutting the server down must bring up the connection-failed modal with the retry
        // message.
        Server.Dispose();
        Until(() => TextOf("ConnectionFailedModal/Question") == "Disconnected. Please retry later.");
    }

    // ---- GameRoom's rules, on a remote game fed by hand (no network): the seats as BEGIN leaves them ----

    static string MyId => GameData.mGameData.getRdsid();
    static GameManager Manager => Game.GameManager;
    /// <summary>
    /// "me" stands for this player's rdsid, so tests can name seats the same way Feed does.
    /// </summary>
    static Player Seat(string rdsid) => Manager.GetPlayerForRdsid(rdsid == "me" ? MyId : rdsid);

    void RemoteGame(int colour, params string[] order)
    {
        Start("HomeScene");
        // The colour is stored before the scene loads, because the board's colour mapping depends
        // on this player's colour.
        PlayerPrefs.SetInt("PlayerColor", colour);
        GameData.mGameData.mGameType = GameType.MultiPlayer;
        string[] ids = order.Select(id => id == "me" ? MyId : id).ToArray();
        GameRoom.mGameRoom.mPlayerOrder.AddRange(ids);
        // Empty strings keep their places in the seat order but get no PlayerInfo, leaving those
        // seats empty.
        GameRoom.mGameRoom.mPlayerInfos.AddRange(ids.Where(id => id != "").Select(id => new PlayerInfo { rdsid = id, playerName = id, ImageUrl = "" }));
        GameRoom.mGameRoom.mGameRoomConnected = true;
        Run("scene GameScene", "wait 1");
    }

    /// <summary>A server message (quotes written '), with the server time and a turn of 10 s; "me" is this player.</summary>
    static void Feed(string json, bool paused = false)
    {
        // Single quotes become double quotes, and the quoted "me" becomes the real rdsid:
        // {'token':'me'} turns into {"token":"<this player's rdsid>"}.
        SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(json.Replace('\'', '"').Replace("\"me\"", "\"" + MyId + "\""));
        // Server time is set to now and the turn to 10 s, so messages are never stale and their
        // timers stay predictable.
        node["ts"].AsLong = Latency.CurrentTimeMillis();
        node["du"].AsLong = 10000;
        GameRoom.mGameRoom.WriteToMessageQueue(node, paused);
    }

    /// <summary>
    /// Builds an ACTION message, for example Action(1, "me", 4) gives
    /// {'TYPE':'ACTION','rmsgid':1,'token':'me','sn':4,'lt':'','ls':0,'lmp':-1,'p':{'p':[]}};
    /// players fills the snapshot list in p.p.
    /// </summary>
    static string Action(int id, string token, int sn, string players = "", string lt = "", int lmp = -1) =>
        "{'TYPE':'ACTION','rmsgid':" + id + ",'token':'" + token + "','sn':" + sn + ",'lt':'" + lt + "','ls':0,'lmp':" + lmp + ",'p':{'p':[" + players + "]}}";

    [Fact]
    public void TheQueueHoldsWhatTheSceneCannotTakeYetAndMoreThanThirtyPendingInGameSceneDisconnect()
    {
        // Seats are this player, empty, amir, empty.
        RemoteGame(0, "me", "", "amir", "");
        Feed(Action(1, "me", 4));
        Assert.Same(WaitForRollState.Instance, Manager.GetCurrentState());
        // This player's turn is running, so the SPIN for amir must stay in the queue.
        Feed("{'TYPE':'SPIN','token':'amir','sn':4}");   // held: this player's turn runs
        Run("wait 1");
        Assert.Single(GameRoom.mGameRoom.mMessageQueue);

        // Thirty more make 31 pending messages, which is more than thirty, so the latency tracker
        // must flag a disconnect.
        for (int i = 0; i < 30; i++) Feed("{'TYPE':'SPIN','token':'amir','sn':4}");
        Assert.True(GameRoom.mGameRoom.mLatency.disconnect);
        // Moving the last taken time back 76 s must bring up the inactivity disconnect panel.
        GameRoom.mGameRoom.mLatency.lastClientTS = Latency.CurrentTimeMillis() - 76000;   // nothing taken for 76 s
        Run("wait 0.5");
        Assert.Equal("Disconnected due to inactivity.", Get<Text>("ConnectionFailedModal/Question").text);
    }

    [Fact]
    public void AResumeReplaysFromTheLastActionAndRemovesPlayersMissingFromIt()
    {
        RemoteGame(0, "me", "amir", "bea", "chen");
        Feed(Action(1, "amir", 3));
        Run("pause");
        Feed("{'TYPE':'SPIN','token':'amir','sn':3}", true);
        // The snapshot has no entry for chen, so chen must be removed, and amir's first pawn is on
        // G4.
        Feed(Action(2, "bea", 6, "{'rdsid':'me','pawns':['RY1','RY2','RY3']},{'rdsid':'amir','pawns':['G4','GY2','GY3']},{'rdsid':'bea','pawns':['YY1','YY2','YY3']}", "amir", 0), true);
        Feed("{'TYPE':'SPIN','token':'bea','sn':6}", true);
        // Nothing is played while paused; all three messages wait in the queue.
        Assert.Equal(3, GameRoom.mGameRoom.mMessageQueue.Count);
        Run("resume", "wait 1");

        Assert.Null(Seat("chen"));
        Assert.False(Find("Profile3"));
        Assert.Equal("G4", Seat("amir").Pawns[0].Tile.mTileName);
        Assert.Same(Seat("bea"), Manager.CurrentPlayer);
        // After the snapshot is applied, bea's SPIN of 6 is replayed on top of it.
        Assert.Equal(6, Manager.CurrentNumber);   // bea's spin, replayed after the snapshot
        Assert.Empty(GameRoom.mGameRoom.mMessageQueue);
    }

    [Fact]
    public void LatencyKeepsARunningMeanAndTheTurnTimeLeft()
    {
        var latency = new Latency();
        long now = Latency.CurrentTimeMillis();
        latency.calculateLatency(now);
        latency.calculateLatency(now - 1000);   // a message sent 1 s before the last, arriving now
        Assert.InRange(latency.getLatency(), 750, 900);   // (500 + 1000) / 2, and half the time between the calls
        latency.setDu(10000);
        Assert.Equal(10000 - latency.getLatency(), latency.getDu());
        latency.calculateLatency(now + 100000);   // far ahead: the mean drops below zero, taken as 0
        Assert.Equal(0, latency.getLatency());
        Assert.Equal(10000, latency.getDu());
    }

    [Fact]
    public void ColoursMapBetweenServerSeatsAndTheBoardAndTheLocalPlayersSpinIsIgnored()
    {
        // With this player BLUE and amir first in server order, amir must get GREEN.
        RemoteGame((int)PlayerColor.BLUE, "amir", "", "me", "");
        var remote = (RemoteGameManager)Manager;
        Assert.Equal(PlayerColor.GREEN, Seat("amir").PlayerYard.color);
        // Server colours move one step on the client board: R to G, G to Y, Y to B, B to R, and
        // yard names such as BY2 become RY2. The reverse mapping undoes each of these.
        Assert.Equal(new[] { "G5", "Y20", "B1", "RY2" }, new[] { "R5", "G20", "Y1", "BY2" }.Select(remote.ChangeServerTileNameToClientBoard));
        Assert.Equal(new[] { "R5", "G20", "Y1", "BY2" }, new[] { "G5", "Y20", "B1", "RY2" }.Select(remote.ChangeClientTileNameToServerBoard));

        // This player's turn: rolled, no move; its own SPIN comes back from the server and is taken, not played.
        Feed(Action(1, "me", 2));
        Run("click DiceButton", "wait 1");
        Assert.Same(ReadyState.Instance, Manager.GetCurrentState());
        // The server echoes this player's own SPIN; it must leave the queue without changing the
        // state.
        Feed("{'TYPE':'SPIN','token':'me','sn':2}");
        Run("wait 1");
        Assert.Empty(GameRoom.mGameRoom.mMessageQueue);
        Assert.Same(ReadyState.Instance, Manager.GetCurrentState());
        Feed(Action(2, "amir", 5, "", "me"));
        Feed("{'TYPE':'SPIN','token':'amir','sn':5}");
        Run("wait 1");
        Assert.Equal((Seat("amir"), 5), (Manager.CurrentPlayer, Manager.CurrentNumber));

        // Empty seats, one of them first, take the board's colours in turn from the local player's.
        EngineLoop.Reset();
        // With RED and an empty first seat, amir in the fourth seat must get YELLOW, and the
        // server's R, G, Y, B map to B, R, G, Y.
        RemoteGame((int)PlayerColor.RED, "", "me", "", "amir");
        remote = (RemoteGameManager)Manager;
        Assert.Equal(PlayerColor.YELLOW, Seat("amir").PlayerYard.color);
        Assert.Equal(new[] { "B1", "R1", "G1", "Y1" }, new[] { "R1", "G1", "Y1", "B1" }.Select(remote.ChangeServerTileNameToClientBoard));
    }

    [Fact]
    public void AHomePanelHiddenAndShownAgainStillConnectsToTheRoomServer()
    {
        Start("HomeScene");
        GameObject home = Find("HomeScreenPanel");
        home.SetActive(false);
        // Hiding and showing the home panel must not stop the MultiPlayer button from reaching the
        // game selection scene.
        home.SetActive(true);
        Run("click MultiPlayerButton");
        Until(() => In("GameSelectionScene"));
    }
}

