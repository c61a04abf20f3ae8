// Accounts, profile, rewards, store purchases, rankings and endless mode of the stand-in server
// (a plain stand-in of the game's server for running and testing the client, not the real server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class User
    {
        public int RoleId;
        public string OpenId;      // guest id, or null for an account registered by phone
        public string Phone;       // null until registered or bound
        public string Password;
        public string NickName = "";
        public int Gold, Diamond, Level = 1, Exp;
        public int TotalPlay, TotalWin, WeeklyPlay, WeeklyWin, WeeklyGold;
        public int HighScore, HighRound, WeekEndlessScore, WeekEndlessRound;
        public int RankReward, LastRankNum;   // a rank reward not shown yet, and the place it was for
        public List<int> Avatars = new List<int> { 1001 };
        public List<int> Balls = new List<int> { 2001 };
        public List<int> Cannons = new List<int> { 4001 };
        public int[] WinCount = new int[9];
        public int BallId = 2001, BallHp = 15, CannonId = 4001, CannonCount = 1;
        public DateTime NextOnlineReward;
        public DateOnly BenefitDay;
        public DateOnly Day;
        public int TodayEndlessScore;
        public bool[] EndlessClaimed = new bool[4];
        public int Week;
        public Connection Conn { get; internal set; }
        public Room Room { get; internal set; }
        public int QueuedPool { get; internal set; } = -1;
        internal DateTime QueuedAt;
        public bool Online => Conn != null;
    }

    public partial class Server
    {
        readonly Dictionary<int, User> users = new Dictionary<int, User>();
        int lastRoleId = 10000;

        static readonly string[] NameHeads = { "Brave", "Swift", "Lucky", "Bold", "Calm", "Merry", "Quiet", "Sunny", "Clever", "Wild" };
        static readonly string[] NameTails = { "Fox", "Hawk", "Otter", "Lynx", "Panda", "Robin", "Tiger", "Wolf", "Heron", "Badger" };

        public IReadOnlyList<User> Users { get { lock (Sync) return users.Values.ToList(); } }

        // Ends the session of an online user while keeping its connection, as a server-side expiry:
        // the next heart_beat on that connection is answered with needLogin.
        public bool DetachSession(int roleId)
        {
            lock (Sync)
            {
                var u = users.GetValueOrDefault(roleId);
                if (u?.Conn == null) return false;
                Logout(u.Conn);
                return true;
            }
        }

        static DateOnly Today => DateOnly.FromDateTime(DateTime.Now);
        static int ThisWeek => ISOWeek.GetYear(DateTime.Now) * 100 + ISOWeek.GetWeekOfYear(DateTime.Now);

        void Refresh(User u)
        {
            if (u.Day != Today)
            {
                u.Day = Today;
                u.TodayEndlessScore = 0;
                u.EndlessClaimed = new bool[4];
            }
            if (u.Week != ThisWeek)
            {
                u.Week = ThisWeek;
                u.WeeklyPlay = u.WeeklyWin = u.WeeklyGold = 0;
                u.WeekEndlessScore = u.WeekEndlessRound = 0;
            }
        }

        User NewUser()
        {
            var u = new User
            {
                RoleId = ++lastRoleId,
                Gold = Settings.StartGold,
                Diamond = Settings.StartDiamond,
                NextOnlineReward = DateTime.UtcNow.AddSeconds(Settings.OnlineRewardSeconds),
            };
            Refresh(u);
            users.Add(u.RoleId, u);
            return u;
        }

        User ByPhone(string phone) => string.IsNullOrEmpty(phone) ? null : users.Values.FirstOrDefault(x => x.Phone == phone);
        User ByOpenId(string openId) => string.IsNullOrEmpty(openId) ? null : users.Values.FirstOrDefault(x => x.OpenId == openId);

        int LevelExp(int level) => Settings.ExpPerLevel * level;

        JsonObject Profile(User u)
        {
            Refresh(u);
            double Rate(int won, int played) => played == 0 ? 0 : Math.Round((double)won / played, 4);
            return new JsonObject
            {
                ["todayBenefit"] = u.BenefitDay != Today,
                ["showRankReward"] = u.RankReward > 0,
                ["nickyName"] = u.NickName,
                ["roleId"] = u.RoleId,
                ["diamond"] = u.Diamond,
                ["gold"] = u.Gold,
                ["level"] = u.Level,
                ["level_exp"] = LevelExp(u.Level),
                ["exp"] = u.Exp,
                ["total_play"] = u.TotalPlay,
                ["total_win"] = u.TotalWin,
                ["high_score"] = u.HighScore,
                ["high_round"] = u.HighRound,
                ["avatars"] = Arr(u.Avatars),
                ["balls"] = Arr(u.Balls),
                ["cannons"] = Arr(u.Cannons),
                ["weekly_win_G"] = u.WeeklyGold,
                ["weekly_play"] = u.WeeklyPlay,
                ["weekly_win_rate"] = Rate(u.WeeklyWin, u.WeeklyPlay),
                ["total_win_rate"] = Rate(u.TotalWin, u.TotalPlay),
                ["icon"] = Settings.Icon,
                ["rankRewardMoney"] = u.RankReward,
                ["lastRankNum"] = u.LastRankNum,
                ["onlineRewardTime"] = OnlineRewardLeft(u),
                ["winCountList"] = Arr(u.WinCount),
                ["winNeedCountList"] = Arr(Settings.WinNeedCount),
            };
        }

        int OnlineRewardLeft(User u) => Math.Max(0, (int)Math.Ceiling((u.NextOnlineReward - DateTime.UtcNow).TotalSeconds));

        // ---- session ----

        void HeartBeat(Connection c, JsonObject b, string raw) =>
            Send(c, "heart_beat_rsp", new JsonObject { ["err"] = "ok", ["action"] = c.User != null ? "ok" : "needLogin" });

        void Attach(Connection c, User u)
        {
            if (c.User != null && c.User != u) Logout(c);
            if (u.Conn != null && u.Conn != c) u.Conn.User = null;
            u.Conn = c;
            c.User = u;
        }

        void Logout(Connection c)
        {
            var u = c.User;
            if (u == null) return;
            c.User = null;
            if (u.Conn == c) u.Conn = null;
            LeaveQueue(u);
            LeaveRoom(u);
        }

        void Login(Connection c, JsonObject b, string raw)
        {
            string plat = Str(b, "plat"), openId = Str(b, "openid"), password = Str(b, "password");
            User u;
            bool first = false;
            int blindPhone;
            if (plat == "phone")
            {
                u = ByPhone(openId);
                if (u == null) { LoginFail(c, "0"); return; }
                if (u.Password != password) { LoginFail(c, "1"); return; }
                blindPhone = 1;
            }
            else if (plat == "guest" && !string.IsNullOrEmpty(openId))
            {
                u = ByOpenId(openId);
                if (u == null)
                {
                    u = NewUser();
                    u.OpenId = openId;
                    first = true;
                }
                blindPhone = 0;
            }
            else { LoginFail(c, "2"); return; }
            Attach(c, u);
            var p = Profile(u);
            p["err"] = "ok";
            p["firstLogin"] = first;
            p["todayShare"] = false;
            p["blindPhone"] = blindPhone;
            u.RankReward = 0;
            Send(c, "login_rsp", p);
        }

        void LoginFail(Connection c, string failType) =>
            Send(c, "login_rsp", new JsonObject { ["err"] = "fail", ["failType"] = failType });

        void RegisterPhone(Connection c, JsonObject b, string raw)
        {
            string phone = Str(b, "openid"), password = Str(b, "password");
            string fail = string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(password) ? "2" : ByPhone(phone) != null ? "1" : null;
            if (fail == null)
            {
                var u = NewUser();
                u.Phone = phone;
                u.Password = password;
            }
            Send(c, "register_rsp_CN", Result(fail));
        }

        void ResetPassword(Connection c, JsonObject b, string raw)
        {
            string password = Str(b, "password");
            var u = ByPhone(Str(b, "openid"));
            string fail = u == null ? "1" : string.IsNullOrEmpty(password) ? "2" : null;
            if (fail == null) u.Password = password;
            Send(c, "resetPas_rsp_CN", Result(fail));
        }

        void BindPhone(Connection c, JsonObject b, string raw)
        {
            string phone = Str(b, "n_openid"), password = Str(b, "password");
            var guest = ByOpenId(Str(b, "m_openid"));
            string fail = guest == null ? "-1"
                : guest.Phone != null ? "0"
                : string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(password) ? "2"
                : ByPhone(phone) != null ? "-2" : null;
            if (fail == null)
            {
                guest.Phone = phone;
                guest.Password = password;
            }
            Send(c, "blind_rsp_CN", Result(fail));
        }

        static JsonObject Result(string failType) => failType == null
            ? new JsonObject { ["err"] = "ok" }
            : new JsonObject { ["err"] = "fail", ["failType"] = failType };

        void GetNames(Connection c, JsonObject b, string raw)
        {
            var taken = new HashSet<string>(users.Values.Select(x => x.NickName));
            var free = NameHeads.SelectMany(h => NameTails.Select(t => h + t)).Where(x => !taken.Contains(x)).OrderBy(x => Random.Next()).Take(10).ToList();
            for (int i = 1; free.Count < 10; i++)
                if (!taken.Contains("Player" + (lastRoleId + i))) free.Add("Player" + (lastRoleId + i));
            Send(c, "getName_rsp_CN", new JsonObject { ["err"] = "ok", ["nameList"] = new JsonArray(free.Select(x => (JsonNode)x).ToArray()) });
        }

        void ChangeName(Connection c, JsonObject b, string raw)
        {
            var u = c.User;
            string name = (Str(b, "n_name") ?? "").Trim();
            string fail = name.Length == 0 ? "2" : users.Values.Any(x => x != u && x.NickName == name) ? "0" : null;
            if (fail != null) { Send(c, "changeName_rsp", Result(fail)); return; }
            u.NickName = name;
            Send(c, "changeName_rsp", new JsonObject { ["err"] = "ok", ["nickyName"] = name });
        }

        void Role(Connection c, JsonObject b, string raw)
        {
            var p = Profile(c.User);
            p["err"] = "ok";
            Send(c, "role_rsp", p);
        }

        // ---- rewards ----

        void Benefit(Connection c, JsonObject b, string raw)
        {
            var u = c.User;
            int num = 0;
            bool ok = u.BenefitDay != Today;
            if (ok)
            {
                num = Random.Next(1, Settings.BenefitGold.Length + 1);
                u.Gold += Settings.BenefitGold[num - 1];
                u.BenefitDay = Today;
            }
            Send(c, "benefit_rsp", new JsonObject
            {
                ["err"] = ok ? "ok" : "fail", ["roleId"] = u.RoleId, ["gold"] = u.Gold, ["todayBenefit"] = false, ["benefitNum"] = num,
            });
        }

        void OnlineReward(Connection c, JsonObject b, string raw)
        {
            var u = c.User;
            if (DateTime.UtcNow < u.NextOnlineReward)
            {
                Send(c, "online_reward_rsp", new JsonObject { ["err"] = "fail", ["onlineRewardTime"] = OnlineRewardLeft(u) });
                return;
            }
            u.Gold += Settings.OnlineReward;
            u.NextOnlineReward = DateTime.UtcNow.AddSeconds(Settings.OnlineRewardSeconds);
            Send(c, "online_reward_rsp", new JsonObject
            {
                ["err"] = "ok", ["gold"] = u.Gold, ["onlineRewardTime"] = OnlineRewardLeft(u), ["reward"] = Settings.OnlineReward,
            });
        }

        // ---- store ----

        static bool Owns(User u, StoreItem item) => item.Kind switch
        {
            "ball" => item.Id == 2001 || u.Balls.Contains(item.Id),
            "cannon" => item.Id == 4001 || u.Cannons.Contains(item.Id),
            _ => u.Avatars.Contains(item.Id),
        };

        void Buy(Connection c, JsonObject b, string raw)
        {
            var u = c.User;
            string type = Str(b, "type"), buyType = Str(b, "buyType");
            int goodId = Int(b, "goodId");
            var item = Store.Find(goodId);
            bool ok = item != null && (type == "ball" || type == "cannon") && item.Kind == type && item.Currency == buyType
                && !Owns(u, item) && u.Level >= item.Level && (buyType == "gold" ? u.Gold : u.Diamond) >= item.Price;
            if (!ok)
            {
                Send(c, "buy_rsp", new JsonObject { ["err"] = "fail", ["gold"] = u.Gold, ["diamond"] = u.Diamond });
                return;
            }
            if (buyType == "gold") u.Gold -= item.Price; else u.Diamond -= item.Price;
            (type == "ball" ? u.Balls : u.Cannons).Add(goodId);
            Send(c, "buy_rsp", new JsonObject { ["err"] = "ok", ["type"] = type, ["goodId"] = goodId, ["gold"] = u.Gold, ["diamond"] = u.Diamond });
        }

        // ---- rankings ----

        static readonly string[] RankTypes = { "goldPerWeek", "leagueGoldPerWeek", "nationalGoldPerWeek", "endlessWeek" };

        void Rank(Connection c, JsonObject b, string raw)
        {
            string type = Str(b, "rankType");
            if (!RankTypes.Contains(type)) type = RankTypes[0];
            var named = users.Values.Where(x => x.NickName.Length > 0).ToList();
            named.ForEach(Refresh);
            var board = (type == "endlessWeek"
                    ? named.OrderByDescending(x => x.WeekEndlessScore).ThenByDescending(x => x.WeekEndlessRound)
                    : named.OrderByDescending(x => x.WeeklyGold))
                .ThenBy(x => x.RoleId).Take(Settings.RankBoardSize).ToList();
            var packs = board.Chunk(Settings.RankPackSize).ToList();
            if (packs.Count == 0) packs.Add(new User[0]);
            var bodies = new List<JsonObject>();
            for (int i = 0; i < packs.Count; i++)
            {
                int no = Settings.RankPacksReversed ? packs.Count - i : i + 1;
                bodies.Add(new JsonObject
                {
                    ["err"] = "ok", ["roleId"] = c.User.RoleId, ["rankType"] = type, ["packNum"] = packs.Count, ["No"] = no,
                    ["rankList"] = new JsonArray(packs[no - 1].Select(x => (JsonNode)new JsonObject
                    {
                        ["roleId"] = x.RoleId, ["nickyName"] = x.NickName, ["goldPerWeek"] = x.WeeklyGold, ["level"] = x.Level,
                        ["icon"] = "", ["maxScore"] = x.WeekEndlessScore, ["maxRound"] = x.WeekEndlessRound,
                    }).ToArray()),
                });
            }
            Task.Delay(Settings.RankDelayMs).ContinueWith(_ => bodies.ForEach(body => Send(c, "rank_rsp", body)));
        }

        // ---- endless mode ----

        JsonArray EndlessState(User u) => Arr(Settings.EndlessStages.Select((s, i) => u.EndlessClaimed[i] ? 2 : u.TodayEndlessScore >= s ? 1 : 0));

        void ReportEndless(Connection c, JsonObject b, string raw)
        {
            var u = c.User;
            Refresh(u);
            int score = Math.Max(0, Int(b, "maxScore")), round = Math.Max(0, Int(b, "maxRound"));
            u.TodayEndlessScore = Math.Max(u.TodayEndlessScore, score);
            u.HighScore = Math.Max(u.HighScore, score);
            u.HighRound = Math.Max(u.HighRound, round);
            if (score > u.WeekEndlessScore) { u.WeekEndlessScore = score; u.WeekEndlessRound = round; }
            Send(c, "report_endless_rsp", new JsonObject
            {
                ["err"] = "ok",
                ["todayEndlessScore"] = u.TodayEndlessScore,
                ["score"] = Math.Min(u.TodayEndlessScore, Settings.EndlessStages[^1]),
                ["benefitState"] = EndlessState(u),
            });
        }

        void EndlessBenefit(Connection c, JsonObject b, string raw)
        {
            var u = c.User;
            Refresh(u);
            int stage = Array.IndexOf(Settings.EndlessStages, Int(b, "benefitScore", -1));
            bool ok = stage >= 0 && !u.EndlessClaimed[stage] && u.TodayEndlessScore >= Settings.EndlessStages[stage];
            if (ok)
            {
                u.EndlessClaimed[stage] = true;
                u.Gold += Settings.EndlessStageGold[stage];
            }
            Send(c, "get_endlessbenefit_rsp", new JsonObject { ["err"] = ok ? "ok" : "fail", ["gold"] = u.Gold });
        }
    }
}
