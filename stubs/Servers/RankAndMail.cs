// A plain stand-in of the game's servers: the plaza's leaderboard and mailbox (user service subs 40-49).
//   leaderboard: the users of ServerData.Stats ranked by the asked board's value (highest first, then by UserID),
//                at most 50, with their names, levels and heads; the logon sends each user's own values.
//   mailbox: the user's mails; reading marks a mail read (and taken when it has no attachment); taking an
//            attachment adds it to the user once; deleting removes one mail, or all read and taken mails of a user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameNet;

namespace Servers
{
    public partial class PlazaServer
    {
        const byte MAIL_READ = 0, MAIL_DELETE = 1, MAIL_RECEIVE = 2, MAIL_DELETE_ALL = 3; // Mailbox.operateType

        void RankAndMail(Stream stream, int sub, byte[] data)
        {
            if (sub == PlazaCmd.SUB_GP_QUERY_TOP_PLAYERS_INFO)
            {
                CMD_GP_QueryTopPlayersInfo kNetInfo = (CMD_GP_QueryTopPlayersInfo)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryTopPlayersInfo));
                Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, TopPlayers(kNetInfo.cbRankBoardType));
            }
            else if (sub == PlazaCmd.SUB_GP_QUERY_MAIL)
            {
                CMD_GP_QueryMail kNetInfo = (CMD_GP_QueryMail)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryMail));
                Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, MailList(kNetInfo.dwUserID));
            }
            else if (sub == PlazaCmd.SUB_GP_OPERATE_MAIL)
            {
                CMD_GP_OperateMail kNetInfo = (CMD_GP_OperateMail)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_OperateMail));
                if (kNetInfo.cbOperateType == MAIL_RECEIVE)
                    Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(ReceiveMail(kNetInfo.dwRecordID)));
                else
                    OperateMail(kNetInfo.dwRecordID, kNetInfo.cbOperateType);
            }
        }

        /// <summary>CMD_GP_TopPlayersInfoResult as its StreamValue reads it: the header, then the records.</summary>
        byte[] TopPlayers(byte cbRankBoardType)
        {
            string kind = ((MatchScore.RankBoardType)cbRankBoardType).ToString();
            List<TopPlayersInfoItem> items = new List<TopPlayersInfoItem>();
            lock (m_Data)
            {
                foreach (KeyValuePair<uint, Dictionary<string, uint>> stat in m_Data.Stats.OrderByDescending(s => RankValue(s.Value, kind)).ThenBy(s => s.Key).Take(50))
                {
                    ServerData.User user = m_Data.Users.Find(u => u.UserID == stat.Key);
                    if (user != null)
                        items.Add(new TopPlayersInfoItem { dwUserID = user.UserID, strNickName = GlobalUserInfo.Utf8ToGB(user.NickName, 22), cbCurLevel = user.Level, iValue = (int)RankValue(stat.Value, kind), wHeadIndex = user.HeadPicIdx });
                }
            }
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((uint)0);
            w.Write(cbRankBoardType);
            w.Write((ushort)items.Count);
            w.Write(StructConverterByteArray.StructToBytes(SystemTime(DateTime.Now)));
            foreach (TopPlayersInfoItem item in items)
                w.Write(StructConverterByteArray.StructToBytes(item));
            return ms.ToArray();
        }

        static uint RankValue(Dictionary<string, uint> values, string kind)
        {
            uint value;
            return values.TryGetValue(kind, out value) ? value : 0;
        }

        /// <summary>The user's own values in the logon, from the same statistics.</summary>
        void FillRankBoardValues(ref CMD_GP_LogonSuccess kNetInfo, uint dwUserID)
        {
            Dictionary<string, uint> v;
            lock (m_Data)
                if (!m_Data.Stats.TryGetValue(dwUserID, out v))
                    return;
            kNetInfo.dwExperience = RankValue(v, "Exp");
            kNetInfo.dwKillCount = RankValue(v, "Kill");
            kNetInfo.dwTodayKillCount = RankValue(v, "DailyKill");
            kNetInfo.dwThisWeekKillCount = RankValue(v, "WeeklyKill");
            kNetInfo.dwSurviveTime = RankValue(v, "SurviveTime");
            kNetInfo.dwTodaySurviveTime = RankValue(v, "DailySurviveTime");
            kNetInfo.dwThisWeekSurviveTime = RankValue(v, "WeeklySurviveTime");
            kNetInfo.dwLoveLiness = RankValue(v, "LoveLiness");
            kNetInfo.dwTodayLoveLiness = RankValue(v, "DailyLoveLiness");
            kNetInfo.dwThisWeekLoveLiness = RankValue(v, "WeeklyLoveLiness");
        }

        /// <summary>CMD_GP_QueryMailResult as its StreamValue reads it.</summary>
        byte[] MailList(uint dwUserID)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            lock (m_Data)
            {
                List<ServerData.Mail> mails = m_Data.Mails.FindAll(m => m.ToUserID == dwUserID);
                w.Write((ushort)mails.Count);
                foreach (ServerData.Mail m in mails)
                {
                    w.Write(m.RecordID);
                    w.Write(m.FromUserID);
                    w.Write(GlobalUserInfo.Utf8ToGB(m.FromUserName, CMD_GP_QueryMailResult.NAME_SIZE));
                    w.Write(m.ToUserID);
                    w.Write(GlobalUserInfo.Utf8ToGB(m.Title, CMD_GP_QueryMailResult.TITLE_SIZE));
                    w.Write(GlobalUserInfo.Utf8ToGB(m.Content, CMD_GP_QueryMailResult.CONTENT_SIZE));
                    w.Write(StructConverterByteArray.StructToBytes(SystemTime(m.Date)));
                    w.Write((byte)(m.IsRead ? 1 : 0));
                    w.Write(m.Gold);
                    w.Write(m.Diamond);
                    w.Write(m.EggCoin);
                    w.Write((byte)(m.IsReceived ? 1 : 0));
                }
            }
            return ms.ToArray();
        }

        /// <summary>Adds the mail's attachment to its user, once: result 0 with the user's new totals, else 1.</summary>
        CMD_GP_ReceiveMailAttachmentResult ReceiveMail(uint dwRecordID)
        {
            CMD_GP_ReceiveMailAttachmentResult kResult = new CMD_GP_ReceiveMailAttachmentResult();
            kResult.dwRecordID = dwRecordID;
            kResult.result = 1;
            lock (m_Data)
            {
                ServerData.Mail mail = m_Data.Mails.Find(m => m.RecordID == dwRecordID);
                ServerData.User user = mail == null ? null : m_Data.Users.Find(u => u.UserID == mail.ToUserID);
                if (user != null && !mail.IsReceived && (mail.Gold > 0 || mail.Diamond > 0 || mail.EggCoin > 0))
                {
                    user.Score += mail.Gold;
                    user.Insure += mail.Diamond;
                    user.CardPack += mail.EggCoin;
                    mail.IsRead = mail.IsReceived = true;
                    kResult.result = 0;
                    kResult.lScore = user.Score;
                    kResult.lInsureScore = user.Insure;
                    kResult.lEggCoin = user.CardPack;
                }
            }
            return kResult;
        }

        void OperateMail(uint dwRecordID, byte cbOperateType)
        {
            lock (m_Data)
            {
                if (cbOperateType == MAIL_READ)
                {
                    ServerData.Mail mail = m_Data.Mails.Find(m => m.RecordID == dwRecordID);
                    if (mail != null)
                    {
                        mail.IsRead = true;
                        mail.IsReceived |= mail.Gold == 0 && mail.Diamond == 0 && mail.EggCoin == 0;
                    }
                }
                else if (cbOperateType == MAIL_DELETE)
                    m_Data.Mails.RemoveAll(m => m.RecordID == dwRecordID);
                else if (cbOperateType == MAIL_DELETE_ALL)
                    m_Data.Mails.RemoveAll(m => m.ToUserID == dwRecordID && m.IsRead && m.IsReceived); // the record ID is the user's
            }
        }
    }
}
