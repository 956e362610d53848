// A plain stand-in of the game's servers: the plaza and lobby TCP side, with the game's own framing
// (GameNet.CSocketMission.Pack/ReadPacket), structs (CMD_Plaza.cs) and ids (GameNet.PlazaCmd).
//   plaza: the version check answers Equal for the current version, AdviceUpdate for an older one and MustUpdate
//          below the required one; account login by game ID and MD5 password, visitor login (a new user); the
//          plaza closes the link after a login's answer, which follows the special offers; the user service link
//          (ad views, awards, the shop: StoreServer.cs, the leaderboard and mails: RankAndMail.cs) stays open.
//   lobby: the lobby login (sub 233) binds the link to its user; friends and chat are in LobbyServer.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GameNet;
using HotUpdate;

namespace Servers
{
    public partial class PlazaServer
    {
        readonly ServerData m_Data;
        readonly List<TcpListener> m_Listeners = new List<TcpListener>();
        readonly Dictionary<uint, Stream> m_LobbyUsers = new Dictionary<uint, Stream>();

        /// <summary>A user has logged on over the plaza link (the claw gate binds that game's connections to the user).</summary>
        public event Action<Socket, uint> LoggedOn;

        public PlazaServer(ServerData data)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            m_Data = data;
        }

        public void Start(IPAddress address, int plazaPort, int lobbyPort)
        {
            Listen(address, plazaPort, Plaza);
            Listen(address, lobbyPort, Lobby);
        }

        public void Stop()
        {
            foreach (TcpListener listener in m_Listeners)
                listener.Stop();
        }

        void Listen(IPAddress address, int port, Func<Stream, int, int, byte[], bool> handler)
        {
            TcpListener listener = new TcpListener(address, port);
            listener.Start();
            m_Listeners.Add(listener);
            Thread accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return; // stopped
                    }
                    new Thread(() => Serve(client, handler)) { IsBackground = true }.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        /// <summary>Hands each packet to the handler until the client closes or the handler ends the link.</summary>
        void Serve(TcpClient client, Func<Stream, int, int, byte[], bool> handler)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                try
                {
                    int main, sub;
                    byte[] data;
                    while (CSocketMission.ReadPacket(stream, out main, out sub, out data) && handler(stream, main, sub, data))
                    {
                    }
                }
                catch (IOException)
                {
                }
                lock (m_LobbyUsers)
                    foreach (KeyValuePair<uint, Stream> user in new List<KeyValuePair<uint, Stream>>(m_LobbyUsers))
                        if (user.Value == stream)
                            m_LobbyUsers.Remove(user.Key);
            }
        }

        bool Plaza(Stream stream, int main, int sub, byte[] data)
        {
            if (main == PlazaCmd.MDM_GP_USER_SERVICE)
                return UserService(stream, sub, data);
            if (main != PlazaCmd.MDM_GP_LOGON)
                return true;
            switch (sub)
            {
                case PlazaCmd.SUB_GP_PLAZA_VERSION:
                {
                    CMD_GP_PlazaVersion kNetInfo = (CMD_GP_PlazaVersion)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_PlazaVersion));
                    uint current = PackVersion(m_Data.PlazaVersion, GameServerDefines.VERSION_PLAZA);
                    PlazaVersionCheckResul result = kNetInfo.dwPlazaVersion < PackVersion(m_Data.RequiredPlazaVersion, current & 0xFF000000) ? PlazaVersionCheckResul.MustUpdate
                        : kNetInfo.dwPlazaVersion < current ? PlazaVersionCheckResul.AdviceUpdate : PlazaVersionCheckResul.Equal;
                    Send(stream, main, sub, new byte[] { (byte)result });
                    return true;
                }
                case PlazaCmd.SUB_GP_LOGON_GAMEID:
                {
                    CMD_GP_LogonByUserID kNetInfo = (CMD_GP_LogonByUserID)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_LogonByUserID));
                    string password = GlobalUserInfo.GBToUtf8(kNetInfo.szPassword);
                    ServerData.User user;
                    lock (m_Data)
                        user = m_Data.Users.Find(u => u.GameID == kNetInfo.dwGameID && Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(u.Password))) == password);
                    if (user == null)
                        Failure(stream, "帐号不存在或者密码输入有误，请查证后再次尝试登录！");
                    else
                        LogonSuccess(stream, user);
                    return false;
                }
                case PlazaCmd.SUB_GP_VISITOR_LOGON:
                {
                    CMD_GP_VisitorLogon kNetInfo = (CMD_GP_VisitorLogon)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_VisitorLogon));
                    ServerData.User user = new ServerData.User { Gender = kNetInfo.cbGender, Level = 1, Score = 1000 };
                    lock (m_Data)
                    {
                        foreach (ServerData.User u in m_Data.Users)
                        {
                            user.UserID = Math.Max(user.UserID, u.UserID + 1);
                            user.GameID = Math.Max(user.GameID, u.GameID + 1);
                        }
                        m_Data.Users.Add(user);
                    }
                    user.NickName = "游客" + user.GameID;
                    LogonSuccess(stream, user);
                    return false;
                }
            }
            return true;
        }

        bool UserService(Stream stream, int sub, byte[] data)
        {
            if (sub == PlazaCmd.SUB_GP_QUERY_OR_UPDATE_SAWAD_INFO)
            {
                CMD_GP_QueryOrUpdateSawADInfo kNetInfo = (CMD_GP_QueryOrUpdateSawADInfo)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryOrUpdateSawADInfo));
                CMD_GP_QueryOrUpdateSawADInfoResult kResult = new CMD_GP_QueryOrUpdateSawADInfoResult();
                lock (m_Data)
                {
                    ServerData.User user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                    if (user == null)
                        return true;
                    if (user.LastSawAD.Date != DateTime.Now.Date)
                        user.DailySawADCount = 0;
                    if (kNetInfo.cbJustSawAD != 0)
                    {
                        user.DailySawADCount++;
                        user.LastSawAD = DateTime.Now;
                    }
                    kResult.cbDailySawADCount = user.DailySawADCount;
                    kResult.tLastSawADDate = SystemTime(user.LastSawAD);
                }
                Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(kResult));
            }
            else if (sub == PlazaCmd.SUB_GP_UPLOAD_REPORT)
                UploadReport(data);
            else if (sub == PlazaCmd.SUB_GP_QUERY_NOTICE)
            {
                // the notice of the key name, from ServerData's Notices; an unknown key is refused
                CMD_GP_QueryNotice kNetInfo = (CMD_GP_QueryNotice)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryNotice));
                string notice;
                bool known;
                lock (m_Data)
                    known = m_Data.Notices.TryGetValue(GlobalUserInfo.GBToUtf8(kNetInfo.szKeyName), out notice);
                CMD_GP_PublicNotice kResult = new CMD_GP_PublicNotice { lResultCode = known ? 0u : 1u, szDescribeString = GlobalUserInfo.Utf8ToGB(notice ?? "", 512) };
                Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(kResult));
            }
            else if (sub >= PlazaCmd.SUB_GP_QUERY_USER_STORE_ITEM && sub <= PlazaCmd.SUB_GP_RECEIVE_LEVELUP_AWARD)
                StoreService(stream, sub, data);
            else if (sub == PlazaCmd.SUB_GP_USER_AWARD)
            {
                CMD_GP_UserAward kNetInfo = (CMD_GP_UserAward)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_UserAward));
                CMD_GP_UserAwardResult kResult = new CMD_GP_UserAwardResult();
                kResult.cbAwardId = kNetInfo.cbAwardId;
                lock (m_Data)
                {
                    ServerData.User user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                    long gold = kNetInfo.cbAwardId == (byte)UserAwardId.Task ? ShareAward(user, kNetInfo.nParam) // DailyTaskServer.cs
                        : kNetInfo.cbAwardId == (byte)UserAwardId.Advertise && kNetInfo.nParam >= 0 && kNetInfo.nParam < m_Data.AdvertiseAwardGold.Count ? m_Data.AdvertiseAwardGold[kNetInfo.nParam] : -1;
                    // the tutorial's award: one egg coin, once (kept with the user's received awards)
                    bool guide = user != null && kNetInfo.cbAwardId == (byte)UserAwardId.CompleteNewGuide && StoreUser(user.UserID).Received.TryAdd(kNetInfo.cbAwardId, 1);
                    if (user == null || gold < 0 && !guide)
                    {
                        kResult.lResultCode = 1;
                        kResult.szDescribeString = GlobalUserInfo.Utf8ToGB("奖励领取失败", 128);
                    }
                    else
                    {
                        user.Score += Math.Max(gold, 0);
                        user.CardPack += guide ? 1 : 0;
                        kResult.lUserScore = user.Score;
                        kResult.lUserInsure = user.Insure;
                        kResult.szDescribeString = GlobalUserInfo.Utf8ToGB(guide ? "获得扭蛋币x1" : "获得金币x" + gold, 128);
                    }
                }
                Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(kResult));
            }
            else if (sub >= 40 && sub <= 49)
                RankAndMail(stream, sub, data);
            else if (sub >= 30 && sub <= 39)
                CollectService(stream, sub, data);
            else if (sub >= 50 && sub <= 59)
                TaskService(stream, sub, data); // DailyTaskServer.cs
            else if (sub == PlazaCmd.SUB_GP_EXCHANGE_WAWABI)
                ExchangeWaWaBi(stream, data);
            return true;
        }

        static systemtime SystemTime(DateTime t)
        {
            if (t == default(DateTime))
                return new systemtime();
            return new systemtime { wYear = (ushort)t.Year, wMonth = (ushort)t.Month, wDayOfWeek = (ushort)t.DayOfWeek, wDay = (ushort)t.Day, wHour = (ushort)t.Hour, wMinute = (ushort)t.Minute, wSecond = (ushort)t.Second };
        }

        bool Lobby(Stream stream, int main, int sub, byte[] data)
        {
            if (main == PlazaCmd.MDM_GL_LOBBY && sub == PlazaCmd.SUB_GL_LOGIN_USER)
            {
                CMD_GL_LoginUser kNetInfo = (CMD_GL_LoginUser)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_LoginUser));
                lock (m_LobbyUsers)
                    m_LobbyUsers[kNetInfo.dwUserID] = stream;
                Console.WriteLine("Lobby: user " + kNetInfo.dwUserID + " logged in");
            }
            else if (main == PlazaCmd.MDM_GL_LOBBY)
                LobbyService(stream, sub, data); // LobbyServer.cs
            return true;
        }

        /// <summary>Whether a lobby link is bound to the user (by its lobby login, sub 233).</summary>
        public bool IsLobbyUser(uint dwUserID)
        {
            lock (m_LobbyUsers)
                return m_LobbyUsers.ContainsKey(dwUserID);
        }

        void LogonSuccess(Stream stream, ServerData.User user)
        {
            List<byte> offers = new List<byte>();
            foreach (ServerData.Offer o in m_Data.SpecialFavorable)
                offers.AddRange(StructConverterByteArray.StructToBytes(new serverSpecialFavorableInfo { Diamond = o.Diamond, Gold = o.Gold, EggCoin = o.EggCoin }));
            Send(stream, PlazaCmd.MDM_GP_LOGON, PlazaCmd.SUB_GP_SPECIAL_FAVORABLE, offers.ToArray());
            CMD_GP_LogonSuccess kNetInfo = new CMD_GP_LogonSuccess();
            kNetInfo.dwUserID = user.UserID;
            kNetInfo.dwGameID = user.GameID;
            kNetInfo.cbCurLevel = user.Level;
            kNetInfo.lUserScore = user.Score;
            kNetInfo.lUserInsure = user.Insure;
            kNetInfo.cbGender = user.Gender;
            kNetInfo.szNickName = GlobalUserInfo.Utf8ToGB(user.NickName, 22);
            kNetInfo.wHeadPicIdx = user.HeadPicIdx;
            kNetInfo.cbDailySawADCount = user.DailySawADCount;
            kNetInfo.tLastSawADDate = SystemTime(user.LastSawAD);
            kNetInfo.lCardPack = user.CardPack;
            FillRankBoardValues(ref kNetInfo, user.UserID);
            StoreLogon(user, ref kNetInfo);
            CollectLogon(user, ref kNetInfo);
            LoggedOn?.Invoke(((NetworkStream)stream).Socket, user.UserID);
            Send(stream, PlazaCmd.MDM_GP_LOGON, PlazaCmd.SUB_GP_LOGON_SUCCESS, StructConverterByteArray.StructToBytes(kNetInfo));
        }

        static void Failure(Stream stream, string text)
        {
            CMD_GP_OperateFailure kNetInfo = new CMD_GP_OperateFailure();
            kNetInfo.lResultCode = 1;
            kNetInfo.szDescribeString = GlobalUserInfo.Utf8ToGB(text, 128);
            Send(stream, PlazaCmd.MDM_GP_LOGON, PlazaCmd.SUB_GP_OPERATE_FAILURE, StructConverterByteArray.StructToBytes(kNetInfo));
        }

        static void Send(Stream stream, int main, int sub, byte[] data)
        {
            byte[] packet = CSocketMission.Pack(main, sub, data, data.Length);
            lock (stream)
                stream.Write(packet, 0, packet.Length);
        }

        /// <summary>"1.0.3.1" as the game packs it (main &lt;&lt; 24 | sub &lt;&lt; 16 | develop &lt;&lt; 8 | extension).</summary>
        static uint PackVersion(string text, uint empty)
        {
            if (string.IsNullOrEmpty(text))
                return empty;
            Version v = System.Version.Parse(text);
            return (uint)(v.Major << 24 | v.Minor << 16 | v.Build << 8 | v.Revision);
        }
    }
}
