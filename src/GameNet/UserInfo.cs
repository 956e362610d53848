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
			}
			return false;
		}
	}
}
