// Stands in for the game's room server (STOMP 1.2 over a WebSocket, WebSocketSharp's server) and starts the
// HTTP backend beside it; loopback only. Usage: GameServer [--ws 15674] [--http 18080] [--seed N]
// It stops when standard input closes or on Ctrl+C. Tests call Server.Start(wsPort, httpPort) and Dispose it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        readonly WebSocketServer mSockets;
        readonly Backend mBackend;

        public ServerState State { get; }

        Server(int wsPort, int httpPort, Action<string> log, int? seed) {
            State = new ServerState(log ?? Console.WriteLine, seed);
            mSockets = new WebSocketServer(IPAddress.Loopback, wsPort);
            mSockets.Log.Output = (data, file) => State.Log("websocket: " + data.Message.Split('\n')[0].Trim());
            mSockets.AddWebSocketService("/ws", () => new StompSession(State));
            mSockets.Start();
            try {
                mBackend = new Backend(httpPort, State);
            } catch (Exception) {
                mSockets.Stop();
                throw;
            }
            State.Log("room server on ws://127.0.0.1:" + wsPort + "/ws, backend on http://127.0.0.1:" + httpPort + "/");
        }

        /// <summary>Starts both sides; a seed makes the dice and room codes repeatable.</summary>
        public static Server Start(int wsPort, int httpPort, Action<string> log = null, int? seed = null) =>
            new Server(wsPort, httpPort, log, seed);

        public void Dispose() {
            mBackend.Dispose();
            mSockets.Stop();
            State.Log("stopped");
        }

        public static int Main(string[] args) {
            int ws = 15674, http = 18080;
            int? seed = null;
            for (int i = 0; i + 1 < args.Length; i += 2) {
                int value;
                if (!int.TryParse(args[i + 1], out value)) return Usage();
                if (args[i] == "--ws") ws = value;
                else if (args[i] == "--http") http = value;
                else if (args[i] == "--seed") seed = value;
                else return Usage();
            }
            if (args.Length % 2 != 0) return Usage();
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            using (Start(ws, http, null, seed)) {
                new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
                stop.Wait();
            }
            return 0;
        }

        static int Usage() {
            Console.Error.WriteLine("usage: GameServer [--ws PORT] [--http PORT] [--seed N]");
            return 2;
        }
    }

    /// <summary>
    /// One client's STOMP connection: CONNECT answered by CONNECTED (heart-beat 10000,10000; a line end is
    /// sent at the agreed interval), SUBSCRIBE/UNSUBSCRIBE of /exchange/down/&lt;player key&gt;, SEND handed
    /// to the state, MESSAGE frames out.
    /// </summary>
    class StompSession : WebSocketBehavior
    {
        const int HeartBeatMs = 10000, ConnectedDelayMs = 20;
        static int sCount;

        readonly ServerState mState;
        readonly int mNumber = Interlocked.Increment(ref sCount);
        Timer mHeartBeat;

        public StompSession(ServerState state) {
            mState = state;
        }

        public override string ToString() => "session " + mNumber;

        /// <summary>
        /// WebSocketSharp 1.0.1 queues a frame that arrives while a session opens, then hands it on with
        /// Delegate.BeginInvoke, which .NET does not support (the frame is lost and the session stops taking
        /// messages). OnOpen runs inside that window: it takes the queued frames itself and lets later ones go
        /// the ordinary way.
        /// </summary>
        protected override void OnOpen() {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            WebSocket socket = Context.WebSocket;
            object gate = typeof(WebSocket).GetField("_forMessageEventQueue", flags)?.GetValue(socket);
            var queue = typeof(WebSocket).GetField("_messageEventQueue", flags)?.GetValue(socket) as Queue<MessageEventArgs>;
            FieldInfo busy = typeof(WebSocket).GetField("_inMessage", flags);
            if (gate == null || queue == null || busy == null) return;
            lock (gate) {
                while (queue.Count > 0) OnMessage(queue.Dequeue());
                busy.SetValue(socket, false);
            }
        }

        protected override void OnMessage(MessageEventArgs e) {
            foreach (string frame in (e.Data ?? "").Split('\0')) {
                string text = frame.TrimStart('\r', '\n');   // line ends alone are heart-beats
                if (text.Length > 0) Handle(text);
            }
        }

        protected override void OnClose(CloseEventArgs e) {
            mHeartBeat?.Dispose();
            mState.Log(this + " closed");
            mState.Closed(this);
        }

        void Handle(string text) {
            int pos = 0;
            string command = ReadLine(text, ref pos), line;
            var headers = new Dictionary<string, string>();
            while (pos < text.Length && (line = ReadLine(text, ref pos)).Length > 0) {
                int colon = line.IndexOf(':');
                if (colon > 0) headers.TryAdd(Unescape(line.Substring(0, colon)), Unescape(line.Substring(colon + 1)));
            }
            string body = pos < text.Length ? text.Substring(pos) : "";
            string value;
            switch (command) {
                case "CONNECT":
                case "STOMP":
                    // Sent a moment later: the same library on the client side loses a frame that arrives while
                    // its OnOpen (where the game sends CONNECT) is still running.
                    string connected = "CONNECTED\nversion:1.2\nheart-beat:" + HeartBeatMs + "," + HeartBeatMs + "\nserver:GameServer\n\n\0";
                    Task.Delay(ConnectedDelayMs).ContinueWith(_ => Raw(connected));
                    // The client's heart-beat "cx,cy": it wants something every cy ms, so a line end goes every max(ours, cy).
                    int wants = 0;
                    if (headers.TryGetValue("heart-beat", out value) && value.Contains(',')) int.TryParse(value.Split(',')[1], out wants);
                    if (wants > 0) {
                        int every = Math.Max(HeartBeatMs, wants);
                        mHeartBeat?.Dispose();
                        mHeartBeat = new Timer(_ => Raw("\n"), null, every, every);
                    }
                    mState.Log(this + " CONNECT, heart-beat every " + (wants > 0 ? Math.Max(HeartBeatMs, wants) + " ms" : "never"));
                    break;
                case "SUBSCRIBE":
                    headers.TryGetValue("destination", out value);
                    mState.Subscribe(this, headers.GetValueOrDefault("id", ""), value);
                    break;
                case "UNSUBSCRIBE":
                    mState.Unsubscribe(this, headers.GetValueOrDefault("id", ""));
                    break;
                case "SEND":
                    mState.Received(this, headers.GetValueOrDefault("destination", ""), body);
                    break;
                case "DISCONNECT":
                    mState.Log(this + " DISCONNECT");
                    if (headers.TryGetValue("receipt", out value)) Raw("RECEIPT\nreceipt-id:" + Escape(value) + "\n\n\0");
                    break;
                default:
                    mState.Log(this + " ignored frame " + command);
                    break;
            }
        }

        /// <summary>A MESSAGE frame on the client's subscription (called under the state's lock, so frames keep their order).</summary>
        internal void Message(string subscription, string destination, int messageId, string json) {
            Raw("MESSAGE\nsubscription:" + Escape(subscription) + "\nmessage-id:" + messageId + "\ndestination:" + Escape(destination) +
                "\ncontent-type:application/json\n\n" + json + "\0");
        }

        void Raw(string text) {
            try {
                if (State == WebSocketState.Open) Send(text);
            } catch (Exception e) {
                mState.Log(this + " send failed: " + e.Message);
            }
        }

        static string ReadLine(string text, ref int pos) {
            int end = text.IndexOf('\n', pos);
            if (end < 0) end = text.Length;
            string line = text.Substring(pos, end - pos);
            pos = end + 1;
            return line.TrimEnd('\r');
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace(":", "\\c");

        static string Unescape(string s) =>
            s.Replace("\\\\", "\u0001").Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\c", ":").Replace("\u0001", "\\");
    }
}
