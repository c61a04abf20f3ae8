// Matchmaking, rooms, the online battle relay and the settlement of the stand-in server (a plain
// stand-in of the game's server for running and testing the client, not the real server).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Seat
    {
        public User User;
        public string Role;        // "roleA" or "roleB"
        public bool Ready;         // battle_req "ready" received
        public bool Left;
        internal string End;       // this turn's end report (raw EndMsg body)
        internal bool SysEnd;
    }

    public class Room
    {
        public int Id, Pool, Stake;
        public string Type;        // "1V1" or "Single"
        public Seat A, B;          // B is null in a "Single" room
        public int FirstMoverId;
        public DateTime Created;
        public bool Started, Closed, Settled;
        public int TurnIndex, RoundNumber;
        public string TurnRole;
        public int WinnerId, LoserId, Rewards, WinExp, LoseExp, BenefitFor;
        internal readonly Dictionary<string, string> Steps = new Dictionary<string, string>();
        internal JsonObject SysMsg;
        internal DateTime? WaitSince;
        public IEnumerable<Seat> Seats => B == null ? new[] { A } : new[] { A, B };
        public Seat SeatOf(User u) => Seats.FirstOrDefault(s => s.User == u);
        public Seat Other(Seat s) => s == A ? B : A;
        public Seat ByRole(string role) => Seats.FirstOrDefault(s => s.Role == role);
    }

    public partial class Server
    {
        readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        readonly List<User> queue = new List<User>();
        int lastRoomId = 1000;
        static readonly string[] StepOrder = { "spawn", "forward", "launch" };

        public IReadOnlyList<Room> Rooms { get { lock (Sync) return rooms.Values.ToList(); } }

        static JsonObject LeaveNotice => new JsonObject { ["state"] = "roleLeave" };

        void Tick(DateTime now)
        {
            if (Settings.MatchWaitSeconds >= 0)
                foreach (var u in queue.Where(x => (now - x.QueuedAt).TotalSeconds >= Settings.MatchWaitSeconds).ToList())
                {
                    int pool = u.QueuedPool;
                    LeaveQueue(u);
                    if (u.Gold >= Settings.Stakes[pool]) OpenRoom(pool, u, null);
                    else Send(u, "match_rsp", new JsonObject { ["err"] = "fail", ["msg"] = "not enough gold" });
                }
            foreach (var r in rooms.Values.Where(x => x.Type == "1V1" && !x.Closed).ToList())
            {
                if (!r.Started && (now - r.Created).TotalSeconds > Settings.SelectTimeoutSeconds)
                {
                    r.Closed = true;
                    foreach (var s in r.Seats.Where(s => s.Ready && !s.Left)) Send(s.User, "leave_notice", LeaveNotice);
                }
                else if (r.Started && r.WaitSince != null && (now - r.WaitSince.Value).TotalSeconds > Settings.TurnTimeoutSeconds)
                    NextTurn(r);
            }
        }

        // ---- loadout and matchmaking ----

        void SelectBall(Connection c, JsonObject b, string raw)
        {
            var item = Store.Find(Int(b, "id"));
            if (item == null || item.Kind != "ball" || !Owns(c.User, item)) return;
            c.User.BallId = item.Id;
            c.User.BallHp = item.Hp;
        }

        void SelectCannon(Connection c, JsonObject b, string raw)
        {
            var item = Store.Find(Int(b, "id"));
            if (item == null || item.Kind != "cannon" || !Owns(c.User, item)) return;
            c.User.CannonId = item.Id;
            c.User.CannonCount = item.BulletCount;
        }

        void Match(Connection c, JsonObject b, string raw)
        {
            var u = c.User;
            int value = Int(b, "gold", -1);
            int pool = value >= 0 && value < Settings.Stakes.Length && value <= 8 ? value : Array.IndexOf(Settings.Stakes, value);
            string fail = pool < 0 ? "unknown room" : u.Gold < Settings.Stakes[pool] ? "not enough gold" : null;
            if (fail != null)
            {
                Send(c, "match_rsp", new JsonObject { ["err"] = "fail", ["msg"] = fail });
                return;
            }
            LeaveQueue(u);
            LeaveRoom(u);
            var mate = queue.FirstOrDefault(x => x.QueuedPool == pool && x.RoleId != u.RoleId && x.Gold >= Settings.Stakes[pool]);
            if (mate != null)
            {
                LeaveQueue(mate);
                OpenRoom(pool, mate, u);
                return;
            }
            u.QueuedPool = pool;
            u.QueuedAt = DateTime.UtcNow;
            queue.Add(u);
        }

        void LeaveQueue(User u)
        {
            if (u == null) return;
            queue.Remove(u);
            u.QueuedPool = -1;
        }

        void OpenRoom(int pool, User a, User b)
        {
            var r = new Room
            {
                Id = ++lastRoomId, Pool = pool, Stake = Settings.Stakes[pool], Type = b == null ? "Single" : "1V1",
                A = new Seat { User = a, Role = "roleA" }, Created = DateTime.UtcNow,
            };
            if (b != null) r.B = new Seat { User = b, Role = "roleB" };
            r.FirstMoverId = b == null || Random.Next(2) == 0 ? a.RoleId : b.RoleId;
            rooms.Add(r.Id, r);
            foreach (var s in r.Seats)
            {
                s.User.Gold -= r.Stake;
                s.User.Room = r;
            }
            foreach (var s in r.Seats)
            {
                var msg = new JsonObject
                {
                    ["err"] = "ok", ["msg"] = "match success", ["maxGold"] = r.Stake, ["roleId"] = s.User.RoleId,
                    ["random_number"] = r.FirstMoverId, ["roomId"] = r.Id, ["roomType"] = r.Type, ["roomTypeId"] = pool + 1,
                    ["roleA"] = GameData(r.A),
                };
                if (r.B != null) msg["roleB"] = GameData(r.B);
                Send(s.User, "match_rsp", msg);
            }
        }

        static JsonObject GameData(Seat s) => new JsonObject
        {
            ["nickyname"] = s.User.NickName, ["role"] = s.Role, ["roleId"] = s.User.RoleId, ["sex"] = 0,
            ["cannonId"] = s.User.CannonId, ["cannonCount"] = s.User.CannonCount,
            ["ballHp"] = s.User.BallHp, ["ballId"] = s.User.BallId, ["icon"] = "", ["roleName"] = "",
        };

        void LeaveRoom(User u)
        {
            var r = u?.Room;
            if (r == null) return;
            u.Room = null;
            var me = r.SeatOf(u);
            me.Left = true;
            if (r.Settled || r.Closed) return;
            r.Closed = true;
            var other = r.B == null ? null : r.Other(me);
            if (other != null && !other.Left) Send(other.User, "leave_notice", LeaveNotice);
        }

        // ---- select and battle relay (1V1 rooms) ----

        bool InDuel(Connection c, out Room r, out Seat me, out Seat other)
        {
            r = c.User.Room;
            me = other = null;
            if (r == null || r.Type != "1V1" || r.Settled) return false;
            me = r.SeatOf(c.User);
            other = r.Other(me);
            return true;
        }

        void SelectTransfer(Connection c, JsonObject b, string raw)
        {
            if (InDuel(c, out var r, out _, out var other) && !r.Closed && !other.Left)
                SendRaw(other.User, "select_transfer", raw);
        }

        void TransferCannon(Connection c, JsonObject b, string raw)
        {
            if (InDuel(c, out var r, out var me, out var other) && r.Started && !r.Closed && me.Role == r.TurnRole)
                SendRaw(other.User, "transfer_cannon", raw);
        }

        void Battle(Connection c, JsonObject b, string raw)
        {
            if (!InDuel(c, out var r, out var me, out var other)) return;
            string action = Str(b, "action");
            if (action == "ready")
            {
                if (r.Closed || other.Left) { Send(c, "leave_notice", LeaveNotice); return; }
                me.Ready = true;
                if (r.Started) SendTurn(r, me);
                else if (other.Ready) StartBattle(r);
                return;
            }
            if (!r.Started || r.Closed || Str(b, "roleState") != r.TurnRole || Int(b, "roundState", -1) != r.RoundNumber) return;
            bool active = me.Role == r.TurnRole;
            switch (action)
            {
                case "spawn":
                case "forward":
                case "launch":
                    if (!active) return;
                    r.Steps.TryAdd(action, raw);
                    if (Settings.LostRelays > 0) Settings.LostRelays--;
                    else SendRaw(other.User, "battle_rsp", raw);
                    break;
                case "end":
                    if (me.End != null || r.SysMsg != null) return;
                    me.End = raw;
                    r.WaitSince ??= DateTime.UtcNow;
                    if (other.End != null) CompareEnds(r);
                    break;
                case "sysEnd":
                    if (r.SysMsg == null) return;
                    me.SysEnd = true;
                    if (other.SysEnd) NextTurn(r);
                    break;
            }
        }

        void StartBattle(Room r)
        {
            r.Started = true;
            r.TurnIndex = 0;
            r.RoundNumber = 1;
            r.TurnRole = r.Seats.First(s => s.User.RoleId == r.FirstMoverId).Role;
            foreach (var s in r.Seats) SendTurn(r, s);
        }

        void SendTurn(Room r, Seat s) => Send(s.User, "battle_rsp", new JsonObject
        {
            ["nextGameState"] = "game", ["nextRoundState"] = r.RoundNumber, ["nextRoleState"] = r.TurnRole,
        });

        void NextTurn(Room r)
        {
            r.TurnIndex++;
            r.RoundNumber = r.TurnIndex / 2 + 1;
            r.TurnRole = r.Other(r.ByRole(r.TurnRole)).Role;
            r.Steps.Clear();
            r.SysMsg = null;
            r.WaitSince = null;
            foreach (var s in r.Seats)
            {
                s.End = null;
                s.SysEnd = false;
                if (!s.Left) SendTurn(r, s);
            }
        }

        // The passive player's end report is mirrored into the active player's frame (id 1 <-> 2).
        static Dictionary<int, (int Id, int Hp, int MaxHp)> Soldiers(string endMsg, bool mirror)
        {
            if (!(JsonNode.Parse(endMsg)?["data"] is JsonArray data)) return null;
            var map = new Dictionary<int, (int, int, int)>();
            foreach (var s in data.OfType<JsonObject>())
            {
                int id = Int(s, "id");
                map.TryAdd(Int(s, "number"), (mirror ? 3 - id : id, Int(s, "hp"), Int(s, "maxHp")));
            }
            return map;
        }

        void CompareEnds(Room r)
        {
            var active = r.ByRole(r.TurnRole);
            var passive = r.Other(active);
            var a = Soldiers(active.End, false);
            var p = Soldiers(passive.End, true);
            if (a == null || (p != null && a.Count == p.Count && a.All(x => p.TryGetValue(x.Key, out var y) && y == x.Value)))
            {
                NextTurn(r);
                return;
            }
            r.SysMsg = new JsonObject
            {
                ["gameState"] = "game", ["action"] = "sys", ["roundState"] = r.RoundNumber, ["roleState"] = r.TurnRole,
                ["data"] = JsonNode.Parse(active.End)["data"].DeepClone(),
            };
            r.WaitSince = DateTime.UtcNow;
            foreach (var s in r.Seats) Send(s.User, "battle_rsp", r.SysMsg);
        }

        void GameDataPoll(Connection c, JsonObject b, string raw)
        {
            if (!InDuel(c, out var r, out var me, out _) || !r.Started || r.Closed) return;
            if (Str(b, "roleState") != r.TurnRole || Int(b, "roundState", -1) != r.RoundNumber)
            {
                SendTurn(r, me);
                return;
            }
            string action = Str(b, "action");
            int from = Array.IndexOf(new[] { "switch", "spawn", "forward" }, action);
            if (me.Role != r.TurnRole && from >= 0)
            {
                foreach (var step in StepOrder.Skip(from))
                    if (r.Steps.TryGetValue(step, out var stored)) SendRaw(me.User, "battle_rsp", stored);
            }
            else if (action == "end" && r.SysMsg != null && !me.SysEnd)
                Send(me.User, "battle_rsp", r.SysMsg);
        }

        // ---- settlement ----

        void Report(Connection c, JsonObject b, string raw)
        {
            var r = c.User.Room;
            if (r == null || r.Settled) return;
            int winner = Int(b, "winner_Id"), loser = Int(b, "loser_Id");
            var ids = r.Seats.Select(s => s.User.RoleId).ToList();
            bool valid = r.B != null
                ? winner != loser && ids.Contains(winner) && ids.Contains(loser)
                : (winner == ids[0] && loser == -1) || (winner == -1 && loser == ids[0]);
            if (valid) Settle(r, winner, loser);
        }

        void Settle(Room r, int winnerId, int loserId)
        {
            r.Settled = r.Closed = true;
            r.WinnerId = winnerId;
            r.LoserId = loserId;
            r.Rewards = 2 * r.Stake;
            r.WinExp = Settings.WinExp;
            r.LoseExp = Settings.LoseExp;
            foreach (var u in r.Seats.Select(s => s.User))
            {
                Refresh(u);
                u.TotalPlay++;
                u.WeeklyPlay++;
                if (u.RoleId == winnerId)
                {
                    u.Gold += r.Rewards;
                    u.TotalWin++;
                    u.WeeklyWin++;
                    u.WeeklyGold += r.Rewards;
                    u.Exp += r.WinExp;
                    u.WinCount[r.Pool]++;
                    int need = Settings.WinNeedCount[r.Pool];
                    if (r.Pool < 5 && need > 0 && u.WinCount[r.Pool] >= need && !u.Avatars.Contains(1002 + r.Pool))
                    {
                        u.Avatars.Add(1002 + r.Pool);
                        r.BenefitFor = u.RoleId;
                    }
                }
                else u.Exp += r.LoseExp;
                while (u.Exp >= LevelExp(u.Level))
                {
                    u.Exp -= LevelExp(u.Level);
                    u.Level++;
                }
            }
        }

        void ReportRoom(Connection c, JsonObject b, string raw)
        {
            var u = c.User;
            var r = rooms.GetValueOrDefault(Int(b, "roomId"));
            string fail = r == null || r.SeatOf(u) == null ? "no such room" : !r.Settled ? "room not settled" : null;
            if (fail != null)
            {
                Send(c, "get_report_room_rsp", new JsonObject { ["err"] = "fail", ["msg"] = fail });
                return;
            }
            Send(c, "get_report_room_rsp", new JsonObject
            {
                ["err"] = "ok", ["roomId"] = r.Id, ["winnerId"] = r.WinnerId, ["loserId"] = r.LoserId, ["gold"] = r.Stake,
                ["rewards"] = r.Rewards, ["winerExp"] = r.WinExp, ["loserExp"] = r.LoseExp, ["cost"] = 0,
                ["roomTypeId"] = r.Pool + 1, ["ifShowBenefit"] = r.BenefitFor == u.RoleId ? 1 : 0, ["winCountList"] = Arr(u.WinCount),
            });
        }
    }
}
