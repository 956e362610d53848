// A plain stand-in of the game's servers: the head choice and the daily tasks (user service subs 50-59, the
// complete-degree query of type 0 and the share's award). Each user's tasks of the day live in ServerData.Tasks,
// reset on a new day; the tasks and their awards come from the game's own config table (Items.json's TaskList:
// the tasks, then the five boxes of the activity degree). A task is finished by the logon (the login task), the
// day's ads (the ad task), the share, the day's statistics that the servers keep (catches, survival time) or the
// seed; a box by the degree, the sum of the received tasks' degrees.
// An award is given once, and only for a finished task or a reached box.
using System;
using System.Collections.Generic;
using System.IO;
using GameNet;

namespace Servers
{
    public partial class PlazaServer
    {
        const int TASK_LOGIN = 0, TASK_ADVERTISE = 2, TASK_SHARE = 3, TASK_KILL = 12, TASK_SURVIVE = 13, TASK_BOXES = 5; // MovableWindow's TaskDetail

        void TaskService(Stream stream, int sub, byte[] data)
        {
            if (sub == PlazaCmd.SUB_GP_RECEIVE_TASK_AWARD)
                Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(ReceiveTask((CMD_GP_UserAward)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_UserAward)))));
            else if (sub == PlazaCmd.SUB_GP_MODIFY_HEAD_PIC)
            {
                CMD_GP_ModifyHeadPic kNetInfo = (CMD_GP_ModifyHeadPic)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ModifyHeadPic));
                int head = kNetInfo.wHeadPicIdx;
                lock (m_Data)
                {
                    ServerData.User user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                    if (user == null)
                        return;
                    // a standard head, or a hidden model the user owns (item 64 * map + model of the avatar kind 0)
                    if (head < 10 || (head & 0x8000) != 0 && Owned(StoreUser(user.UserID), 0).Contains((head >> 6 & 0x7F) * 64 + (head & 0x3F)))
                        user.HeadPicIdx = (ushort)head;
                    kNetInfo.wHeadPicIdx = user.HeadPicIdx;
                }
                Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(kNetInfo));
            }
        }

        /// <summary>The user's tasks of today (a seeded entry without a day counts as today's).</summary>
        ServerData.TaskUser Tasks(uint userID)
        {
            ServerData.TaskUser t;
            if (!m_Data.Tasks.TryGetValue(userID, out t))
                m_Data.Tasks[userID] = t = new ServerData.TaskUser();
            if (t.Day == default(DateTime))
                t.Day = DateTime.Now.Date;
            else if (t.Day != DateTime.Now.Date)
                m_Data.Tasks[userID] = t = new ServerData.TaskUser { Day = DateTime.Now.Date };
            return t;
        }

        /// <summary>The finished tasks and reached boxes (bit k for row k), and the degree.</summary>
        uint Finished(ServerData.User user, out byte degree)
        {
            List<Task> table = Table().TaskList;
            int taskNum = table.Count - TASK_BOXES;
            ServerData.TaskUser t = Tasks(user.UserID);
            int sum = 0;
            for (int k = 0; k < taskNum; k++)
                if ((t.Received >> k & 1) != 0)
                    sum += table[k].AwardDegree;
            degree = (byte)Math.Min(sum, 255);
            uint finished = 1u << TASK_LOGIN;
            foreach (int k in t.Finished)
                finished |= 1u << k;
            if (user.LastSawAD.Date == DateTime.Now.Date && user.DailySawADCount >= table[TASK_ADVERTISE].Para)
                finished |= 1u << TASK_ADVERTISE;
            Dictionary<string, uint> stats;
            if (m_Data.Stats.TryGetValue(user.UserID, out stats))
            {
                if (RankValue(stats, "DailyKill") >= table[TASK_KILL].Para)
                    finished |= 1u << TASK_KILL;
                if (RankValue(stats, "DailySurviveTime") >= table[TASK_SURVIVE].Para)
                    finished |= 1u << TASK_SURVIVE;
            }
            for (int i = 0; i < TASK_BOXES; i++)
                if (sum >= table[taskNum + i].Para)
                    finished |= 1u << (taskNum + i);
            return finished;
        }

        /// <summary>完成度查询, type 0.</summary>
        void DailyTasks(uint userID, ref CMD_GP_UserCompleteDegreeResult kResult)
        {
            lock (m_Data)
            {
                ServerData.User user = m_Data.Users.Find(u => u.UserID == userID);
                if (user == null)
                    return;
                kResult.dwCompleteResult = Finished(user, out kResult.cbCompleteDegree);
                kResult.dwReceiveResult = Tasks(userID).Received;
                kResult.bSuccessed = 1;
            }
        }

        /// <summary>Gives row k's award to the user (all but the gold, which it returns) and marks it received.</summary>
        long GiveTask(ServerData.User user, int k)
        {
            Task row = Table().TaskList[k];
            Tasks(user.UserID).Received |= 1u << k;
            user.Insure += row.AwardDiamond;
            user.CardPack += row.AwardCardPack;
            Dictionary<string, uint> stats;
            if (!m_Data.Stats.TryGetValue(user.UserID, out stats))
                m_Data.Stats[user.UserID] = stats = new Dictionary<string, uint>();
            uint exp;
            stats.TryGetValue("Exp", out exp);
            stats["Exp"] = exp + (uint)row.AwardExp;
            return row.AwardGold;
        }

        CMD_GP_ReceiveTaskAward ReceiveTask(CMD_GP_UserAward kNetInfo)
        {
            CMD_GP_ReceiveTaskAward kResult = new CMD_GP_ReceiveTaskAward { cbTaskIndex = (byte)kNetInfo.nParam };
            int k = kNetInfo.nParam;
            lock (m_Data)
            {
                ServerData.User user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                if (user == null || kNetInfo.cbAwardId != (byte)UserAwardId.Task || k < 0 || k >= Table().TaskList.Count)
                {
                    kResult.lResultCode = 1;
                    return kResult;
                }
                byte degree;
                if ((Finished(user, out degree) >> k & 1) == 0)
                    kResult.lResultCode = 1;
                else if ((Tasks(user.UserID).Received >> k & 1) != 0)
                    kResult.lResultCode = 2;
                else
                {
                    user.Score += GiveTask(user, k);
                    Finished(user, out degree);
                }
                kResult.lUserScore = user.Score;
                kResult.lUserInsure = user.Insure;
                kResult.lUserCardPack = user.CardPack;
                kResult.lUserExp = m_Data.Stats.ContainsKey(user.UserID) ? RankValue(m_Data.Stats[user.UserID], "Exp") : 0;
                kResult.cbLevel = user.Level;
                kResult.cbUserDegree = degree;
            }
            return kResult;
        }

        /// <summary>分享的奖励: the share task's award, once a day; its gold, or -1 when refused.</summary>
        long ShareAward(ServerData.User user, int k)
        {
            if (user == null || k != TASK_SHARE)
                return -1;
            ServerData.TaskUser t = Tasks(user.UserID);
            if (t.Finished.Contains(k))
                return -1;
            t.Finished.Add(k);
            return GiveTask(user, k);
        }
    }
}
