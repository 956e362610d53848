// A plain stand-in of the game's servers: the claw machine's hall on the MQTT gate (ClawGate), with the state of
// ServerData.json's "Claw" section and the game's own message classes (Hall, HallUIHandler, Game). Topics: the lobby
// login, the machine grid by category, mails (list, read), the daily sign-in, the success and pay rankings, the
// address book, the activities, the contact info, the dolls won (list, exchange for coins, delivery); the public
// notice is pushed ("Update/pubChange") to each client as it connects.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Servers
{
    /// <summary>The claw machine's state (ServerData.json "Claw").</summary>
    public class ClawData
    {
        public string Notice = "";
        public HallUIHandler.SCContactInfo Contact = new HallUIHandler.SCContactInfo();
        public List<Hall.SCActiveInfo> Activities = new List<Hall.SCActiveInfo>();
        /// <summary>The machines; dev.group is the category they are listed under (1 hot, 2 new, 3 sale; 0 lists all).</summary>
        public List<Hall.SCTableInfoRet> Tables = new List<Hall.SCTableInfoRet>();
        public int CheckInGold = 1;   // a day's sign-in
        public int DeliveryCost = 6;  // a single doll's postage; two or more go free
        public int PlaySeconds = 30;  // a coin's time to play (ClawRoom.cs)
        public int DiamondsPerCoin = 10;  // the plaza's exchange of diamonds for claw coins
        public List<User> Users = new List<User>();

        /// <summary>A game user's claw account, by the game's UserID.</summary>
        public class User
        {
            public uint UserID;
            public Hall.SCUserInfoRet Info = new Hall.SCUserInfoRet();
            public int Sign;              // days signed in a row (a week at most)
            public DateTime LastSign;
            public int Caught;            // dolls caught (the success ranking)
            public long Paid;             // money paid (the pay ranking)
            public List<Hall.SCMainInfo> Mails = new List<Hall.SCMainInfo>();
            public List<HallUIHandler.SCAddressInfo> Addresses = new List<HallUIHandler.SCAddressInfo>();
            public List<Doll> Dolls = new List<Doll>();
        }

        /// <summary>A doll won: state 1 kept, 2 to be sent, 3 sent.</summary>
        public class Doll
        {
            public Game.SCSuccessRecord Record = new Game.SCSuccessRecord();
            public string Name;
            public string Thub;
            public int State = 1;
            public int Exchange;
            public HallUIHandler.SCAddressInfo Address;
        }
    }

    public class ClawHall
    {
        readonly ServerData m_Data;

        ClawData m_Claw { get { return m_Data.Claw; } }

        public ClawHall(ServerData data, ClawGate gate)
        {
            m_Data = data;
            gate.Connected += c =>
            {
                if (m_Claw.Notice.Length > 0)
                    gate.Push(c, "Update/pubChange", m_Claw.Notice);
            };
            Handle(gate, "Lobby/HD_LoginLobby", (u, body) => u.Info);
            Handle(gate, "Lobby/HD_GetRoomsInfo", (u, body) =>
            {
                int type = Read<Hall.CSQueryRoomInfo>(body).id;
                return new Hall.SCRoomInfoRet { ok = true, tables = m_Claw.Tables.FindAll(t => type == 0 || t.dev.group == type).ToArray() };
            });
            Handle(gate, "Mail/HD_GetMailList", (u, body) => new Hall.SCAllMainInfo { mail = u.Mails.ToArray() });
            Handle(gate, "Mail/HD_ReadSystemMail", (u, body) => ReadMail(u, body, true));
            Handle(gate, "Mail/HD_ReadUserMail", (u, body) => ReadMail(u, body, false));
            Handle(gate, "Lobby/HD_GetCheckInfo", (u, body) => CheckIn(u, false));
            Handle(gate, "Lobby/HD_CheckIn", (u, body) => CheckIn(u, true));
            Handle(gate, "Lobby/HD_GetSuccessRank", (u, body) => Rank(u, x => x.Caught));
            Handle(gate, "Lobby/HD_GetPayRank", (u, body) => Rank(u, x => x.Paid));
            Handle(gate, "Lobby/HD_GetAddressInfo", (u, body) => new HallUIHandler.SCAddresss { addrs = u.Addresses.ToArray() });
            Handle(gate, "Lobby/HD_AddAddress", (u, body) =>
            {
                u.Addresses = new List<HallUIHandler.SCAddressInfo>(Read<HallUIHandler.SCAddresss>(body).addrs);
                return new HallUIHandler.SCAddresss { addrs = u.Addresses.ToArray() };
            });
            Handle(gate, "Lobby/HD_GetActivesInfo", (u, body) => new Hall.SCActivesInfo { actives = m_Claw.Activities.ToArray() });
            Handle(gate, "Lobby/HD_Contact", (u, body) => m_Claw.Contact);
            Handle(gate, "Lobby/HD_GetWaWaInfo", (u, body) => Dolls(u));
            Handle(gate, "Lobby/HD_ExchangeWawa", (u, body) =>
            {
                int idx = Read<HallUIHandler.CSWaWaExchange>(body).idx;
                if (idx < 0 || idx >= u.Dolls.Count || u.Dolls[idx].State != 1)
                    throw new ClawGate.Refused("该娃娃不能兑换");
                u.Info.gold += u.Dolls[idx].Exchange;
                u.Dolls.RemoveAt(idx);
                return new HallUIHandler.SCWaWaExchangeRet { list = Dolls(u), gold = (int)u.Info.gold };
            });
            Handle(gate, "Lobby/HD_AskForDelivery", (u, body) =>
            {
                HallUIHandler.CSAskDelivery ask = Read<HallUIHandler.CSAskDelivery>(body);
                List<ClawData.Doll> dolls = new List<ClawData.Doll>();
                foreach (string id in ask.ids.Split(':'))
                {
                    int idx = int.Parse(id);
                    if (idx < 0 || idx >= u.Dolls.Count || u.Dolls[idx].State != 1 || ask.addr == null)
                        throw new ClawGate.Refused("该娃娃不能发货");
                    dolls.Add(u.Dolls[idx]);
                }
                int cost = dolls.Count > 1 ? 0 : m_Claw.DeliveryCost;
                if (u.Info.gold < cost)
                    throw new ClawGate.Refused("娃娃币不足");
                u.Info.gold -= cost;
                foreach (ClawData.Doll d in dolls)
                {
                    d.State = 2;
                    d.Address = ask.addr;
                }
                return new HallUIHandler.SCWaWaExchangeRet { list = Dolls(u), gold = (int)u.Info.gold };
            });
        }

        /// <summary>Answers the topic for the client's claw account, as JSON unless the answer is text already; the
        /// state is locked meanwhile.</summary>
        void Handle(ClawGate gate, string topic, Func<ClawData.User, string, object> handler)
        {
            gate.Handle(topic, (client, body) =>
            {
                lock (m_Data)
                {
                    object result = handler(Account(client), body);
                    return result as string ?? JsonSerializer.Serialize(result, ClawGate.Json);
                }
            });
        }

        /// <summary>The claw account of the client's user, made from the game's user on first use; the caller holds the
        /// lock on the server data.</summary>
        public ClawData.User Account(ClawGate.Client client)
        {
            ServerData.User user = m_Data.Users.Find(x => x.UserID == client.UserID);
            if (user == null)
                throw new ClawGate.Refused("请先登录游戏");
            return Account(m_Data, user);
        }

        /// <summary>The claw account of a game user, made on first use; the caller holds the lock on the data.</summary>
        public static ClawData.User Account(ServerData data, ServerData.User user)
        {
            ClawData.User account = data.Claw.Users.Find(x => x.UserID == user.UserID);
            if (account == null)
            {
                account = new ClawData.User { UserID = user.UserID };
                account.Info = new Hall.SCUserInfoRet { id = user.UserID, nick = user.NickName, head = user.HeadPicIdx.ToString(), sex = user.Gender == 1 };
                data.Claw.Users.Add(account);
            }
            return account;
        }

        static T Read<T>(string body)
        {
            return JsonSerializer.Deserialize<T>(body, ClawGate.Json);
        }

        static string ReadMail(ClawData.User u, string mailId, bool sys)
        {
            Hall.SCMainInfo mail = u.Mails.Find(m => m.mailID == mailId && m.sys == sys);
            if (mail == null)
                throw new ClawGate.Refused("邮件不存在");
            if (!mail.read)
                u.Info.gold += mail.reward;
            mail.read = true;
            return "ok";
        }

        /// <summary>The sign-in state; signing adds a day (a missed day or a full week starts again) and its coins.</summary>
        Hall.SCCheckInCount CheckIn(ClawData.User u, bool sign)
        {
            DateTime today = DateTime.Now.Date;
            bool signed = u.LastSign.Date == today;
            int days = signed || (u.LastSign.Date == today.AddDays(-1) && u.Sign < 7) ? u.Sign : 0;
            if (sign)
            {
                if (signed)
                    throw new ClawGate.Refused("今天已经签到过了");
                u.Sign = days = days + 1;
                u.LastSign = DateTime.Now;
                u.Info.gold += m_Claw.CheckInGold;
                signed = true;
            }
            return new Hall.SCCheckInCount { today = signed, sign = days, gold = (int)u.Info.gold };
        }

        /// <summary>The first ten accounts by the score (ranked only with a score), and the asker's place.</summary>
        HallUIHandler.SCSuccessRank Rank(ClawData.User u, Func<ClawData.User, long> score)
        {
            List<ClawData.User> ranked = m_Claw.Users.FindAll(x => score(x) > 0);
            ranked.Sort((a, b) => score(b).CompareTo(score(a)));
            List<ClawData.User> top = ranked.GetRange(0, Math.Min(10, ranked.Count));
            return new HallUIHandler.SCSuccessRank
            {
                rank = ranked.IndexOf(u) + 1,
                score = (int)score(u),
                users = top.ConvertAll(x => x.Info.nick).ToArray(),
                counts = top.ConvertAll(x => score(x).ToString()).ToArray(),
                head = top.ConvertAll(x => x.Info.head).ToArray()
            };
        }

        static Game.SCWawaList Dolls(ClawData.User u)
        {
            return new Game.SCWawaList
            {
                records = u.Dolls.ConvertAll(d => d.Record).ToArray(),
                name = u.Dolls.ConvertAll(d => d.Name).ToArray(),
                thub = u.Dolls.ConvertAll(d => d.Thub).ToArray(),
                state = u.Dolls.ConvertAll(d => d.State).ToArray(),
                exchange = u.Dolls.ConvertAll(d => d.Exchange).ToArray()
            };
        }
    }
}
