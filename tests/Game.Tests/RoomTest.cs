using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebSocketSharp;
using Xunit;

/// <summary>
/// Another player of a room: a plain STOMP client of the room server stand-in, sending what the game
/// sends (JOIN, START, SPIN, MOVE, CHAT) and keeping the JSON bodies of the MESSAGE frames it gets.
/// Its pawns are server tile names: its seat's colour letter, Y1 to Y3 in the yard, 1 to 13 on its quarter.
/// </summary>
sealed class StompPlayer : IDisposable
{
    const int Cid = 7;
    readonly WebSocket mSocket;
    readonly List<JsonObject> mReceived = new List<JsonObject>();
    public readonly string Rdsid;
    public string Room = "";
    public string[] Pawns;

    public StompPlayer(string url, string name)
    {
        Rdsid = name + "-" + Guid.NewGuid().ToString("N");
        mSocket = new WebSocket(url);
        mSocket.OnMessage += (s, e) => {
            foreach (string frame in e.Data.Split('\0').Where(f => f.StartsWith("MESSAGE")))
                lock (mReceived) mReceived.Add((JsonObject)JsonNode.Parse(frame.Substring(frame.IndexOf("\n\n") + 2)));
        };
        mSocket.Connect();
        Raw("CONNECT\naccept-version:1.2\nhost:127.0.0.1\n\n");
        Raw("SUBSCRIBE\nid:1\ndestination:/exchange/down/" + name + "-" + Cid + "\nack:auto\n\n");
    }

    void Raw(string frame) => mSocket.Send(frame + "\0");

    public void Send(string type, JsonObject body)
    {
        body["TYPE"] = type;
        body["rdsid"] = Rdsid;
        if (body["RID"] == null) body["RID"] = Room;
        Raw("SEND\ndestination:/exchange/up/" + (type == "JOIN" ? "join" : "king") + ".logger\ncontent-type:application/json\n\n" + body.ToJsonString());
    }

    public void Join(long fee, bool four, bool privateRoom, string code = "") => Send("JOIN", new JsonObject {
        ["RID"] = code, ["n"] = Rdsid.Split('-')[0], ["i"] = "", ["lvl"] = 1, ["xp"] = 0, ["tier"] = 1, ["c"] = 9000,
        ["4P"] = four, ["cid"] = Cid, ["fee"] = fee, ["private"] = privateRoom, ["pc"] = 0, ["wc"] = 0, ["wm"] = 0 });

    public JsonObject[] All(string type) { lock (mReceived) return mReceived.Where(m => (string)m["TYPE"] == type).ToArray(); }

    public JsonObject Last(string type) => All(type).LastOrDefault();

    /// <summary>Plays its turn of the last ACTION if it is its own and new: SPIN the server's number, then
    /// MOVE (a six brings the first yard pawn out, otherwise the first pawn out moves on within its quarter).</summary>
    public bool PlayTurn(ref int lastAction)
    {
        JsonObject action = Last("ACTION");
        if (action == null || (int)action["rmsgid"] == lastAction || (string)action["token"] != Rdsid) return false;
        lastAction = (int)action["rmsgid"];
        int sn = (int)action["sn"], seat = Array.IndexOf(All("BEGIN").Last()["order"].AsArray().Select(n => (string)n).ToArray(), Rdsid);
        string letter = "RGYB"[seat].ToString();
        Pawns ??= new[] { letter + "Y1", letter + "Y2", letter + "Y3" };
        int lmp = Array.FindIndex(Pawns, t => t.Length > 1 && t[1] != 'Y' && int.Parse(t.Substring(1)) + sn <= 13);
        if (lmp >= 0) Pawns[lmp] = letter + (int.Parse(Pawns[lmp].Substring(1)) + sn);
        else if (sn == 6 && (lmp = Array.FindIndex(Pawns, t => t[1] == 'Y')) >= 0) Pawns[lmp] = letter + "1";
        Send("SPIN", new JsonObject { ["num"] = sn, ["rmsgid"] = lastAction });
        Send("MOVE", new JsonObject { ["lmp"] = lmp, ["rmsgid"] = lastAction, ["pawns"] = new JsonArray(Pawns.Select(p => (JsonNode)p).ToArray()) });
        return true;
    }

    public void Dispose() => ((IDisposable)mSocket).Dispose();
}

/// <summary>Tests on the room server stand-in, started in-process on free loopback ports; the game's room URL points at it.</summary>
public abstract class RoomTest : HostTest, IDisposable
{
    protected readonly GameServer.Server Server;
    protected readonly List<string> ServerLog = new List<string>();
    readonly List<StompPlayer> mPlayers = new List<StompPlayer>();

    protected RoomTest()
    {
        int ws = FreePort();
        Server = GameServer.Server.Start(ws, FreePort(), line => { lock (ServerLog) ServerLog.Add(line); }, seed: 1);
        Settings.RoomServerUrl = "ws://127.0.0.1:" + ws + "/ws";
    }

    internal StompPlayer Friend(string name)
    {
        var p = new StompPlayer(Settings.RoomServerUrl, name);
        mPlayers.Add(p);
        return p;
    }

    protected static PlayerData Me => GameData.mGameData.mPlayerData;

    protected bool Logged(string part) { lock (ServerLog) return ServerLog.Any(l => l.Contains(part)); }

    protected bool Printed(string part) { lock (Output) return Output.Any(l => l.Contains(part)); }

    protected string TextOf(string name) => Find(name)?.GetComponent<UnityEngine.UI.Text>().text;

    protected static bool In(string scene) => SceneManager.GetActiveScene().name == scene;

    protected static LudoGame Game => UnityEngine.Object.FindObjectOfType<LudoGame>();

    /// <summary>Frames with real time between them (the network answers on other threads) until done; 20 s at most.</summary>
    protected static void Until(Func<bool> done, float seconds = 20)
    {
        bool ok = false;
        for (int i = 0; i < seconds * 100 && !(ok = done()); i++) {
            Thread.Sleep(10);
            EngineLoop.Frame(Host.FrameTime);
        }
        Assert.True(ok);
    }

    /// <summary>From the home screen through the button (Multiplayer or PlayWithFriends) to the game selection.</summary>
    protected void Connect(string button)
    {
        Start("HomeScene");
        Run("click " + button);
        Until(() => In("GameSelectionScene"));
        Run("wait 0.2");   // its Start shows the create panel
    }

    void IDisposable.Dispose()
    {
        GameObject canvas = Host.Find("Canvas");
        if (canvas != null) UnityEngine.Object.DestroyImmediate(canvas);
        mPlayers.ForEach(p => p.Dispose());
        Server.Dispose();
        Settings.RoomServerUrl = "ws://127.0.0.1:15674/ws";
        Dispose();
    }
}
