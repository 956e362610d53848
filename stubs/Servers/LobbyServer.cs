// A plain stand-in of the game's servers: the lobby's friends and chat (main 10, the subs of GameNet.PlazaCmd, as
// CGPLobbyMission sends and reads them). Friendships, friend requests and likes live in ServerData; a user is online
// while its lobby link is open. World chat goes to every lobby user; friend chat goes to the friend and back to the
// sender, or back alone as a bounce (last byte 1) when the friend is offline; play-together messages go on to the
// user they name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GameNet;

namespace Servers
{
    public partial class PlazaServer
    {
        /// <summary>The state each lobby link reported (CGPLobbyMission.UserState); a new link is Free.</summary>
        readonly Dictionary<Stream, byte> m_LobbyStates = new Dictionary<Stream, byte>();

        void LobbyService(Stream stream, int sub, byte[] data)
        {
            switch (sub)
            {
                case PlazaCmd.SUB_GL_CHAT:
                case PlazaCmd.SUB_GL_EXPRESSION:
                {
                    List<Stream> all;
                    lock (m_LobbyUsers)
                        all = new List<Stream>(m_LobbyUsers.Values);
                    foreach (Stream s in all)
                        TrySend(s, sub, data);
                    break;
                }
                case PlazaCmd.SUB_GL_FRIEND_CHAT:
                case PlazaCmd.SUB_GL_FRIEND_EXPRESSION:
                {
                    uint dwToUserID;
                    if (sub == PlazaCmd.SUB_GL_FRIEND_CHAT)
                    {
                        CMD_GL_FriendChat chat = new CMD_GL_FriendChat();
                        chat.UnpackData(data, data.Length);
                        dwToUserID = chat.dwToUserID;
                    }
                    else
                    {
                        CMD_GL_FriendChatExpression chat = new CMD_GL_FriendChatExpression();
                        chat.UnpackData(data, data.Length);
                        dwToUserID = chat.dwToUserID;
                    }
                    if (!TrySend(LobbyLink(dwToUserID), sub, data))
                    {
                        data = (byte[])data.Clone();
                        data[data.Length - 1] = 1;
                    }
                    TrySend(stream, sub, data);
                    break;
                }
                case PlazaCmd.SUB_GL_USER_STATE:
                {
                    CMD_GL_UserState kNetInfo = (CMD_GL_UserState)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_UserState));
                    lock (m_LobbyUsers)
                        m_LobbyStates[stream] = kNetInfo.cbUserState;
                    break;
                }
                case PlazaCmd.SUB_GL_FRIEND_ADD_REQUEST:
                    FriendAddRequest(stream, (CMD_GL_FriendAddRequest)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_FriendAddRequest)));
                    break;
                case PlazaCmd.SUB_GL_GET_FRIEND_ADD_REQUEST:
                {
                    CMD_GL_GetFriendAddRequestInfo kNetInfo = (CMD_GL_GetFriendAddRequestInfo)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_GetFriendAddRequestInfo));
                    lock (m_Data)
                        TrySend(stream, PlazaCmd.SUB_GL_GET_FRIEND_ADD_REQUEST_RESULT, UserList(Listed(m_Data.FriendRequests, kNetInfo.dwReceiveUserID)));
                    break;
                }
                case PlazaCmd.SUB_GL_HANDLE_FRIEND_ADD_REQUEST:
                    HandleFriendAddRequest((CMD_GL_HandleFriendAddRequest)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_HandleFriendAddRequest)));
                    break;
                case PlazaCmd.SUB_GL_GET_FRIEND_SHIP:
                {
                    CMD_GL_GetFriendShipInfo kNetInfo = (CMD_GL_GetFriendShipInfo)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_GetFriendShipInfo));
                    TrySend(stream, PlazaCmd.SUB_GL_GET_FRIEND_SHIP_RESULT, FriendShipList(kNetInfo.dwUserID));
                    break;
                }
                case PlazaCmd.SUB_GL_FRIEND_PLAY_TOGETHER:
                    TrySend(LobbyLink(((CMD_GL_FriendPlayTogetherRequest)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_FriendPlayTogetherRequest))).dwReceiveUserID), sub, data);
                    break;
                case PlazaCmd.SUB_GL_HANDLE_FRIEND_PLAY_TOGETHER:
                    // Only to the one who asked: the answerer would otherwise start a match too.
                    TrySend(LobbyLink(((CMD_GL_HandleFriendPlayTogetherRequest)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_HandleFriendPlayTogetherRequest))).dwSendUserID), sub, data);
                    break;
                case PlazaCmd.SUB_GL_START_FRIEND_PLAY_TOGETHER:
                    TrySend(LobbyLink(((CMD_GL_StartFriendPlayTogether)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_StartFriendPlayTogether))).dwReceiveUserID), sub, data);
                    break;
                case PlazaCmd.SUB_GL_DIANZAN_FRIEND:
                    DianZanFriend(stream, (CMD_GL_DianZanFriend)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_DianZanFriend)));
                    break;
                case PlazaCmd.SUB_GL_REMOVE_FRIEND:
                {
                    CMD_GL_RemoveFriend kNetInfo = (CMD_GL_RemoveFriend)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_RemoveFriend));
                    lock (m_Data)
                    {
                        Listed(m_Data.Friends, kNetInfo.dwSendUserID).Remove(kNetInfo.dwFriendUserIDOfRemoved);
                        Listed(m_Data.Friends, kNetInfo.dwFriendUserIDOfRemoved).Remove(kNetInfo.dwSendUserID);
                    }
                    CMD_GL_RemoveFriendResult kResult = new CMD_GL_RemoveFriendResult();
                    kResult.dwSendUserID = kNetInfo.dwSendUserID;
                    kResult.dwFriendUserIDOfRemoved = kNetInfo.dwFriendUserIDOfRemoved;
                    kResult.szDescribeString = GlobalUserInfo.Utf8ToGB("已删除好友", 128);
                    byte[] result = StructConverterByteArray.StructToBytes(kResult);
                    TrySend(stream, PlazaCmd.SUB_GL_REMOVE_FRIEND_RESULT, result);
                    TrySend(LobbyLink(kNetInfo.dwFriendUserIDOfRemoved), PlazaCmd.SUB_GL_REMOVE_FRIEND_RESULT, result);
                    break;
                }
                case PlazaCmd.SUB_GL_SEARCH_USER_BY_ID:
                {
                    // By the ID the hall shows, or by the game ID that the login takes.
                    uint id = ((CMD_GL_SearchUserByID)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_SearchUserByID))).dwSearchUserID;
                    lock (m_Data)
                        TrySend(stream, PlazaCmd.SUB_GL_SEARCH_USER_RESULT, UserList(m_Data.Users.FindAll(u => u.UserID == id || u.GameID == id).ConvertAll(u => u.UserID)));
                    break;
                }
                case PlazaCmd.SUB_GL_SEARCH_USER_BY_NICKNAME:
                {
                    // UTF-8, cut to the field: a character cut in half is dropped.
                    byte[] szNickName = ((CMD_GL_SearchUserByNickName)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_SearchUserByNickName))).szNickName;
                    int len = Array.IndexOf(szNickName, (byte)0);
                    string name = Encoding.UTF8.GetString(szNickName, 0, len < 0 ? szNickName.Length : len).TrimEnd('\uFFFD');
                    lock (m_Data)
                        TrySend(stream, PlazaCmd.SUB_GL_SEARCH_USER_RESULT, UserList(name.Length == 0 ? new List<uint>() : m_Data.Users.FindAll(u => u.NickName.Contains(name)).ConvertAll(u => u.UserID)));
                    break;
                }
            }
        }

        void FriendAddRequest(Stream stream, CMD_GL_FriendAddRequest kNetInfo)
        {
            CMD_GL_FriendAddRequestResult kResult = new CMD_GL_FriendAddRequestResult();
            kResult.dwSendUserID = kNetInfo.dwSendUserID;
            string text = "好友申请已发送";
            lock (m_Data)
            {
                if (m_Data.Users.Find(u => u.UserID == kNetInfo.dwReceiveUserID) == null)
                    text = "该用户不存在";
                else if (Listed(m_Data.Friends, kNetInfo.dwSendUserID).Contains(kNetInfo.dwReceiveUserID))
                    text = "对方已经是您的好友";
                else if (!Listed(m_Data.FriendRequests, kNetInfo.dwReceiveUserID).Contains(kNetInfo.dwSendUserID))
                    m_Data.FriendRequests[kNetInfo.dwReceiveUserID].Add(kNetInfo.dwSendUserID);
            }
            kResult.lResultCode = text == "好友申请已发送" ? 0u : 1u;
            kResult.szDescribeString = GlobalUserInfo.Utf8ToGB(text, 128);
            byte[] result = StructConverterByteArray.StructToBytes(kResult);
            TrySend(stream, PlazaCmd.SUB_GL_FRIEND_ADD_REQUEST_RESULT, result);
            if (kResult.lResultCode == 0)
                TrySend(LobbyLink(kNetInfo.dwReceiveUserID), PlazaCmd.SUB_GL_FRIEND_ADD_REQUEST_RESULT, result);
        }

        /// <summary>An answer to a waiting request: agreed, both become friends; both are told, with the requester's profile.</summary>
        void HandleFriendAddRequest(CMD_GL_HandleFriendAddRequest kNetInfo)
        {
            MemoryStream kStream = new MemoryStream();
            BinaryWriter kWriter = new BinaryWriter(kStream);
            lock (m_Data)
            {
                bool bWaiting = Listed(m_Data.FriendRequests, kNetInfo.dwReceiveUserID).Remove(kNetInfo.dwSendUserID);
                byte cbAgreed = (byte)(bWaiting && kNetInfo.cbAgreed == 1 ? 1 : 0);
                if (cbAgreed == 1)
                {
                    if (!Listed(m_Data.Friends, kNetInfo.dwSendUserID).Contains(kNetInfo.dwReceiveUserID))
                        m_Data.Friends[kNetInfo.dwSendUserID].Add(kNetInfo.dwReceiveUserID);
                    if (!Listed(m_Data.Friends, kNetInfo.dwReceiveUserID).Contains(kNetInfo.dwSendUserID))
                        m_Data.Friends[kNetInfo.dwReceiveUserID].Add(kNetInfo.dwSendUserID);
                }
                kWriter.Write(kNetInfo.dwSendUserID);
                kWriter.Write(kNetInfo.dwReceiveUserID);
                kWriter.Write(cbAgreed);
                WriteProfile(kWriter, kNetInfo.dwSendUserID);
                kWriter.Write(GlobalUserInfo.Utf8ToGB(!bWaiting ? "好友申请已失效" : cbAgreed == 1 ? "已同意好友申请" : "已拒绝好友申请", 128));
            }
            byte[] result = kStream.ToArray();
            TrySend(LobbyLink(kNetInfo.dwReceiveUserID), PlazaCmd.SUB_GL_HANDLE_FRIEND_ADD_REQUEST_RESULT, result);
            TrySend(LobbyLink(kNetInfo.dwSendUserID), PlazaCmd.SUB_GL_HANDLE_FRIEND_ADD_REQUEST_RESULT, result);
        }

        /// <summary>A like (cbUpDown 1) of a friend not liked yet, or its taking back (0); the answer has the new total.</summary>
        void DianZanFriend(Stream stream, CMD_GL_DianZanFriend kNetInfo)
        {
            CMD_GL_DianZanFriendResult kResult = new CMD_GL_DianZanFriendResult();
            kResult.dwReceiveUserID = kNetInfo.dwReceiveUserID;
            string text;
            lock (m_Data)
            {
                List<uint> likes = Listed(m_Data.Likes, kNetInfo.dwSendUserID);
                uint total = LoveLiness(kNetInfo.dwReceiveUserID);
                if (!Listed(m_Data.Friends, kNetInfo.dwSendUserID).Contains(kNetInfo.dwReceiveUserID))
                    text = "只能给好友点赞";
                else if (kNetInfo.cbUpDown == 1 && likes.Contains(kNetInfo.dwReceiveUserID))
                    text = "您已经点过赞了";
                else if (kNetInfo.cbUpDown != 1 && !likes.Remove(kNetInfo.dwReceiveUserID))
                    text = "您还没有点赞";
                else
                {
                    if (kNetInfo.cbUpDown == 1)
                        likes.Add(kNetInfo.dwReceiveUserID);
                    total = kNetInfo.cbUpDown == 1 ? total + 1 : Math.Max(total, 1) - 1;
                    if (!m_Data.Stats.ContainsKey(kNetInfo.dwReceiveUserID))
                        m_Data.Stats[kNetInfo.dwReceiveUserID] = new Dictionary<string, uint>();
                    m_Data.Stats[kNetInfo.dwReceiveUserID]["LoveLiness"] = total;
                    text = kNetInfo.cbUpDown == 1 ? "点赞成功" : "已取消点赞";
                }
                kResult.lResultCode = text == "点赞成功" || text == "已取消点赞" ? 0u : 1u;
                kResult.dwLoveLiness = total;
            }
            kResult.szDescribeString = GlobalUserInfo.Utf8ToGB(text, 128);
            TrySend(stream, PlazaCmd.SUB_GL_DIANZAN_FRIEND_RESULT, StructConverterByteArray.StructToBytes(kResult));
        }

        /// <summary>The user's popularity (人气): the charm of its statistics, that likes raise.</summary>
        uint LoveLiness(uint dwUserID)
        {
            Dictionary<string, uint> stats;
            uint total = 0;
            if (m_Data.Stats.TryGetValue(dwUserID, out stats))
                stats.TryGetValue("LoveLiness", out total);
            return total;
        }

        /// <summary>The user's friends (CMD_GL_GetFriendShipInfoResult): offline unless its lobby link is open.</summary>
        byte[] FriendShipList(uint dwUserID)
        {
            MemoryStream kStream = new MemoryStream();
            BinaryWriter kWriter = new BinaryWriter(kStream);
            lock (m_Data)
            {
                List<uint> friends = Listed(m_Data.Friends, dwUserID);
                kWriter.Write((ushort)friends.Count);
                foreach (uint id in friends)
                {
                    Stream link = LobbyLink(id);
                    byte state = 1;
                    lock (m_LobbyUsers)
                        if (link != null && !m_LobbyStates.TryGetValue(link, out state))
                            state = 0;
                    kWriter.Write(id);
                    kWriter.Write(state);
                    WriteProfile(kWriter, id);
                }
            }
            return kStream.ToArray();
        }

        /// <summary>Head, level, popularity, gender, nickname and match records, as CMD_GL_HandleFriendAddRequestResult has them.</summary>
        void WriteProfile(BinaryWriter kWriter, uint dwUserID)
        {
            ServerData.User user = m_Data.Users.Find(u => u.UserID == dwUserID) ?? new ServerData.User();
            kWriter.Write((short)user.HeadPicIdx);
            kWriter.Write(user.Level);
            kWriter.Write((int)LoveLiness(dwUserID));
            kWriter.Write(user.Gender);
            kWriter.Write(GlobalUserInfo.Utf8ToGB(user.NickName, 22));
            // match records: total, wins, play time (the survival time of its Stats)
            Dictionary<string, uint> stats;
            m_Data.Stats.TryGetValue(dwUserID, out stats);
            kWriter.Write(user.TotalGames);
            kWriter.Write(user.WinGames);
            kWriter.Write((int)(stats == null ? 0 : RankValue(stats, "SurviveTime")));
        }

        /// <summary>Users as the request list (CMD_GP_GetFriendAddRequestInfoResult) and the search (CMD_GL_SearchUserResult) have them.</summary>
        byte[] UserList(List<uint> ids)
        {
            MemoryStream kStream = new MemoryStream();
            BinaryWriter kWriter = new BinaryWriter(kStream);
            List<ServerData.User> users = m_Data.Users.FindAll(u => ids.Contains(u.UserID));
            kWriter.Write((ushort)users.Count);
            foreach (ServerData.User user in users)
            {
                kWriter.Write(user.UserID);
                kWriter.Write((short)user.HeadPicIdx);
                kWriter.Write(user.Level);
                kWriter.Write(user.Gender);
                kWriter.Write(GlobalUserInfo.Utf8ToGB(user.NickName, 22));
            }
            return kStream.ToArray();
        }

        /// <summary>The user's list in a per-user section of the data, made empty where there is none.</summary>
        static List<uint> Listed(Dictionary<uint, List<uint>> section, uint dwUserID)
        {
            List<uint> list;
            if (!section.TryGetValue(dwUserID, out list))
                section[dwUserID] = list = new List<uint>();
            return list;
        }

        Stream LobbyLink(uint dwUserID)
        {
            Stream stream;
            lock (m_LobbyUsers)
                m_LobbyUsers.TryGetValue(dwUserID, out stream);
            return stream;
        }

        /// <summary>Sends on a lobby link; false when there is none or it has closed.</summary>
        static bool TrySend(Stream stream, int sub, byte[] data)
        {
            if (stream == null)
                return false;
            try
            {
                Send(stream, PlazaCmd.MDM_GL_LOBBY, sub, data);
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return false;
            }
        }
    }
}
