// A plain stand-in of the game's servers: the claw machine's rooms on the MQTT gate (ClawGate), one a table of
// ServerData.json's "Claw" section, with the game's own message classes (Hall, Game, WaWaCoinAndControl). A join
// answers the room's last two other users and whether someone plays. A coin (the table's cost, from the user's claw
// coins) makes its user the player: the room sees who plays, the countdown runs (game/TimeUpdate each second) and
// the claw moves for the player alone; the grab ("Go", or the countdown's end) is caught, then judged by the
// machine's odds (dev.force, in percent). A won doll joins the user's dolls, whose records are the machine's success
// list. Room chat goes to everyone in the room; leaving, or a lost connection, ends the user's place. Every push
// goes to the room's users alone.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;

namespace Servers
{
    public class ClawRoom
    {
        const int Go = 5;
        const int JudgeMilliseconds = 2000; // the claw rises with its catch

        class Room
        {
            public Hall.SCTableInfoRet Table;
            public List<ClawGate.Client> Users = new List<ClawGate.Client>();
            public ClawGate.Client Player; // the one who paid, until the result
            public int Time;               // the countdown's seconds left; -1 once the claw has grabbed
            public Timer Clock;
        }

        readonly ServerData m_Data;
        readonly ClawGate m_Gate;
        readonly ClawHall m_Hall;
        readonly Dictionary<Hall.SCTableInfoRet, Room> m_Rooms = new Dictionary<Hall.SCTableInfoRet, Room>();
        readonly Random m_Odds = new Random();

        public ClawRoom(ServerData data, ClawGate gate, ClawHall hall)
        {
            m_Data = data;
            m_Gate = gate;
            m_Hall = hall;
            gate.Disconnected += c =>
            {
                lock (m_Data)
                    Leave(c);
            };
            Handle("MatchRoom/HD_Join", Join);
            Handle("MatchRoom/HD_RoomSuccessList", (c, body) =>
            {
                string did = Read<Game.CSSuccessList>(body).did;
                List<Game.SCSuccessRecord> records = new List<Game.SCSuccessRecord>();
                foreach (ClawData.User u in m_Data.Claw.Users)
                    foreach (ClawData.Doll d in u.Dolls)
                        if (d.Record.deviceID == did)
                            records.Add(d.Record);
                records.Sort((a, b) => string.CompareOrdinal(b.date, a.date));
                return new Game.SCSuccessList { records = records.ToArray() };
            });
            Handle("MatchRoom/HD_UserPay", Pay);
            Handle("MatchRoom/HD_UserAction", (c, body) =>
            {
                Room room = RoomOf(c);
                if (room != null && room.Player == c && room.Time > 0 && Read<Game.SCDeviceAction>(body).action == Go)
                    Grab(room);
                return "";
            });
            Handle("MatchRoom/HD_RoomChat", (c, body) =>
            {
                Room room = RoomOf(c);
                if (room != null)
                    Push(room, "game/RoomChat", new Game.SCRoomChat { user = m_Hall.Account(c).Info.nick, chat = Read<WaWaCoinAndControl.CSRoomChat>(body).chat });
                return "";
            });
            Handle("MatchRoom/HD_Exit", (c, body) =>
            {
                Leave(c);
                return "";
            });
        }

        /// <summary>Answers the topic, as JSON unless the answer is text already; the state is locked meanwhile.</summary>
        void Handle(string topic, Func<ClawGate.Client, string, object> handler)
        {
            m_Gate.Handle(topic, (client, body) =>
            {
                lock (m_Data)
                {
                    object result = handler(client, body);
                    return result as string ?? JsonSerializer.Serialize(result, ClawGate.Json);
                }
            });
        }

        static T Read<T>(string body)
        {
            return JsonSerializer.Deserialize<T>(body, ClawGate.Json);
        }

        Room RoomOf(ClawGate.Client client)
        {
            foreach (Room room in m_Rooms.Values)
                if (room.Users.Contains(client))
                    return room;
            return null;
        }

        void Push(Room room, string topic, object payload, ClawGate.Client except = null)
        {
            string text = payload as string ?? JsonSerializer.Serialize(payload, ClawGate.Json);
            foreach (ClawGate.Client c in room.Users)
                if (c != except)
                    m_Gate.Push(c, topic, text);
        }

        /// <summary>The table's room (its id unquoted); a user is in one room at a time.</summary>
        object Join(ClawGate.Client client, string body)
        {
            string id = body.Trim('"');
            Hall.SCTableInfoRet table = m_Data.Claw.Tables.Find(t => t.id == id);
            if (table == null)
                throw new ClawGate.Refused("房间不存在");
            ClawData.User user = m_Hall.Account(client);
            Leave(client);
            Room room;
            if (!m_Rooms.TryGetValue(table, out room))
                m_Rooms[table] = room = new Room { Table = table };
            Hall.SCRoomLast2Players last = new Hall.SCRoomLast2Players { ids = new[] { "", "" }, heads = new[] { "", "" }, play = room.Player != null };
            for (int i = room.Users.Count - 1, n = 0; i >= 0 && n < 2; i--, n++)
            {
                Hall.SCUserInfoRet other = m_Hall.Account(room.Users[i]).Info;
                last.ids[n] = other.id.ToString();
                last.heads[n] = other.head;
            }
            room.Users.Add(client);
            table.num++;
            Push(room, "game/UserJoin", user.Info, client);
            return last;
        }

        void Leave(ClawGate.Client client)
        {
            Room room = RoomOf(client);
            if (room == null)
                return;
            room.Users.Remove(client);
            room.Table.num--;
            Push(room, "game/UserExit", client.UserID.ToString());
        }

        /// <summary>A coin into the machine of the user's room: refused (game/coin with its text) while another plays
        /// or when the user's coins are too few; else the user plays and the countdown starts.</summary>
        object Pay(ClawGate.Client client, string body)
        {
            Game.SCDeviceCoin coin = Read<Game.SCDeviceCoin>(body);
            ClawData.User user = m_Hall.Account(client);
            Room room = RoomOf(client);
            Hall.SCTableInfoRet table = room != null && room.Table.id == coin.rid ? room.Table : null;
            string refused = table == null ? "请先进入房间" : room.Player != null ? "有人正在游戏，请稍候" : user.Info.gold < long.Parse(table.dev.cost) ? "娃娃币不足" : null;
            if (refused != null)
            {
                m_Gate.Push(client, "game/coin", JsonSerializer.Serialize(new Game.SCCoinRet { gold = user.Info.gold, des = refused }, ClawGate.Json));
                return "";
            }
            user.Info.gold -= long.Parse(table.dev.cost);
            room.Player = client;
            room.Time = m_Data.Claw.PlaySeconds;
            table.dev.state = 1;
            m_Gate.Push(client, "game/coin", JsonSerializer.Serialize(new Game.SCCoinRet { state = true, gold = user.Info.gold, des = "" }, ClawGate.Json));
            Push(room, "game/opUser", user.Info);
            Push(room, "game/EnterIdle", "", client);
            Push(room, "game/TimeUpdate", new Game.SCTimeUpdate { time = room.Time });
            room.Clock = new Timer(_ =>
            {
                lock (m_Data)
                {
                    if (room.Player != client || room.Time <= 0)
                        return;
                    Push(room, "game/TimeUpdate", new Game.SCTimeUpdate { time = --room.Time });
                    if (room.Time == 0)
                        Grab(room);
                }
            }, null, 1000, 1000);
            return "";
        }

        /// <summary>The claw grabs (game/Caught); the catch is judged as it rises (game/result), and the machine is free.</summary>
        void Grab(Room room)
        {
            room.Time = -1;
            room.Clock.Dispose();
            Push(room, "game/Caught", "{}");
            ClawGate.Client player = room.Player;
            room.Clock = new Timer(_ =>
            {
                lock (m_Data)
                {
                    Hall.SCTableInfoRet table = room.Table;
                    ClawData.User user = m_Hall.Account(player);
                    bool won = m_Odds.Next(100) < table.dev.force;
                    if (won)
                    {
                        user.Dolls.Add(new ClawData.Doll
                        {
                            Record = new Game.SCSuccessRecord { id = table.dev.id + "-" + DateTime.Now.Ticks, user = user.Info.nick, head = user.Info.head, date = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), video = "", deviceID = table.dev.id },
                            Name = table.dev.des,
                            Thub = table.dev.thub,
                            Exchange = table.dev.exchange
                        });
                        user.Caught++;
                    }
                    room.Player = null;
                    table.dev.state = 0;
                    Push(room, "game/result", new Game.SCDeviceRegRet { ok = won, user = user.Info.id, des = won ? "抓到了" + table.dev.des : "没有抓到" });
                }
            }, null, JudgeMilliseconds, Timeout.Infinite);
        }
    }
}
