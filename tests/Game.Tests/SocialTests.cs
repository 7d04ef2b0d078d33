/*
 * Tests cover the leaderboard, the buddies list, invitations and the request retry against a
 * GameServer.Server run in-process on free ports, with Settings.HostMap sending the game's backend
 * host names to loopback. Network answers arrive on other threads, so FramesUntil sleeps for real
 * between engine frames. Some tests use a bare TcpListener instead, either to hold an answer back
 * until the panel is closed or to send a body that is not a list. Dispose restores the static
 * settings the tests change before the shared teardown runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SocialTests : HostTest, IDisposable
{
    /// <summary>
    /// Server threads append to this list, so every read and write takes its lock.
    /// </summary>
    readonly List<string> mServerLog = new List<string>();

    void IDisposable.Dispose()
    {
        // These settings are static and would redirect the next test's requests, so they are reset
        // before the shared teardown.
        Settings.HostMap = "";
        Settings.InviteCode = "";
        Settings.RoomServerUrl = "ws://127.0.0.1:15674/ws";
        Dispose();
    }

    /// <summary>
    /// Both backend host names go to the same HTTP port, so one server answers the leaderboard and
    /// the buddies requests.
    /// </summary>
    static void MapHosts(int port) =>
        Settings.HostMap = "api.game-backend.example=127.0.0.1:" + port + ",api.game-server.example=127.0.0.1:" + port;

    /// <summary>The stand-in in-process on free ports, the game's hosts mapped to it; player p2 has asked it with 9000 chips.</summary>
    GameServer.Server StartServer()
    {
        // One port serves the room WebSocket and the other serves HTTP.
        int ws = FreePort(), http = FreePort();
        GameServer.Server server = GameServer.Server.Start(ws, http, line => { lock (mServerLog) mServerLog.Add(line); });
        MapHosts(http);
        Settings.RoomServerUrl = "ws://127.0.0.1:" + ws + "/ws";
        // This blocks until the server has stored player p2-other with 9000 tokens, so the data
        // exists before the game's first request.
        using (var client = new HttpClient()) client.GetStringAsync("http://127.0.0.1:" + http + "/scores/p2-other/tokens/9000").Wait();
        return server;
    }

    bool Logged(string part) { lock (mServerLog) return mServerLog.Any(l => l.Contains(part)); }

    /// <summary>Frames with real time between them (the network answers on other threads), until done; 10 s at most.</summary>
    static void FramesUntil(Func<bool> done)
    {
        // Each pass sleeps 10 ms of real time for the network threads and then advances one engine
        // frame.
        for (int i = 0; i < 1000 && !done(); i++) {
            Thread.Sleep(10);
            EngineLoop.Frame(Host.FrameTime);
        }
        Assert.True(done());
    }

    Transform Cell(string content, int i) => Find(content).transform.GetChild(i);

    [Fact]
    public void TheLeaderBoardRanksThePlayersTheBackendKnows()
    {
        using GameServer.Server server = StartServer();
        Start("HomeScene");
        // The game's own row uses this balance, so the board holds p2 at 9000 and this player at
        // 1234, ranked in that order.
        GameData.mGameData.mPlayerData.mPlayerChips = 1234;

        Run("click LeaderBoardButton");
        FramesUntil(() => Find("LeaderBoardContent").transform.childCount == 2);
        // "show" writes the UI tree into Output as path-and-text lines, which the EndsWith checks
        // below match.
        Run("show");

        Assert.Contains(Output, l => l.EndsWith("LeaderBoardContent/0/Row/Rank: 1"));
        Assert.Contains(Output, l => l.EndsWith("LeaderBoardContent/0/Row/Name: Player p2"));
        Assert.Contains(Output, l => l.EndsWith("LeaderBoardContent/0/Row/Chips: 9000"));
        Assert.Contains(Output, l => l.EndsWith("LeaderBoardContent/1/Row/Rank: 2"));
        Assert.Contains(Output, l => l.EndsWith("LeaderBoardContent/1/Row/Chips: 1234"));
        Assert.Equal("BRONZE", Get<Image>("LeaderBoardContent/1/Row/Badge").sprite.name);
        Assert.Null(Find("ActivityIndicator"));   // stopped
    }

    [Fact]
    public void BuddiesConnectFromHomeAndAreInvitedToTheRoomWhoseCodeJoinsTheInvitedGame()
    {
        using GameServer.Server server = StartServer();
        Start("HomeScene");
        PlayerData me = GameData.mGameData.mPlayerData;

        Run("click BuddiesButton");
        // The wait lasts until the buddy's picture has been downloaded and turned into a sprite,
        // not just until the row exists.
        FramesUntil(() => Find("BuddiesContent/0/Picture")?.GetComponent<Image>().sprite != null);
        Assert.Equal("Player p2", Get<Text>("BuddiesContent/0/Name").text);
        Assert.Equal(8, Get<Image>("BuddiesContent/0/Picture").sprite.texture.width);

        // On the home screen a buddy connects to a friends room; the panel goes back off screen at once.
        RectTransform buddies = (RectTransform)Find("BuddiesPanel").transform;
        // The half-second wait lets the panel slide in. Inviting from home then moves it back to y
        // 800 at once and opens a friends game.
        Run("wait 0.5", "click BuddiesContent/0/InviteButton");
        Assert.Equal(800, buddies.anchoredPosition.y);
        FramesUntil(() => SceneManager.GetActiveScene().name == "GameSelectionScene");
        Assert.Equal(GameType.PlayWithFriends, GameData.mGameData.mGameType);

        // The creator's room: its buddy is invited with the room code, the name and the picture.
        Run("click PlayButton");
        FramesUntil(() => SceneManager.GetActiveScene().name == "PlayerMatchingScene");
        string code = GameRoom.mGameRoom.mName;
        Run("click BuddiesButton");
        FramesUntil(() => Find("BuddiesContent/0/InviteButton") != null);
        Run("click BuddiesContent/0/InviteButton");
        // The invitation is read from the server's record and decoded as the notification the
        // buddy would receive.
        FramesUntil(() => server.State.Invitations().Length == 1);
        var invite = JsonUtility.FromJson<Notification>(server.State.Invitations()[0]);
        Assert.Equal(("p2-other", "gameInvite", code, me.mPlayerImageUrl), (invite.id, invite.payload.type, invite.payload.roomCode, invite.payload.largeIcon));
        Assert.Equal(me.mPlayerName + " is inviting to play Cludo", invite.payload.displayMsg);
        // The button is disabled after one invitation so the same buddy is not invited twice.
        Assert.False(Get<Button>("BuddiesContent/0/InviteButton").interactable);

        // The invited device starts the game with that code: it goes straight to the join.
        Settings.InviteCode = code;
        // The invited device is simulated with its own data folder and a reset engine loop, so it
        // starts with separate saved prefs.
        Settings.DataFolder = Path.Combine(DataFolder, "friend");
        EngineLoop.Reset();
        Start("HomeScene");
        // The server must log a join to that private room with a 500 fee and two players.
        // Afterwards the game has cleared the invite code so it is used only once.
        FramesUntil(() => Logged("-> private room " + code + " fee 500 (2/"));
        Assert.Null(GameData.mGameData.mRoomInviteCode);
    }

    [Fact]
    public void ARankBelowOneIsASeparatorAndATierOutOfRangeShowsTheFirstBadge()
    {
        // Nothing listens on this port, so the panel's own request fails and only the data passed
        // in below is shown.
        MapHosts(FreePort());
        Start("HomeScene");
        Run("click LeaderBoardButton", "wait 0.5");

        // The rank-0 entry becomes a 50-high separator row with its Row hidden. Tier 9 is out of
        // range and, like tier 0, shows BRONZE, while tier 3 shows GOLD.
        Get<LeaderBoardLoader>("LeaderBoardPanel").DataReceived("[{\"name\":\"A\",\"tier\":0,\"tokens\":900,\"rank\":1}," +
            "{\"name\":\"\",\"tier\":0,\"tokens\":0,\"rank\":0},{\"name\":\"B\",\"tier\":9,\"tokens\":20,\"rank\":7},{\"name\":\"C\",\"tier\":3,\"tokens\":10,\"rank\":8}]");

        Transform content = Find("LeaderBoardContent").transform;
        Assert.Equal(new float[] { 100, 50, 100, 100 }, content.Cast<Transform>().Select(t => t.GetComponent<LayoutElement>().preferredHeight));
        Assert.True(Cell("LeaderBoardContent", 1).Find("Separator").gameObject.activeSelf);
        Assert.False(Cell("LeaderBoardContent", 1).Find("Row").gameObject.activeSelf);
        Assert.Equal(new[] { "BRONZE", "BRONZE", "GOLD" },
            new[] { 0, 2, 3 }.Select(i => Cell("LeaderBoardContent", i).Find("Row/Badge").GetComponent<Image>().sprite.name));
    }

    [Fact]
    public void ClosingThePanelWhileTheRequestRunsCancelsIt()
    {
        // Port 0 lets the system pick a free port. Only the leaderboard host is mapped to it, and
        // no answer is sent until the panel has been closed.
        var hold = new TcpListener(IPAddress.Loopback, 0);
        hold.Start();
        Settings.HostMap = "api.game-server.example=127.0.0.1:" + ((IPEndPoint)hold.LocalEndpoint).Port;   // the leaderboard's host only
        Start("HomeScene");
        Run("click LeaderBoardButton");
        // Accepting blocks until the game's request connects, so the close below surely happens
        // while that request is still open.
        using (TcpClient late = hold.AcceptTcpClient()) {
            Run("click LeaderBoardPanelCloseButton");
            string body = "[{\"name\":\"Late\",\"tier\":1,\"tokens\":5,\"rank\":1}]";
            late.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
            // The sleep gives the answer real time to arrive before the frame runs, while the
            // panel is still sliding out.
            Thread.Sleep(300);
            Run("wait 0.1");   // the answer arrives while the panel still slides away
            Assert.True(Find("LeaderBoardPanel").activeSelf);
        }
        hold.Stop();

        // The late answer is dropped: no players are stored and no rows are built.
        Assert.Empty(LeaderBoardLoader.mPlist);
        Assert.Equal(0, Find("LeaderBoardContent").transform.childCount);
    }

    [Fact]
    public void AnAnswerThatIsNoListStopsTheIndicatorAndShowsTheToast()
    {
        // A backend that answers every request with an object where a list is due.
        var backend = new TcpListener(IPAddress.Loopback, 0);
        backend.Start();
        // The background thread answers every connection with a JSON object where a list is
        // expected. Stopping the listener makes Accept throw, which ends the loop.
        new Thread(() => {
            string body = "{\"error\":\"busy\"}";
            try {
                while (true) using (TcpClient client = backend.AcceptTcpClient()) {
                    client.GetStream().Read(new byte[4096], 0, 4096);
                    client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
                }
            } catch (Exception) { }   // stopped, or a client gone before its answer
        }) { IsBackground = true }.Start();
        MapHosts(((IPEndPoint)backend.LocalEndpoint).Port);
        Start("HomeScene");
        foreach ((string list, string toast) in new[] { ("LeaderBoard", "No results."), ("Buddies", "No Buddies.") }) {
            Run("click " + list + "Button");
            // Each list must stop its indicator and show its own toast. The panel is then closed
            // and allowed to finish sliding before the next list is opened.
            FramesUntil(() => Output.Contains("TOAST: " + toast));
            Assert.Null(Find("ActivityIndicator"));
            Run("click " + list + "PanelCloseButton", "wait 0.5");
        }
        backend.Stop();
    }

    [Fact]
    public void AFailedRequestIsTriedThreeTimesThenTheCallbackGetsNull()
    {
        using (GameServer.Server server = StartServer()) {
            Start("HomeScene");
            // The sentinel "none" tells "not called yet" apart from a callback that received null.
            string got = "none";
            var request = new RtWebRequest("http://api.game-server.example/nothing", data => got = data, GameData.mGameData);
            GameData.mGameData.StartCoroutine(request.fetch());
            FramesUntil(() => got != "none");
            Assert.Null(got);
            // The server logs one not-found line per attempt, so three lines mean three tries
            // before giving up.
            lock (mServerLog) Assert.Equal(3, mServerLog.Count(l => l.Contains("/nothing not found")));
        }

        // The stand-in stopped: each list is asked in vain, then its toast shows.
        Run("click LeaderBoardButton");
        FramesUntil(() => Output.Contains("TOAST: No results."));
        Run("click LeaderBoardPanelCloseButton", "wait 0.5", "click BuddiesButton");
        FramesUntil(() => Output.Contains("TOAST: No Buddies."));
    }
}
