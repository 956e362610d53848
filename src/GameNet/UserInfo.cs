using System;
using UnityEngine;

namespace GameNet
{
	/// <summary>
	/// 用户服务: the logged-in user's requests to the plaza, on a link of their own; the answers update
	/// GlobalUserInfo on the main thread.
	/// </summary>
	public class UserInfo : CSocketMission
	{
		private static UserInfo _instance = null;

		public static UserInfo getInstance()
		{
			if (_instance == null)
			{
				_instance = new UserInfo(DF.shared().m_szPlazaAddr, DF.shared().m_wPlazaPort);
			}
			return _instance;
		}

		private UserInfo(byte[] url, int port) : base(url, port)
		{
		}

		/// <summary>
		/// 查询和更新看广告信息: 0 查询, 1 大厅看了广告, 2 转盘看了广告
		/// </summary>
		public void QueryOrUpdateSawADInfo(byte cbJustSawAD)
		{
			CMD_GP_QueryOrUpdateSawADInfo kNetInfo = new CMD_GP_QueryOrUpdateSawADInfo();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbJustSawAD = cbJustSawAD;
			sendUserService(PlazaCmd.SUB_GP_QUERY_OR_UPDATE_SAWAD_INFO, kNetInfo);
		}

		/// <summary>
		/// 领取奖励
		/// </summary>
		public void PerformUserAward(UserAwardId eAwardId, int nParam)
		{
			CMD_GP_UserAward kNetInfo = new CMD_GP_UserAward();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbAwardId = (byte)eAwardId;
			kNetInfo.nParam = nParam;
			sendUserService(PlazaCmd.SUB_GP_USER_AWARD, kNetInfo);
		}

		/// <summary>
		/// 举报 a player (0: none) or send feedback; the text goes as GBK
		/// </summary>
		public void uploadReport(string strContent, uint dwBeingReportedUserID, byte cbReportType)
		{
			CMD_GP_UploadReport kNetInfo = new CMD_GP_UploadReport();
			kNetInfo.dwReporterUserID = GlobalUserInfo.getUserID();
			kNetInfo.dwBeingReportedUserID = dwBeingReportedUserID;
			kNetInfo.cbReportType = cbReportType;
			kNetInfo.szReportContent = GlobalUserInfo.Utf8ToGB(strContent, 256);
			sendUserService(PlazaCmd.SUB_GP_UPLOAD_REPORT, kNetInfo);
		}

		//------------------------------- 排行榜和邮箱 -----------------------------------//

		/// <summary>
		/// 排行榜窗口 (that the answer of queryTopPlayersInfo goes to)
		/// </summary>
		private MatchScore m_kMatchScore = null;

		/// <summary>
		/// 查询排行榜
		/// </summary>
		public void queryTopPlayersInfo(MatchScore kMatchScore, MatchScore.RankBoardType eRankBoardType)
		{
			m_kMatchScore = kMatchScore;
			CMD_GP_QueryTopPlayersInfo kNetInfo = new CMD_GP_QueryTopPlayersInfo();
			kNetInfo.cbRankBoardType = (byte)eRankBoardType;
			sendUserService(PlazaCmd.SUB_GP_QUERY_TOP_PLAYERS_INFO, kNetInfo);
		}

		/// <summary>
		/// 查询邮件
		/// </summary>
		public void reqMail()
		{
			CMD_GP_QueryMail kNetInfo = new CMD_GP_QueryMail();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			sendUserService(PlazaCmd.SUB_GP_QUERY_MAIL, kNetInfo);
		}

		/// <summary>
		/// 邮件操作: 0 已读, 1 删除, 2 领取附件, 3 删除全部已读已领取邮件 (dwRecordID 为用户 I D)
		/// </summary>
		public void operateMail(uint dwRecordID, byte cbOperateType)
		{
			CMD_GP_OperateMail kNetInfo = new CMD_GP_OperateMail();
			kNetInfo.dwRecordID = dwRecordID;
			kNetInfo.cbOperateType = cbOperateType;
			sendUserService(PlazaCmd.SUB_GP_OPERATE_MAIL, kNetInfo);
		}

		public uint getUserID()
		{
			return GlobalUserInfo.getUserID();
		}

		public string getUserNicName()
		{
			return GlobalUserInfo.getNickName();
		}

		public byte getLevel()
		{
			return GlobalUserInfo.GetInstance().GetGlobalUserData().cbCurLevel;
		}

		public int getHeadIndex()
		{
			return GlobalUserInfo.getHeadIndex();
		}

		public uint getExp() { return getRankBoardValue(MatchScore.RankBoardType.Exp); }
		public uint getKillCount() { return getRankBoardValue(MatchScore.RankBoardType.Kill); }
		public uint getTodayKillCount() { return getRankBoardValue(MatchScore.RankBoardType.DailyKill); }
		public uint getThisWeekKillCount() { return getRankBoardValue(MatchScore.RankBoardType.WeeklyKill); }
		public uint getSurviveTime() { return getRankBoardValue(MatchScore.RankBoardType.SurviveTime); }
		public uint getTodaySurviveTime() { return getRankBoardValue(MatchScore.RankBoardType.DailySurviveTime); }
		public uint getThisWeekSurviveTime() { return getRankBoardValue(MatchScore.RankBoardType.WeeklySurviveTime); }
		public uint getLoveLiness() { return getRankBoardValue(MatchScore.RankBoardType.LoveLiness); }
		public uint getTodayLoveLiness() { return getRankBoardValue(MatchScore.RankBoardType.DailyLoveLiness); }
		public uint getThisWeekLoveLiness() { return getRankBoardValue(MatchScore.RankBoardType.WeeklyLoveLiness); }

		private uint getRankBoardValue(MatchScore.RankBoardType eRankBoardType)
		{
			return GlobalUserInfo.GetInstance().GetGlobalUserData().dwRankBoardValues[(int)eRankBoardType];
		}

		/// <summary>
		/// 排行榜结果: the user's own entry, if listed, brings the user's value and level up to date; then the
		/// window shows the board.
		/// </summary>
		private void onTopPlayersInfoResult(CMD_GP_TopPlayersInfoResult kNetInfo)
		{
			tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
			foreach (TopPlayersInfoItem kItem in kNetInfo.TopPlayersInfoItems)
			{
				if (kItem.dwUserID == userdata.dwUserID && kNetInfo.cbRankBoardType < userdata.dwRankBoardValues.Length)
				{
					userdata.dwRankBoardValues[kNetInfo.cbRankBoardType] = (uint)kItem.iValue;
					userdata.cbCurLevel = kItem.cbCurLevel;
				}
			}
			if (m_kMatchScore != null)
			{
				m_kMatchScore.SaveTopPlayerInfo(kNetInfo);
			}
		}

		private void sendUserService(int sub, object kNetInfo)
		{
			byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
			start();
			send(PlazaCmd.MDM_GP_USER_SERVICE, sub, cbuf, cbuf.Length);
		}

		public override void onEventTCPSocketError(Exception errorCode)
		{
			Debug.LogError("UserInfo exception: " + errorCode.Message);
		}

		public override bool onEventTCPSocketRead(int main, int sub, byte[] data, int dataSize)
		{
			if (main != PlazaCmd.MDM_GP_USER_SERVICE)
				return false;
			switch (sub)
			{
				case PlazaCmd.SUB_GP_QUERY_OR_UPDATE_SAWAD_INFO:
				{
					CMD_GP_QueryOrUpdateSawADInfoResult kNetInfo = (CMD_GP_QueryOrUpdateSawADInfoResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryOrUpdateSawADInfoResult));
					Loom.QueueOnMainThread(() =>
					{
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						userdata.cbDailySawADCount = kNetInfo.cbDailySawADCount;
						userdata.tLastSawADDate = kNetInfo.tLastSawADDate;
					});
					return true;
				}
				case PlazaCmd.SUB_GP_USER_AWARD:
				{
					CMD_GP_UserAwardResult kNetInfo = (CMD_GP_UserAwardResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_UserAwardResult));
					Loom.QueueOnMainThread(() =>
					{
						if (kNetInfo.lResultCode == 0)
						{
							tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
							userdata.lUserScore = kNetInfo.lUserScore;
							userdata.lUserInsure = kNetInfo.lUserInsure;
						}
						GameSceneUIHandler.ShowLog(GlobalUserInfo.GBToUtf8(kNetInfo.szDescribeString), 3f);
					});
					return true;
				}
				case PlazaCmd.SUB_GP_QUERY_TOP_PLAYERS_INFO:
				{
					CMD_GP_TopPlayersInfoResult kNetInfo = new CMD_GP_TopPlayersInfoResult();
					kNetInfo.StreamValue(data, dataSize);
					Loom.QueueOnMainThread(() => onTopPlayersInfoResult(kNetInfo));
					return true;
				}
				case PlazaCmd.SUB_GP_QUERY_MAIL:
				{
					Loom.QueueOnMainThread(() =>
					{
						if (Mailbox.GetInstance() != null)
							Mailbox.GetInstance().SaveMailInfo(data, dataSize);
					});
					return true;
				}
				case PlazaCmd.SUB_GP_OPERATE_MAIL:
				{
					Loom.QueueOnMainThread(() =>
					{
						if (Mailbox.GetInstance() != null)
							Mailbox.GetInstance().ReceiveMailAttachmentResult(data, dataSize);
					});
					return true;
				}
			}
			return false;
		}
	}
}
