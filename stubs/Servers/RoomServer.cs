// A plain stand-in of the game's servers: the match's room server, with the game's framing, its CMD_GR structs
// (CMD_Server.cs) and ids (GameNet.RoomCmd). A create without a friend seats the player in the public match's open
// room (a new one when none has a free seat); with a friend it opens a room of the team-up; a join seats the player
// in a room that exists, and tells the room's creator when the team-up's friend came. A room's players play on one
// team: the team chat goes to every player of the room, the sender too. Rooms go when their last player leaves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameNet;

namespace Servers
{
    public class RoomServer
    {
        /// <summary>座位数 of a public match's room</summary>
        public const int PublicRoomSeats = 4;

        class Room
        {
            public uint RoomNum;
            public uint FriendUserID; // the team-up's friend; 0: the public match
            public readonly List<Stream> Players = new List<Stream>();
        }

        readonly Dictionary<uint, Room> m_Rooms = new Dictionary<uint, Room>();
        uint m_LastRoomNum = 100000;
        TcpListener m_Listener;

        public void Start(IPAddress address, int port)
        {
            m_Listener = new TcpListener(address, port);
            m_Listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = m_Listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return; // stopped
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                try
                {
                    int main, sub;
                    byte[] data;
                    while (CSocketMission.ReadPacket(stream, out main, out sub, out data))
                        Handle(stream, main, sub, data);
                }
                catch (IOException)
                {
                }
                lock (m_Rooms)
                    Leave(stream);
            }
        }

        void Handle(Stream stream, int main, int sub, byte[] data)
        {
            if (main == RoomCmd.MDM_GR_TEAM_CHAT)
            {
                lock (m_Rooms)
                    foreach (Room room in m_Rooms.Values)
                        if (room.Players.Contains(stream))
                            foreach (Stream player in room.Players)
                                Send(player, main, sub, data);
                return;
            }
            if (main != RoomCmd.MDM_GR_PRIVATE)
                return;
            lock (m_Rooms)
            {
                Leave(stream);
                if (sub == RoomCmd.SUB_GR_CREATE_PRIVATE)
                {
                    CMD_GR_Create_Private kNetInfo = (CMD_GR_Create_Private)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GR_Create_Private));
                    Room room = null;
                    if (kNetInfo.dwReceiveUserIDOfPlayTogether == 0)
                        room = new List<Room>(m_Rooms.Values).Find(r => r.FriendUserID == 0 && r.Players.Count < PublicRoomSeats);
                    if (room == null)
                    {
                        room = new Room { RoomNum = ++m_LastRoomNum, FriendUserID = kNetInfo.dwReceiveUserIDOfPlayTogether };
                        m_Rooms[room.RoomNum] = room;
                    }
                    CMD_GR_Create_Private_Sucess kResult = new CMD_GR_Create_Private_Sucess { dwRoomNum = room.RoomNum, dwGameRuleIdex = kNetInfo.bGameRuleIdex };
                    Send(stream, main, RoomCmd.SUB_GR_CREATE_PRIVATE_SUCESS, StructConverterByteArray.StructToBytes(kResult));
                    Seat(stream, room);
                }
                else if (sub == RoomCmd.SUB_GR_JOIN_PRIVATE)
                {
                    CMD_GR_Join_Private kNetInfo = (CMD_GR_Join_Private)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GR_Join_Private));
                    Room room;
                    if (!m_Rooms.TryGetValue(kNetInfo.dwRoomNum, out room))
                    {
                        CMD_GR_LogonError kError = new CMD_GR_LogonError { lErrorCode = 1, szErrorDescribe = GlobalUserInfo.Utf8ToGB("房间不存在", 128) };
                        Send(stream, RoomCmd.MDM_GR_LOGON, RoomCmd.SUB_GR_LOGON_ERROR, StructConverterByteArray.StructToBytes(kError));
                        return;
                    }
                    if (room.FriendUserID != 0 && kNetInfo.dwSendUserIDOfStartPlayTogether != 0)
                    {
                        CMD_GR_Friend_Play_Sender_Ready kReady = new CMD_GR_Friend_Play_Sender_Ready { dwSendUserID = kNetInfo.dwSendUserIDOfStartPlayTogether, dwReceiveUserID = room.FriendUserID, dwRoomNum = room.RoomNum };
                        Send(room.Players[0], main, RoomCmd.SUB_GR_FRIEND_PLAY_SENDER_READY, StructConverterByteArray.StructToBytes(kReady));
                    }
                    Seat(stream, room);
                }
            }
        }

        /// <summary>Seats the player last in the room and tells it how many players the room now has.</summary>
        void Seat(Stream stream, Room room)
        {
            room.Players.Add(stream);
            Console.WriteLine("Room: room " + room.RoomNum + (room.FriendUserID != 0 ? " (team-up with " + room.FriendUserID + ")" : " (public)") + ", " + room.Players.Count + " players");
            CMD_GR_LogonSuccess kNetInfo = new CMD_GR_LogonSuccess { wServerID = 1, dwOnLineCount = (uint)room.Players.Count };
            Send(stream, RoomCmd.MDM_GR_LOGON, RoomCmd.SUB_GR_LOGON_SUCCESS, StructConverterByteArray.StructToBytes(kNetInfo));
        }

        void Leave(Stream stream)
        {
            foreach (Room room in new List<Room>(m_Rooms.Values))
                if (room.Players.Remove(stream) && room.Players.Count == 0)
                    m_Rooms.Remove(room.RoomNum);
        }

        /// <summary>Sends a packet; a link that closed meanwhile is left to its own thread.</summary>
        static void Send(Stream stream, int main, int sub, byte[] data)
        {
            byte[] packet = CSocketMission.Pack(main, sub, data, data.Length);
            try
            {
                lock (stream)
                    stream.Write(packet, 0, packet.Length);
            }
            catch (Exception)
            {
            }
        }
    }
}
