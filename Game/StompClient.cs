using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using WebSocketSharp;

/// <summary>
/// The game room's STOMP 1.2 client over a WebSocket to UnityEngine.Settings.RoomServerUrl.
/// Frames it sends:
///   CONNECT     accept-version:1.2, host, heart-beat:10000,10000 (answered by CONNECTED)
///   SUBSCRIBE   id:&lt;n&gt;, destination:/exchange/DOWN_EXCHANGE/&lt;player key&gt;, ack:auto
///               (the player key is the rdsid before its first '-', a '-', and the JOIN's cid)
///   SEND        destination:/exchange/UP_EXCHANGE/join.logger (JOIN) or .../king.logger (the rest),
///               content-type:application/json, the JSON body (built by GameRoom)
///   UNSUBSCRIBE id:&lt;n&gt;;  DISCONNECT, then the socket is closed.
/// The server answers with MESSAGE frames (JSON body) on the subscription; an ERROR frame counts
/// as a failure. Heart-beats are single line ends, sent and expected as the CONNECTED frame's
/// heart-beat header agrees.
/// Socket events arrive on other threads; they are handed to the main thread with
/// EngineLoop.Post before GameRoom hears of them. A connection that fails or closes without
/// DisconnectStomp reaches GameRoom as an error, then as a close.
/// </summary>
public class StompClient
{
    public const string UP_EXCHANGE = "up";
    private const string DOWN_EXCHANGE = "down";
    private const int HEART_BEAT_MS = 10000;

    private readonly GameRoom mRoom;
    private readonly Dictionary<string, int> mSubscriptionIds = new Dictionary<string, int>();
    private WebSocket mSocket;
    private Timer mHeartBeatTimer;
    private int mSendEveryMs;
    private int mExpectEveryMs;
    private DateTime mLastReceived;
    private bool mClosing;
    private bool mFailureReported;
    private string mReconnectKey;

    public StompClient(GameRoom room)
    {
        mRoom = room;
    }

    public void connectStomp()
    {
        mReconnectKey = null;
        Open();
    }

    /// <summary>
    /// Opens a new connection and subscribes the player key again once it is connected.
    /// </summary>
    public void reconnect(string playerKey)
    {
        mReconnectKey = playerKey;
        mRoom.OnRetryStart();
        Open();
    }

    public void Subscribe(string playerKey, int id)
    {
        mSubscriptionIds[playerKey] = id;
        StompHelper.StompMessage subscribe = new StompHelper.StompMessage(Constants.STOMP_SUBSCRIBE);
        subscribe["id"] = id.ToString();
        subscribe["destination"] = "/exchange/" + DOWN_EXCHANGE + "/" + playerKey;
        subscribe["ack"] = "auto";
        sendMessage(subscribe);
    }

    public void UnSubscribe(string playerKey)
    {
        int id;
        if (!mSubscriptionIds.TryGetValue(playerKey, out id))
        {
            return;
        }
        mSubscriptionIds.Remove(playerKey);
        StompHelper.StompMessage unsubscribe = new StompHelper.StompMessage(Constants.STOMP_UNSUBSCRIBE);
        unsubscribe["id"] = id.ToString();
        sendMessage(unsubscribe);
    }

    /// <summary>
    /// Sends a frame if the socket is open; otherwise it is dropped.
    /// </summary>
    public void sendMessage(StompHelper.StompMessage message)
    {
        SendRaw(StompHelper.Serialize(message));
    }

    public void DisconnectStomp()
    {
        StopSendingHeartBeat();
        sendMessage(new StompHelper.StompMessage(Constants.STOMP_DISCONNECT));
        mClosing = true;
        WebSocket socket = mSocket;
        if (socket != null)
        {
            Task.Run(() => socket.Close());
        }
    }

    public void StopSendingHeartBeat()
    {
        Timer timer = mHeartBeatTimer;
        mHeartBeatTimer = null;
        if (timer != null)
        {
            timer.Dispose();
        }
    }

    private void Open()
    {
        StopSendingHeartBeat();
        WebSocket old = mSocket;
        mSocket = null;
        if (old != null)
        {
            Task.Run(() => old.Close());
        }
        mClosing = false;
        mFailureReported = false;
        WebSocket socket;
        try
        {
            socket = new WebSocket(Settings.RoomServerUrl);
        }
        catch (Exception e)
        {
            RTLog.Log("room server url: " + e.Message);
            ReportFailure(null);
            return;
        }
        socket.Log.Output = (data, file) => RTLog.Log(data.Message);
        socket.OnMessage += (sender, e) => OnSocketMessage(socket, e.Data);
        socket.OnError += (sender, e) => { if (socket == mSocket) ReportFailure(e); };
        socket.OnClose += (sender, e) => OnSocketClose(socket, e);
        mSocket = socket;
        // WebSocket.Connect blocks until the handshake ends, so it runs off the main thread. CONNECT
        // goes out once Connect has returned: the library drops frames that arrive during OnOpen.
        Task.Run(() =>
        {
            socket.Connect();
            if (socket.ReadyState == WebSocketState.Open)
            {
                SendConnectFrame(socket);
            }
        });
    }

    private void SendConnectFrame(WebSocket socket)
    {
        StompHelper.StompMessage connect = new StompHelper.StompMessage(Constants.STOMP_CONNECT);
        connect["accept-version"] = "1.2";
        connect["host"] = socket.Url.Host;
        connect["heart-beat"] = HEART_BEAT_MS + "," + HEART_BEAT_MS;
        socket.Send(StompHelper.Serialize(connect));
    }

    private void OnSocketMessage(WebSocket socket, string data)
    {
        if (socket != mSocket)
        {
            return;
        }
        mLastReceived = DateTime.UtcNow;
        StompHelper.StompMessage message = StompHelper.Deserialize(data);
        if (message == null)
        {
            return; // a heart-beat
        }
        EngineLoop.Post(() => HandleFrame(message));
    }

    /// <summary>
    /// Runs on the main thread.
    /// </summary>
    private void HandleFrame(StompHelper.StompMessage message)
    {
        switch (message.Command)
        {
            case Constants.STOMP_CONNECTED:
                StartHeartBeat(message["heart-beat"]);
                if (mReconnectKey == null)
                {
                    mRoom.Connected();
                    break;
                }
                int id;
                mSubscriptionIds.TryGetValue(mReconnectKey, out id);
                Subscribe(mReconnectKey, id);
                mRoom.OnRetrySuccess();
                break;
            case Constants.STOMP_MESSAGE:
                mRoom.OnMessage(message, mRoom.mGamePaused);
                break;
            case Constants.STOMP_ERROR:
                RTLog.Log("stomp error: " + message["message"] + " " + message.Body);
                ReportFailure(null);
                break;
        }
    }

    private void OnSocketClose(WebSocket socket, CloseEventArgs e)
    {
        if (socket != mSocket)
        {
            return;
        }
        StopSendingHeartBeat();
        if (!mClosing)
        {
            ReportFailure(null);
        }
        EngineLoop.Post(() => mRoom.OnWSClose(e));
    }

    /// <summary>
    /// Tells GameRoom of a failure once per connection.
    /// </summary>
    private void ReportFailure(ErrorEventArgs e)
    {
        if (mFailureReported)
        {
            return;
        }
        mFailureReported = true;
        EngineLoop.Post(() => mRoom.OnWSError(e));
    }

    /// <summary>
    /// The server's heart-beat header "sx,sy": this client sends every max(10 s, sy) when both
    /// sides want it, and expects something from the server every max(10 s, sx); silence for
    /// twice that closes the connection as failed.
    /// </summary>
    private void StartHeartBeat(string serverHeartBeat)
    {
        StopSendingHeartBeat();
        int sx = 0, sy = 0;
        if (!string.IsNullOrEmpty(serverHeartBeat))
        {
            string[] parts = serverHeartBeat.Split(',');
            int.TryParse(parts[0], out sx);
            if (parts.Length > 1)
            {
                int.TryParse(parts[1], out sy);
            }
        }
        mSendEveryMs = sy > 0 ? Math.Max(HEART_BEAT_MS, sy) : 0;
        mExpectEveryMs = sx > 0 ? Math.Max(HEART_BEAT_MS, sx) : 0;
        int period = mSendEveryMs > 0 ? mSendEveryMs : mExpectEveryMs;
        if (period == 0)
        {
            return;
        }
        mLastReceived = DateTime.UtcNow;
        mHeartBeatTimer = new Timer(OnHeartBeat, mSocket, period, period);
    }

    private void OnHeartBeat(object state)
    {
        WebSocket socket = (WebSocket)state;
        if (socket != mSocket || mHeartBeatTimer == null)
        {
            return;
        }
        if (mExpectEveryMs > 0 && (DateTime.UtcNow - mLastReceived).TotalMilliseconds > 2 * mExpectEveryMs)
        {
            RTLog.Log("room server silent, closing");
            socket.Close();
            return;
        }
        if (mSendEveryMs > 0)
        {
            SendRaw("\n");
        }
    }

    private void SendRaw(string text)
    {
        WebSocket socket = mSocket;
        if (socket == null || socket.ReadyState != WebSocketState.Open)
        {
            RTLog.Log("room server not connected, frame dropped");
            return;
        }
        try
        {
            socket.Send(text);
        }
        catch (Exception e)
        {
            RTLog.Log("room server send failed: " + e.Message);
        }
    }
}
