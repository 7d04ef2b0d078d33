// Stands in for the game's room server and HTTP backend data: rooms, seats and turns, and the players the
// backend knows, all in one thread-safe state object (every public method takes its lock).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>A player in a room: its queue key (rdsid before the first '-', '-', cid) and what JOIN said.</summary>
    class Member
    {
        public string Rdsid, Key;
        public StompSession Session;
        public Room Room;
        public JsonObject Info;
        public List<string> Pawns = new List<string>();
        public string Name => (string)Info["n"];
    }

    class Room
    {
        public string Name;
        public bool Private;
        public int Size;
        public long Fee;
        public Member Creator;
        public List<Member> Players = new List<Member>();
        public string[] Order;   // the seats' rdsids ("-1" empty) once begun
        public string Token;     // whose turn; null when the game is over
        public int MsgId, Sn, Sixes;
    }

    /// <summary>A player the backend has heard of, from a JOIN or a request.</summary>
    class Known
    {
        public string Id, Name, Image;
        public long Level = 1, Tier = 1, Chips;
    }

    public class ServerState
    {
        public const long TurnMs = 10000;
        const string Down = "/exchange/down/", Up = "/exchange/up/";
        const int LeaderBoardTop = 10;
        const string SeatColors = "RGYB";   // the server board's colour letter of each seat

        readonly object mLock = new object();
        readonly Action<string> mLog;
        readonly Random mRandom;
        readonly Dictionary<string, (StompSession session, string id)> mQueues = new Dictionary<string, (StompSession, string)>();
        readonly Dictionary<string, Member> mMembers = new Dictionary<string, Member>();
        readonly List<Room> mRooms = new List<Room>();
        readonly Dictionary<string, Known> mKnown = new Dictionary<string, Known>();
        readonly List<string> mInvitations = new List<string>();
        int mPublicRooms, mMessageIds;

        public ServerState(Action<string> log, int? seed) {
            mLog = log;
            mRandom = seed.HasValue ? new Random(seed.Value) : new Random();
        }

        public void Log(string line) => mLog(line);

        /// <summary>The invitations POSTed to /notifications so far (their JSON).</summary>
        public string[] Invitations() { lock (mLock) return mInvitations.ToArray(); }

        // ---- STOMP side ----

        internal void Subscribe(StompSession session, string id, string destination) {
            lock (mLock) {
                if (destination == null || !destination.StartsWith(Down)) {
                    Log(session + " SUBSCRIBE to unknown destination " + destination);
                    return;
                }
                mQueues[destination.Substring(Down.Length)] = (session, id);
                Log(session + " SUBSCRIBE " + destination);
            }
        }

        internal void Unsubscribe(StompSession session, string id) {
            lock (mLock) {
                foreach (var q in mQueues.Where(q => q.Value.session == session && q.Value.id == id).ToList()) {
                    mQueues.Remove(q.Key);
                    Log(session + " UNSUBSCRIBE " + Down + q.Key);
                }
            }
        }

        /// <summary>The socket closed: its queues go, and its players leave their rooms.</summary>
        internal void Closed(StompSession session) {
            lock (mLock) {
                foreach (var q in mQueues.Where(q => q.Value.session == session).ToList()) mQueues.Remove(q.Key);
                foreach (Member m in mMembers.Values.Where(m => m.Session == session).ToList()) Leave(m, "socket closed");
            }
        }

        /// <summary>A SEND frame: JOIN to join.logger, the rest to king.logger.</summary>
        internal void Received(StompSession session, string destination, string body) {
            JsonObject json = null;
            try { json = JsonNode.Parse(body) as JsonObject; } catch (Exception) { }
            lock (mLock) {
                string type = json == null ? null : Str(json["TYPE"]);
                if (type == "JOIN" && destination == Up + "join.logger") {
                    Join(session, json);
                    return;
                }
                if (type == null || destination != Up + "king.logger") {
                    Log(session + " ignored SEND to " + destination + ": " + body);
                    return;
                }
                Member m;
                if (!mMembers.TryGetValue(Str(json["rdsid"]), out m)) {
                    Log(session + " ignored " + type + " of a player in no room");
                    return;
                }
                switch (type) {
                    case "START": Start(m); break;
                    case "SPIN": Spin(m, json); break;
                    case "MOVE": Move(m, json); break;
                    case "CHAT":
                        Log(m.Room.Name + " CHAT " + m.Name + " " + Str(json["type"]) + " " + Str(json["m"]));
                        SendRoom(m.Room, json);
                        break;
                    case "DISCONNECT": Leave(m, "disconnected"); break;
                    default: Log(session + " ignored " + type); break;
                }
            }
        }

        void Join(StompSession session, JsonObject j) {
            string rdsid = Str(j["rdsid"]);
            if (rdsid == "") {
                Log(session + " ignored JOIN without rdsid");
                return;
            }
            int dash = rdsid.IndexOf('-');
            var m = new Member {
                Rdsid = rdsid, Session = session,
                Key = (dash < 0 ? rdsid : rdsid.Substring(0, dash)) + "-" + Str(j["cid"]),
                Info = new JsonObject {
                    ["n"] = Str(j["n"]), ["i"] = Str(j["i"]), ["lvl"] = Num(j["lvl"]), ["xp"] = Dbl(j["xp"]),
                    ["tier"] = Num(j["tier"]), ["c"] = Num(j["c"]), ["rdsid"] = rdsid,
                    ["pc"] = Num(j["pc"]), ["wc"] = Num(j["wc"]), ["wm"] = Num(j["wm"])
                }
            };
            Known k = Remember(rdsid);
            k.Name = m.Name;
            k.Image = Str(j["i"]);
            k.Level = Num(j["lvl"]);
            k.Tier = Num(j["tier"]);
            k.Chips = Num(j["c"]);
            Member old;
            if (mMembers.TryGetValue(rdsid, out old)) Leave(old, "joined again");

            string code = Str(j["RID"]);
            long fee = Num(j["fee"]);
            Room room;
            if (code != "") {
                room = mRooms.Find(r => r.Name == code && r.Order == null && r.Players.Count < r.Size);
                if (room == null) {
                    Log("JOIN " + m.Name + ": no open room " + code + ", NOTFOUND");
                    Send(m, new JsonObject { ["TYPE"] = "NOTFOUND", ["RID"] = code });
                    return;
                }
            } else if (Bool(j["private"])) {
                room = new Room { Name = NewCode(), Private = true, Size = 4, Fee = fee, Creator = m };
                mRooms.Add(room);
            } else {
                int size = Bool(j["4P"]) ? 4 : 2;
                room = mRooms.Find(r => !r.Private && r.Order == null && r.Fee == fee && r.Size == size && r.Players.Count < size);
                if (room == null) {
                    room = new Room { Name = "P-" + ++mPublicRooms, Size = size, Fee = fee };
                    mRooms.Add(room);
                }
            }
            room.Players.Add(m);
            m.Room = room;
            mMembers[rdsid] = m;
            Log("JOIN " + m.Name + " -> " + (room.Private ? "private" : "public") + " room " + room.Name +
                " fee " + room.Fee + " (" + room.Players.Count + "/" + room.Size + ")");
            var list = new JsonArray();
            foreach (Member p in room.Players) list.Add(p.Info.DeepClone());
            Send(m, new JsonObject { ["TYPE"] = "JOINED", ["n"] = room.Name, ["p"] = new JsonObject { ["fee"] = room.Fee, ["p"] = list } });
            foreach (Member p in room.Players.Where(p => p != m)) Send(p, new JsonObject { ["TYPE"] = "ADD", ["p"] = m.Info.DeepClone() });
            if (room.Players.Count == room.Size) Begin(room);
        }

        void Start(Member m) {
            Room r = m.Room;
            if (r.Order != null || r.Creator != m || r.Players.Count < 2) {
                Log(r.Name + " ignored START of " + m.Name + (r.Order != null ? ": begun already" : r.Creator != m ? ": not the creator" : ": alone"));
                return;
            }
            Begin(r);
        }

        /// <summary>Seats the players (two sit opposite), each with its pawns on its yard slots, sends BEGIN and the first ACTION.</summary>
        void Begin(Room r) {
            r.Order = new[] { "-1", "-1", "-1", "-1" };
            for (int i = 0; i < r.Players.Count; i++) {
                int seat = r.Players.Count == 2 ? i * 2 : i;
                r.Order[seat] = r.Players[i].Rdsid;
                r.Players[i].Pawns = Enumerable.Range(1, 3).Select(k => SeatColors[seat] + "Y" + k).ToList();
            }
            Log(r.Name + " BEGIN " + string.Join(", ", r.Players.Select(p => p.Name)));
            SendRoom(r, new JsonObject { ["TYPE"] = "BEGIN", ["order"] = new JsonArray(r.Order.Select(s => (JsonNode)s).ToArray()) });
            r.Token = r.Order.First(s => s != "-1");
            r.Sn = mRandom.Next(1, 7);
            Action(r, null, 0, -1);
        }

        void Spin(Member m, JsonObject j) {
            Room r = m.Room;
            if (r.Order == null || r.Token != m.Rdsid) {
                Log(r.Name + " ignored SPIN of " + m.Name + ": not its turn");
                return;
            }
            Log(r.Name + " SPIN " + m.Name + " " + Num(j["num"]) + (Num(j["num"]) != r.Sn ? " (drawn " + r.Sn + ")" : ""));
            SendRoom(r, new JsonObject { ["TYPE"] = "SPIN", ["token"] = m.Rdsid, ["sn"] = r.Sn, ["num"] = Num(j["num"]), ["rmsgid"] = r.MsgId });
        }

        /// <summary>Keeps the mover's pawns; a six keeps the turn (three in a row pass it), else the next seat gets it.</summary>
        void Move(Member m, JsonObject j) {
            Room r = m.Room;
            if (r.Order == null || r.Token != m.Rdsid || (j["rmsgid"] != null && Num(j["rmsgid"]) != r.MsgId)) {
                Log(r.Name + " ignored MOVE of " + m.Name + ": not its turn or an old message");
                return;
            }
            if (j["pawns"] is JsonArray pawns) m.Pawns = pawns.Select(Str).ToList();
            int lmp = j["lmp"] == null ? -1 : (int)Num(j["lmp"]);
            int ls = r.Sn;
            Log(r.Name + " MOVE " + m.Name + " pawn " + lmp + " [" + string.Join(" ", m.Pawns) + "]");
            bool again = ls == 6 && ++r.Sixes < 3 && Playing(m) && r.Players.Count(Playing) >= 2;
            if (!again) {
                r.Sixes = 0;
                r.Token = NextToken(r, m.Rdsid);
            }
            r.Sn = mRandom.Next(1, 7);
            Action(r, m.Rdsid, ls, lmp);
        }

        /// <summary>DEL to the others; a begun game passes the leaver's turn on, or ends when one player is left.</summary>
        void Leave(Member m, string why) {
            Room r = m.Room;
            r.Players.Remove(m);
            mMembers.Remove(m.Rdsid);
            Log("DEL " + m.Name + " from room " + r.Name + " (" + why + ")");
            SendRoom(r, new JsonObject { ["TYPE"] = "DEL", ["p"] = new JsonObject { ["rdsid"] = m.Rdsid } });
            if (r.Players.Count == 0) {
                mRooms.Remove(r);
                Log("room " + r.Name + " closed");
                return;
            }
            if (r.Order != null && r.Token != null && (r.Token == m.Rdsid || r.Players.Count(Playing) < 2)) {
                r.Token = NextToken(r, m.Rdsid);
                r.Sixes = 0;
                r.Sn = mRandom.Next(1, 7);
                Action(r, m.Rdsid, 0, -1);
            }
        }

        /// <summary>A player whose pawns are all home (tile names ending in H) has finished.</summary>
        static bool Playing(Member m) => !m.Pawns.All(t => t.EndsWith("H"));

        /// <summary>The next seat after from still in the room and playing; null when fewer than two play.</summary>
        static string NextToken(Room r, string from) {
            if (r.Players.Count(Playing) < 2) return null;
            int seat = Array.IndexOf(r.Order, from);
            for (int k = 1; k <= 4; k++) {
                string id = r.Order[(seat + k) % 4];
                if (r.Players.Any(p => p.Rdsid == id && Playing(p))) return id;
            }
            return null;
        }

        void Action(Room r, string lt, int ls, int lmp) {
            r.MsgId++;
            var players = new JsonArray();
            foreach (string id in r.Order) {
                Member p = r.Players.Find(x => x.Rdsid == id);
                if (p != null) players.Add(new JsonObject { ["rdsid"] = id, ["pawns"] = new JsonArray(p.Pawns.Select(t => (JsonNode)t).ToArray()) });
            }
            Member next = r.Players.Find(p => p.Rdsid == r.Token);
            Log(r.Name + " ACTION " + r.MsgId + ": " + (next == null ? "game over" : "turn of " + next.Name + ", dice " + r.Sn));
            SendRoom(r, new JsonObject {
                ["TYPE"] = "ACTION", ["token"] = r.Token, ["sn"] = r.Sn, ["lt"] = lt, ["ls"] = ls, ["lmp"] = lmp,
                ["rmsgid"] = r.MsgId, ["p"] = new JsonObject { ["p"] = players }
            });
        }

        string NewCode() {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            string code;
            do code = new string(Enumerable.Range(0, 6).Select(_ => letters[mRandom.Next(letters.Length)]).ToArray());
            while (mRooms.Any(r => r.Name == code));
            return code;
        }

        void SendRoom(Room r, JsonObject body) {
            foreach (Member m in r.Players) Send(m, body);
        }

        /// <summary>A MESSAGE to the player's queue, with the server time (ts) and turn time (du) added.</summary>
        void Send(Member m, JsonObject body) {
            body["ts"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            body["du"] = TurnMs;
            (StompSession session, string id) q;
            if (mQueues.TryGetValue(m.Key, out q)) q.session.Message(q.id, Down + m.Key, ++mMessageIds, body.ToJsonString());
            else Log("no queue " + Down + m.Key + ", " + Str(body["TYPE"]) + " dropped");
        }

        // ---- HTTP backend side ----

        Known Remember(string id) {
            Known k;
            if (!mKnown.TryGetValue(id, out k)) mKnown[id] = k = new Known { Id = id, Name = "Player " + id.Split('-')[0] };
            return k;
        }

        /// <summary>Records the player's chips; the top rows by chips, then a rank-0 separator and the player's own row if it is lower.</summary>
        internal string Scores(string id, long chips) {
            lock (mLock) {
                Known me = Remember(id);
                me.Chips = chips;
                List<Known> ranked = mKnown.Values.OrderByDescending(k => k.Chips).ThenBy(k => k.Id, StringComparer.Ordinal).ToList();
                var rows = new JsonArray();
                for (int i = 0; i < Math.Min(LeaderBoardTop, ranked.Count); i++) rows.Add(Row(ranked[i], i + 1));
                int mine = ranked.IndexOf(me);
                if (mine >= LeaderBoardTop) {
                    rows.Add(new JsonObject { ["name"] = "", ["level"] = 0, ["tier"] = 0, ["tokens"] = 0, ["rank"] = 0 });
                    rows.Add(Row(me, mine + 1));
                }
                Log("scores for " + me.Name + ": " + rows.Count + " rows, rank " + (mine + 1));
                return rows.ToJsonString();
            }
        }

        static JsonObject Row(Known k, int rank) =>
            new JsonObject { ["name"] = k.Name, ["level"] = k.Level, ["tier"] = k.Tier, ["tokens"] = k.Chips, ["rank"] = rank };

        /// <summary>Every other player known, as buddies; pictureBase + id when a player told no picture.</summary>
        internal string Friends(string id, string pictureBase) {
            lock (mLock) {
                Known me = Remember(id);
                var list = new JsonArray();
                foreach (Known k in mKnown.Values.Where(k => k != me)) {
                    var user = new JsonObject { ["name"] = k.Name, ["imUrl"] = string.IsNullOrEmpty(k.Image) ? pictureBase + k.Id : k.Image, ["id"] = k.Id };
                    list.Add(new JsonObject { ["socialUser"] = new JsonObject { ["user"] = user } });
                }
                Log("friends of " + me.Name + ": " + list.Count);
                return list.ToJsonString();
            }
        }

        internal bool Invite(string body) {
            JsonObject j = null;
            try { j = JsonNode.Parse(body) as JsonObject; } catch (Exception) { }
            lock (mLock) {
                if (j == null) {
                    Log("notification refused: " + body);
                    return false;
                }
                mInvitations.Add(body);
                Known to;
                mKnown.TryGetValue(Str(j["id"]), out to);
                Log("notification to " + (to?.Name ?? Str(j["id"])) + ": room " + Str(j["payload"]?["roomCode"]) + ", \"" + Str(j["payload"]?["displayMsg"]) + "\"");
                return true;
            }
        }

        // Values read leniently: numbers may come as strings.
        static string Str(JsonNode n) => n == null ? "" : n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString();
        static double Dbl(JsonNode n) { double d; return double.TryParse(Str(n), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0; }
        static long Num(JsonNode n) => (long)Dbl(n);
        static bool Bool(JsonNode n) => Str(n) == "true" || Dbl(n) != 0;
    }
}
