// The stand-in game server's in-memory state and rules: users with seeded salary awards and friend
// requests, master accounts, the arcade hall, its prizes and the roulette rounds. Every answer is
// computed from the request and this state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using LitJson;

namespace GameServer
{
    public class User
    {
        public string Uid, UserName, NickName = string.Empty, Suid;
        public int Sex, LostPoint, Coins = 1000, Cash = 100, Ticket = 5, FriendCountMax = 20, FriendCnt = 3, Tokens = 500, Head = 1;
        public List<int[]> Salaries = new List<int[]> { new[] { 1, 100 }, new[] { 2, 10 }, new[] { 3, 2 }, new[] { 1, 50 } };
        public List<string[]> FriendApplys = new List<string[]> { new[] { "9000001", "Lancelot" }, new[] { "9000002", "Morgana" }, new[] { "9000003", "Percival" } };
        public List<object> Records = new List<object>();
    }

    public class Prize
    {
        public int id, type, token, leftnum, num;
        public string tid;
    }

    public class State
    {
        public const int Exchange = 10, BetTime = 60, Interval = 15, Period = BetTime + Interval;
        static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Seconds of the roulette's clock; the host and the tests hand in the game's time.</summary>
        public Func<double> Now = () => s_clock.Elapsed.TotalSeconds;
        /// <summary>Game servers open to master accounts, host:port; the first is the current one.</summary>
        public List<string> Servers = new List<string>();
        /// <summary>State of each arcade game: 1 open, 2 coming, 3 closed.</summary>
        public Dictionary<int, int> GameStats = new Dictionary<int, int> { { 1, 1 }, { 2, 2 }, { 3, 3 } };
        /// <summary>Clock time after which the roulette has no more rounds.</summary>
        public double RouletteEnd = double.MaxValue;

        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public readonly Dictionary<string, string[]> MasterAccounts = new Dictionary<string, string[]>();
        public readonly List<User> Rivals = Enumerable.Range(1, 14).Select(i => new User
        {
            Uid = (8000000 + i).ToString(), UserName = "rival" + i, NickName = "Rival" + i.ToString("00"),
            Tokens = 3000 - i * 150, Head = i % 4 + 1, Sex = i % 2
        }).ToList();
        public readonly List<Prize> Prizes = new List<Prize>
        {
            new Prize { id = 1, type = 1, tid = "101", token = 300, leftnum = 5, num = 1 },
            new Prize { id = 2, type = 2, tid = "201", token = 200, leftnum = -1, num = 1 },
            new Prize { id = 3, type = 3, tid = "0", token = 100, leftnum = -1, num = 1000 }
        };
        readonly Dictionary<int, Dictionary<string, Dictionary<int, int>>> m_bets = new Dictionary<int, Dictionary<string, Dictionary<int, int>>>();
        /// <summary>The prize slot drawn for each round.</summary>
        public readonly Dictionary<int, int> RoundPrizes = new Dictionary<int, int>();
        readonly HashSet<string> m_paid = new HashSet<string>();
        readonly Random m_random = new Random();

        public static string Refuse(string message) { return JsonMapper.ToJson(new { status = 0, data = new { message } }); }
        static string Ok(object data) { return JsonMapper.ToJson(new { status = 1, data }); }

        public string Handle(string file, string action, NameValueCollection form)
        {
            switch (file + "?" + action)
            {
                case "user.php?Login": return Login(form);
                case "user.php?GetUserinfo": return Ok(new { user = UserJson(UserOf(form)) });
                case "user.php?EditNickName": return EditNickName(UserOf(form), form["NickName"], form["Sex"]);
                case "user.php?EditLostPoint": UserOf(form).LostPoint = int.Parse(form["LostPoint"]); return Ok(new { });
                case "user.php?GetUserSalary": return Ok(new { SalaryInfos = UserOf(form).Salaries.Select(s => new { AwardType = s[0], AwardValue = s[1] }).ToArray() });
                case "user.php?AwardSalary": return AwardSalary(UserOf(form));
                case "friend.php?GetFriendApplys": return Ok(new { FriendApplys = UserOf(form).FriendApplys.Select(a => new { Uid = a[0], NickName = a[1] }).ToArray() });
                case "friend.php?DisposeFriendApply": return DisposeFriendApply(UserOf(form), form["ApplyUid"], form["type"]);
                case "master.php?login": return MasterLogin(form["Udid"]);
                case "master.php?pselect": return Pselect(form["uid"]);
                case "master.php?pcheck": return UserOf(form).NickName.Length > 0 ? Ok(new { }) : Refuse("no nickname");
                case "login.php?verifyAccount": return VerifyAccount(form["Password"]);
                case "login.php?exchangeTokens": return ExchangeTokens(Player(form), int.Parse(form["crystalCount"]));
                case "login.php?getPrizeList": return Ok(new { prizeList = Prizes });
                case "login.php?buyPrize": return BuyPrize(Player(form), int.Parse(form["id"]));
                case "roulette.php?openRoulette": return OpenRoulette(Player(form));
                case "roulette.php?setAnte": return SetAnte(Player(form), JsonMapper.ToObject(form["antes"]));
                case "roulette.php?getPrize": return GetPrize(Player(form), int.Parse(form["id"]));
                case "roulette.php?getRecords": return Ok(new { records = Enumerable.Reverse(Player(form).Records).ToArray() });
                case "roulette.php?getRankList": return RankList(Player(form));
            }
            return Refuse("unknown request " + file + "?do=" + action);
        }

        User UserOf(NameValueCollection form)
        {
            User user;
            if (!Users.TryGetValue(form["uid"] ?? string.Empty, out user)) throw new InvalidOperationException("not signed in");
            return user;
        }

        User Player(NameValueCollection form)
        {
            User user = Users.Values.FirstOrDefault(u => u.Suid != null && u.Suid == form["suid"]);
            if (user == null) throw new InvalidOperationException("not in the arcade");
            return user;
        }

        static object UserJson(User u)
        {
            return new
            {
                u.UserName, UID = u.Uid, u.NickName, u.Coins, u.Cash, u.Ticket,
                SalaryCount = u.Salaries.Count, u.FriendCountMax, u.FriendCnt
            };
        }

        string Login(NameValueCollection form)
        {
            string uid = form["uid"];
            if (string.IsNullOrEmpty(uid)) return Refuse("no passport");
            User user;
            if (!Users.TryGetValue(uid, out user)) Users[uid] = user = new User { Uid = uid, UserName = form["UserName"] };
            return Ok(new { isSetNick = user.NickName.Length == 0 ? 1 : 0, user = UserJson(user) });
        }

        string EditNickName(User user, string name, string sex)
        {
            if (string.IsNullOrEmpty(name)) return Refuse("empty nickname");
            if (Users.Values.Concat(Rivals).Any(u => u != user && u.NickName == name)) return Refuse("nickname taken");
            user.NickName = name;
            user.Sex = int.Parse(sex);
            return Ok(new { user = UserJson(user) });
        }

        string AwardSalary(User user)
        {
            foreach (int[] s in user.Salaries)
            {
                if (s[0] == 1) user.Coins += s[1];
                else if (s[0] == 2) user.Cash += s[1];
                else if (s[0] == 3) user.Ticket += s[1];
            }
            user.Salaries.Clear();
            return Ok(new { user = UserJson(user) });
        }

        string DisposeFriendApply(User user, string applyUid, string type)
        {
            string[] apply = user.FriendApplys.FirstOrDefault(a => a[0] == applyUid);
            if (apply == null) return Refuse("no such request");
            if (type == "agree")
            {
                if (user.FriendCnt >= user.FriendCountMax) return Refuse("friend list full");
                user.FriendCnt++;
            }
            user.FriendApplys.Remove(apply);
            return Ok(new { });
        }

        string MasterLogin(string udid)
        {
            if (string.IsNullOrEmpty(udid)) return Refuse("no device");
            string[] account;
            if (!MasterAccounts.TryGetValue(udid, out account))
            {
                account = MasterAccounts[udid] = new[] { (7000000 + MasterAccounts.Count).ToString(), "0" };
                Users[account[0]] = new User { Uid = account[0], UserName = "master_" + udid };
            }
            JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(new
            {
                @new = account[1] == "0", uid = account[0], key = Guid.NewGuid().ToString("N"),
                timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(), username = Users[account[0]].UserName
            }));
            if (Servers.Count > 0) data["current"] = Servers[0];
            return "{\"status\":1,\"data\":" + data.ToJson() + "}";
        }

        string Pselect(string uid)
        {
            string[] account = MasterAccounts.Values.FirstOrDefault(a => a[0] == uid);
            if (account == null || Servers.Count == 0) return Refuse("no such account");
            account[1] = "1";
            return Ok(new { current = Servers[0] });
        }

        string VerifyAccount(string uid)
        {
            User user;
            if (string.IsNullOrEmpty(uid) || !Users.TryGetValue(uid, out user)) return Refuse("unknown account");
            if (user.Suid == null) user.Suid = Guid.NewGuid().ToString("N");
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var games = GameStats.Select(g => new { id = g.Key, stat = g.Value, starttime = now - 3600, endtime = now + 8 * 3600 }).ToArray();
            return Ok(new { hall = new { games, tokens = user.Tokens, exchange = Exchange, suid = user.Suid } });
        }

        string ExchangeTokens(User user, int cash)
        {
            if (cash <= 0 || cash > user.Cash) return Refuse("not enough cash");
            user.Cash -= cash;
            user.Tokens += cash * Exchange;
            return Ok(new { crystalCount = cash, num = cash * Exchange });
        }

        string BuyPrize(User user, int id)
        {
            Prize prize = Prizes.FirstOrDefault(p => p.id == id);
            if (prize == null || prize.leftnum == 0) return Refuse("no such prize");
            if (user.Tokens < prize.token) return Refuse("not enough tokens");
            user.Tokens -= prize.token;
            if (prize.leftnum > 0) prize.leftnum--;
            if (prize.type == 3) user.Coins += prize.num;
            return Ok(new { leftToken = user.Tokens });
        }

        int Round { get { return (int)(Now() / Period) + 1; } }

        Dictionary<int, int> BetsOf(User user, int round)
        {
            Dictionary<string, Dictionary<int, int>> bets;
            if (!m_bets.TryGetValue(round, out bets)) m_bets[round] = bets = new Dictionary<string, Dictionary<int, int>>();
            Dictionary<int, int> mine;
            if (!bets.TryGetValue(user.Uid, out mine)) bets[user.Uid] = mine = new Dictionary<int, int>();
            return mine;
        }

        string OpenRoulette(User user)
        {
            if (GameStats[1] != 1) return Ok(new { stats = GameStats[1] });
            int round = Round;
            double into = Now() - (round - 1) * Period;
            Dictionary<int, int> bets = BetsOf(user, round);
            object antes = bets.Count == 0 ? (object)(-1) : bets.Select(b => new { id = b.Key, token = b.Value }).ToArray();
            return Ok(new
            {
                stats = 1, interval = Interval, limit = 10000,
                id = Now() >= RouletteEnd ? -1 : round,
                lefttime = into < BetTime ? (int)Math.Ceiling(BetTime - into) : 0,
                waittime = into < BetTime ? 0 : (int)Math.Ceiling(Period - into),
                antes
            });
        }

        /// <summary>The player's bets of the current round, in place of those sent before.</summary>
        string SetAnte(User user, JsonData antes)
        {
            int round = Round;
            if (RoundPrizes.ContainsKey(round)) return Refuse("round over");
            Dictionary<int, int> bets = BetsOf(user, round);
            Dictionary<int, int> next = new Dictionary<int, int>();
            foreach (JsonData ante in antes)
            {
                int id = (int)ante["id"], token = (int)ante["token"];
                if (token <= 0 || !(id >= 101 && id <= 112 || id >= 1 && id <= 4)) return Refuse("bad bet");
                next[id] = token;
            }
            int balance = user.Tokens + bets.Values.Sum() - next.Values.Sum();
            if (balance < 0) return Refuse("not enough tokens");
            user.Tokens = balance;
            bets.Clear();
            foreach (var b in next) bets[b.Key] = b.Value;
            return Ok(new { leftToken = user.Tokens });
        }

        /// <summary>Draws the round's prize once its betting is over and pays the player's bets on it.</summary>
        string GetPrize(User user, int round)
        {
            if (Now() < (round - 1) * Period + BetTime) return Refuse("betting still open");
            int prize;
            if (!RoundPrizes.TryGetValue(round, out prize)) RoundPrizes[round] = prize = m_random.Next(101, 113);
            Dictionary<int, int> bets = BetsOf(user, round);
            if (bets.Count > 0 && m_paid.Add(round + "/" + user.Uid))
            {
                int bet, group;
                bets.TryGetValue(prize, out bet);
                bets.TryGetValue((prize - 101) % 4 + 1, out group);
                int win = bet * 10 + group * 3;
                user.Tokens += win;
                user.Records.Add(new
                {
                    antes = bets.Select(b => new { id = b.Key, token = b.Value }).ToArray(),
                    prize = new { bigPrize = prize, token = win },
                    time = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                });
            }
            return Ok(new
            {
                prize = new { id = prize }, nextId = round + 1,
                nextTime = (int)Math.Ceiling(round * Period + BetTime - Now()), leftToken = user.Tokens
            });
        }

        string RankList(User user)
        {
            var ranks = Users.Values.Where(u => u.Suid != null).Concat(Rivals).OrderByDescending(u => u.Tokens)
                .Select((u, i) => new
                {
                    index = i + 1, name = u.NickName.Length > 0 ? u.NickName : u.UserName, tokens = u.Tokens,
                    head = u.Head, sex = u.Sex, time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    prize = new { bigPrize = 0, token = 0 }
                }).ToArray();
            return Ok(new { leftToken = user.Tokens, ranks });
        }
    }
}
