// A plain stand-in of the game's servers: their state, seeded from ServerData.json beside the program and
// kept in memory.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Servers
{
    public class ServerData
    {
        /// <summary>The plaza version the servers run, "1.0.3.1"; empty: the game's GameServerDefines.VERSION_PLAZA.</summary>
        public string PlazaVersion = "";

        /// <summary>The oldest plaza version that may log in (older ones must update); empty: the current main version.</summary>
        public string RequiredPlazaVersion = "";

        public List<User> Users = new List<User>();

        /// <summary>The special offers (diamonds, gold, egg coins) the plaza sends with each logon.</summary>
        public List<Offer> SpecialFavorable = new List<Offer>();

        /// <summary>The gold of the advertisement award, by its parameter (0 a view, 1 after a death, 2 the day's first view).</summary>
        public List<long> AdvertiseAwardGold = new List<long>();

        /// <summary>Each user's statistics (by UserID), by the names of the game's MatchScore.RankBoardType ("Kill", "DailyKill", ...).</summary>
        public Dictionary<uint, Dictionary<string, uint>> Stats = new Dictionary<uint, Dictionary<string, uint>>();

        /// <summary>The mails of all users (each to its ToUserID).</summary>
        public List<Mail> Mails = new List<Mail>();

        public class Mail
        {
            public uint RecordID;
            public uint FromUserID;
            public string FromUserName = "";
            public uint ToUserID;
            public string Title = "";
            public string Content = ""; // a line break is written "\\n", as the game shows it
            public System.DateTime Date;
            public bool IsRead;
            public bool IsReceived; // the attachment taken
            public int Gold;
            public int Diamond;
            public int EggCoin;
        }

        /// <summary>The shop and the awards of each user, by UserID (a user with none starts empty).</summary>
        public Dictionary<uint, StoreUser> Store = new Dictionary<uint, StoreUser>();

        /// <summary>The plaza's notices by their key name (the lobby's scrolling notice is "PublicNotice").</summary>
        public Dictionary<string, string> Notices = new Dictionary<string, string>();

        /// <summary>The end of the limited level-up activity (sent with the logon).</summary>
        public System.DateTime ActivityEndTime;

        public class StoreUser
        {
            public Dictionary<byte, List<int>> Owned = new Dictionary<byte, List<int>>(); // by Store.StoreGoodsType (1: the actions of ActionMenu's query): the items' Index
            public Dictionary<byte, ushort> Selected = new Dictionary<byte, ushort>(); // by Store.StoreGoodsType
            public long Amount; // recharged, in yuan
            public Dictionary<byte, uint> Received = new Dictionary<byte, uint>(); // by UserAwardId: bit i for row i
        }
        // The lobby's friends (issue 11), by user ID.
        /// <summary>Each user's friends (a friendship is listed on both sides).</summary>
        public Dictionary<uint, List<uint>> Friends = new Dictionary<uint, List<uint>>();

        /// <summary>The friend requests waiting for each user's answer: their senders.</summary>
        public Dictionary<uint, List<uint>> FriendRequests = new Dictionary<uint, List<uint>>();

        /// <summary>The friends each user likes now (a like can be taken back).</summary>
        public Dictionary<uint, List<uint>> Likes = new Dictionary<uint, List<uint>>();
        /// <summary>The claw machine's gate: its hall and machines, and each user's claw account (ClawHall.cs).</summary>
        public ClawData Claw = new ClawData();

        // The egg gacha, collection and puzzle exchange (issue 9): a user's hide models are the shop's kind 0 (Store), the
        // egg coins the User's CardPack.
        /// <summary>Each user's carbon (魔块, from duplicate draws, paid for a fuse) and puzzle pieces, by UserID.</summary>
        public Dictionary<uint, CollectUser> Collect = new Dictionary<uint, CollectUser>();

        public class CollectUser
        {
            public uint Carbon;
            public uint Puzzle;
        }

        // The head choice and the daily tasks (issue 12), by user ID.
        /// <summary>Each user's tasks of the day (rows of the game's TaskList); an entry without a Day is today's.</summary>
        public Dictionary<uint, TaskUser> Tasks = new Dictionary<uint, TaskUser>();

        public class TaskUser
        {
            public System.DateTime Day;
            public List<int> Finished = new List<int>(); // finished by a match or a share (the login, ad and box rows follow the day's state)
            public uint Received; // bit k: row k's award taken
        }

        public class Offer
        {
            public uint Diamond;
            public uint Gold;
            public uint EggCoin;
        }

        public class User
        {
            public uint UserID;
            public uint GameID;
            public string Password = "";
            public string NickName = "";
            public byte Gender;
            public byte Level;
            public ushort HeadPicIdx;
            public long Score; // gold
            public long Insure; // diamonds
            public byte DailySawADCount;
            public System.DateTime LastSawAD;
            public long CardPack; // egg coins
            public int TotalGames; // match records, as a friend's info shows them
            public int WinGames;
        }

        public static ServerData Load(string file)
        {
            return JsonSerializer.Deserialize<ServerData>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
