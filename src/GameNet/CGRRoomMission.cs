/*
 * Keeps one link to the room server, made on the first GetInstance call from DF's room address and
 * port. A create or join request first records the room number or friend it concerns, then calls
 * start() and sends the packed struct. Team chat and emotes are packed by their own classes and
 * sent on the link as it stands. Replies are read off the main thread, so the handlers copy what
 * they need into locals and queue the work through Loom to HNGameManager, ChatSystem or the lobby
 * link.
 */
using System;
using UnityEngine;

namespace GameNet
{
	/// <summary>
	/// 房间任务: the link to the match's room server (its address from the server settings, in DF). It creates a room
	/// (the public match, or a team-up with a friend, whom the lobby then hands the room number) or joins one, and
	/// carries the team chat. Answers go on to HNGameManager and ChatSystem on the main thread.
	/// </summary>
	public class CGRRoomMission : CSocketMission
	{
		private static CGRRoomMission _instance = null;

		/// <summary>
		/// Set by a join or by the create-success reply; read when logon succeeds, to tell
		/// HNGameManager which room was entered.
		/// </summary>
		private uint m_dwRoomNum; //房间号
		/// <summary>
		/// 0 means no team-up; a join resets it to 0.
		/// </summary>
		private uint m_dwFriendUserID; //一起玩的好友

		public static CGRRoomMission GetInstance()
		{
			if (_instance == null)
			{
				// The address and port are read only here, so the cached instance keeps the values
				// it was built with.
				_instance = new CGRRoomMission(DF.shared().m_szRoomAddr, DF.shared().m_wRoomPort);
			}
			return _instance;
		}

		private CGRRoomMission(byte[] url, int port) : base(url, port)
		{
		}

		/// <summary>
		/// 创建房间: with a friend, a room of the team-up; without (0), the public match's open room
		/// </summary>
		public void sendCreatePrivate(uint dwFriendUserID)
		{
			// Stored before sending so the create-success handler can tell whether to invite a
			// friend, and whom.
			m_dwFriendUserID = dwFriendUserID;
			CMD_GR_Create_Private kNetInfo = new CMD_GR_Create_Private();
			kNetInfo.dwReceiveUserIDOfPlayTogether = dwFriendUserID;
			sendRoom(RoomCmd.MDM_GR_PRIVATE, RoomCmd.SUB_GR_CREATE_PRIVATE, kNetInfo);
		}

		/// <summary>
		/// 加入房间 that the friend dwSendUserID started a team-up in
		/// </summary>
		public void sendJoinPrivate(uint dwRoomNum, uint dwSendUserID)
		{
			m_dwRoomNum = dwRoomNum;
			m_dwFriendUserID = 0;
			CMD_GR_Join_Private kNetInfo = new CMD_GR_Join_Private();
			kNetInfo.dwRoomNum = dwRoomNum;
			kNetInfo.dwSendUserIDOfStartPlayTogether = dwSendUserID;
			sendRoom(RoomCmd.MDM_GR_PRIVATE, RoomCmd.SUB_GR_JOIN_PRIVATE, kNetInfo);
		}

		public void sendTeamChat(string strChatData)
		{
			CMD_GP_CHAT chat = new CMD_GP_CHAT();
			tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
			chat.dwUserID = userdata.dwUserID;
			chat.wHeadIndex = userdata.wHeadPicIdx;
			chat.cbCurLevel = userdata.cbCurLevel;
			chat.cbGender = userdata.cbGender;
			chat.strNickName = GlobalUserInfo.getNickName();
			chat.strChatData = strChatData;
			byte[] cbuf = chat.PackToSend();
			// Unlike sendRoom, no start() runs here; the message goes out on the link as it is.
			send(RoomCmd.MDM_GR_TEAM_CHAT, RoomCmd.SUB_GR_TEAM_CHAT, cbuf, cbuf.Length);
		}

		public void sendTeamExpression(byte cbExpressionIndex)
		{
			CMD_GP_EXPRESSION expression = new CMD_GP_EXPRESSION();
			tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
			expression.dwUserID = userdata.dwUserID;
			expression.wHeadIndex = userdata.wHeadPicIdx;
			expression.cbCurLevel = userdata.cbCurLevel;
			expression.cbGender = userdata.cbGender;
			expression.strNickName = GlobalUserInfo.getNickName();
			expression.cbExpressionIndex = cbExpressionIndex;
			byte[] cbuf = expression.PackToSend();
			send(RoomCmd.MDM_GR_TEAM_CHAT, RoomCmd.SUB_GR_TEAM_EXPRESSION, cbuf, cbuf.Length);
		}

		private void sendRoom(int main, int sub, object kNetInfo)
		{
			byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
			// start() runs before each create or join request is sent.
			start();
			send(main, sub, cbuf, cbuf.Length);
		}

		public override void onEventTCPSocketError(Exception errorCode)
		{
			Debug.LogError("CGRRoomMission exception: " + errorCode.Message);
			// Unity UI calls must run on the main thread, so Loom queues the error there.
			Loom.QueueOnMainThread(() => HNGameManager.GetInstance.OnRoomError("无法连接房间服务器"));
		}

		public override bool onEventTCPSocketRead(int main, int sub, byte[] data, int dataSize)
		{
			if (main == RoomCmd.MDM_GR_TEAM_CHAT)
			{
				CMD_GP_CHAT chat = new CMD_GP_CHAT();
				CMD_GP_EXPRESSION expression = new CMD_GP_EXPRESSION();
				// Both objects exist so the lambda can capture them, but only the one matching sub
				// is filled. Any sub under this main other than SUB_GR_TEAM_CHAT is read as an
				// emote.
				if (sub == RoomCmd.SUB_GR_TEAM_CHAT)
					chat.UnpackData(data, dataSize);
				else
					expression.UnpackData(data, dataSize);
				Loom.QueueOnMainThread(() =>
				{
					if (ChatSystem.GetInstance != null)
					{
						if (sub == RoomCmd.SUB_GR_TEAM_CHAT)
							ChatSystem.GetInstance.OnTeamChat(chat);
						else
							ChatSystem.GetInstance.OnTeamExpression(expression);
					}
				});
				// Team messages count as handled even when no ChatSystem is present.
				return true;
			}
			switch (sub)
			{
				case RoomCmd.SUB_GR_CREATE_PRIVATE_SUCESS:
				{
					CMD_GR_Create_Private_Sucess kNetInfo = (CMD_GR_Create_Private_Sucess)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GR_Create_Private_Sucess));
					m_dwRoomNum = kNetInfo.dwRoomNum;
					// Copied into a local so the queued lambda keeps the friend from this reply
					// even if the field changes later.
					uint dwFriendUserID = m_dwFriendUserID;
					if (dwFriendUserID != 0)
					{
						// With a friend, the lobby link sends them the new room number. With 0,
						// nothing more happens here.
						Loom.QueueOnMainThread(() => CGPLobbyMission.GetInstance().sendStartFriendPlayTogether(kNetInfo.dwRoomNum, dwFriendUserID));
					}
					return true;
				}
				case RoomCmd.SUB_GR_LOGON_SUCCESS:
				{
					CMD_GR_LogonSuccess kNetInfo = (CMD_GR_LogonSuccess)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GR_LogonSuccess));
					uint dwRoomNum = m_dwRoomNum;
					// The online count is passed on minus one; for example, a count of 3 is passed
					// as 2.
					Loom.QueueOnMainThread(() => HNGameManager.GetInstance.EnterRoom(dwRoomNum, (int)kNetInfo.dwOnLineCount - 1));
					return true;
				}
				case RoomCmd.SUB_GR_LOGON_ERROR:
				{
					CMD_GR_LogonError kNetInfo = (CMD_GR_LogonError)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GR_LogonError));
					// The error text arrives GBK-encoded and is converted before display.
					Loom.QueueOnMainThread(() => HNGameManager.GetInstance.OnRoomError(GlobalUserInfo.GBToUtf8(kNetInfo.szErrorDescribe)));
					return true;
				}
				case RoomCmd.SUB_GR_FRIEND_PLAY_SENDER_READY:
				{
					CMD_GR_Friend_Play_Sender_Ready kNetInfo = (CMD_GR_Friend_Play_Sender_Ready)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GR_Friend_Play_Sender_Ready));
					Debug.Log("CGRRoomMission: friend " + kNetInfo.dwReceiveUserID + " joined room " + kNetInfo.dwRoomNum);
					return true;
				}
			}
			// Returns false for any other sub, so this mission leaves that message unhandled.
			return false;
		}
	}
}
