/*
 * Runs the client side of one lobby connection for public chat and friend features. Each public
 * send method stores its arguments in fields, records a mission type and calls start();
 * onEventTCPSocketLink later reads that type and those fields to pack one request and send it
 * under MDM_GL_LOBBY. Incoming lobby packets enter onEventTCPSocketRead, which picks a handler by
 * sub-command. The handlers unpack the payload, update the cached friend and friend-request
 * dictionaries, and pass UI work to LobbyChatSystem or LobbyFriendSystem, mostly through
 * Loom.QueueOnMainThread. One instance is shared through CreateInstance and GetInstance, and the
 * chat and friend systems are attached with setters; every handler skips a system that is still
 * null. Only the latest mission type and its arguments are held, so a send that follows before the
 * link replaces them.
 */
namespace GameNet {
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    
    internal class CGPLobbyMission : CSocketMission {
		/// <summary>
		/// Selects which request onEventTCPSocketLink packs. MISSION_NULL has no case in that
		/// switch, so a link while it is set sends nothing; the constructor and ConnectToServer
		/// both use it.
		/// </summary>
		public enum Type 
		{
			MISSION_NULL, 
			MISSION_SEND_CHAT_DATA,
			MISSION_SEND_CHAT_EXPRESSION,
			MISSION_SEND_FRIEND_CHAT_DATA,
			MISSION_SEND_FRIEND_CHAT_EXPRESSION,
			MISSION_LOGIN_USER,
			MISSION_FRIEND_ADD_REQUEST,
            MISSION_GET_FRIEND_ADD_REQUEST_TO_ME,
            MISSION_HANDLE_FRIEND_ADD_REQUEST,
			MISSION_GET_FRIEND_SHIP_INFO,
            MISSION_FRIEND_PLAY_TOGETHER_REQUEST,
			MISSION_HANDLE_FRIEND_PLAY_TOGETHER_REQUEST,
			MISSION_START_FRIEND_PLAY_TOGETHER,
			MISSION_DIANZAN_FRIEND,
			MISSION_REMOVE_FRIEND,
			MISSION_FRIEND_STATE,
			MISSION_SEARCH_USER_BY_ID,
			MISSION_SEARCH_USER_BY_NICKNAME,
		}

		/// <summary>
		/// Values are cast to byte for CMD_GL_UserState and are also read back from friend-list
		/// results. The chat and add-request handlers write the raw numbers 1 (Offline) and 0
		/// (Free) into FriendShipItemInfo.cbUserState. UserState_Num is a count of the states
		/// above, not a state itself.
		/// </summary>
		public enum UserState
		{
			Free = 0,			//空闲状态
			Offline = 1,			//离线状态
			InRoomNormal = 2,		//房间自由场状态
			InRoomClone = 3,		//房间对战场状态
			UserState_Num = 4			//状态种类数
		}
		
		/// <summary>
		/// The one shared instance; only CreateInstance assigns it, and GetInstance returns it even
		/// when it is still null.
		/// </summary>
		private static CGPLobbyMission _instance = null;
		
		/// <summary>
		/// Mission chosen by the most recent send call. The switch in onEventTCPSocketLink reads it
		/// together with the matching argument field below, so a second send before the link
		/// replaces both.
		/// </summary>
		private Type mMissionType;
		private string m_chatText;
		private byte m_expressionIndex;
		private string m_strFriendChatText;
		/// <summary>
		/// Shared by SendFriendChatData and SendFriendExpression as the recipient of either kind of
		/// friend message.
		/// </summary>
		private uint m_dwFriendChatToUserID;
		private byte m_cbfriendExpressionIndex;
        private uint m_dwReceiveUserID;

		/// <summary>
		/// Requests sent to the local user, keyed by the sender's user ID; emptied and refilled on
		/// every request-list result.
		/// </summary>
		public Dictionary<uint, FriendAddRequestItemInfo> m_listFriendAddRequestToMe = new Dictionary<uint, FriendAddRequestItemInfo>(); //申请列表中保存的信息
		private UserState m_eUserState;
		private bool m_bAgreeFriendAddRequest;
        private uint m_dwSendUserID;
		/// <summary>
		/// One cached incoming request, filled from the parallel lists of
		/// CMD_GP_GetFriendAddRequestInfoResult.
		/// </summary>
		public class FriendAddRequestItemInfo
		{
			public short wHeadIndex;				//头像索引
			public byte cbCurLevel;					//当前等级
			public byte cbGender;					//用户性别
			public string strNickName;				//用户昵称
		}

		/// <summary>
		/// Cached view of one friend, filled from a full friend-list result or from an accepted add
		/// request. Chat handlers change cbUserState in place, and the like result changes
		/// dwLoveLiness in place.
		/// </summary>
		public class FriendShipItemInfo
		{
			public short wHeadIndex;				//头像索引
			public byte cbCurLevel;					//当前等级
			public int dwLoveLiness;				//好友度
			public byte cbGender;					//用户性别
			public byte cbUserState;				//用户状态
			public string strNickName;				//用户昵称
			public int dwTotalPlayCount;			//累计打牌局数
			public int dwWinCount;					//累计赢牌局数
			public int dwPlayTimeCount;	            //累计打牌时长
		}

		/// <summary>
		/// Cached friends keyed by user ID. A full list replaces it, an accepted request adds to
		/// it, a removal deletes from it, and the play-together handlers look up nicknames in it
		/// for local chat notices.
		/// </summary>
		public Dictionary<uint, FriendShipItemInfo> m_listFriendShipInfo = new Dictionary<uint, FriendShipItemInfo>(); //好友列表中保存的信息
        /// <summary>
        /// Set true once any friend-list result has been handled; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool m_bGotFriendShipList = false;
        /// <summary>
        /// The other party of a play-together exchange: the invitee when the local user invites,
        /// the inviter when an invitation arrives. IsPlayTogetherCanceled reads 0 as canceled.
        /// </summary>
        private uint m_dwFriendUserIDOfRequestPlayTogether;
        /// <summary>
        /// Read by IsPlayTogetherStarted; nothing in this class assigns it.
        /// </summary>
        public static uint m_dwFriendUserIDOfPlayTogether = 0; //0: indicates no play together invitation
        private uint m_dwSendUserIDOfHandlePlayTogether;
		private bool m_bAgreeOfHandlePlayTogether;
        private uint m_dwRoomNumOfStartPlayTogether;
		private uint m_dwReceiveUserIDOfStartPlayTogether;
		private uint m_dwReceiveUserIDOfDianZan;
        private byte m_cbUpDownOfDianZan;
        private bool m_bIsMVPDianZan;
        private uint m_dwFriendUserIDOfRemoved;
		private uint m_dwSearchUserID;
		private string m_strSearchUserNickName;

		/// <summary>
		/// Lobby whose port goes into the login request; replaced on every CreateInstance call.
		/// </summary>
		private ushort m_wLobbyID;

		/// <summary>
		/// UI receivers for chat and friend events; they stay null until the setters run.
		/// </summary>
		private LobbyChatSystem mLobbyChatSystem = null;
		private LobbyFriendSystem mLobbyFriendSystem = null;

		/// <summary>
		/// Starts at MISSION_NULL, so a link before any send packs nothing.
		/// </summary>
		public CGPLobbyMission(byte[] url, int port):base(url, port) {
			mMissionType = Type.MISSION_NULL;
		}
		
		/// <summary>
		/// Builds the instance only on the first call. Later calls keep the first url and port and
		/// only replace the lobby ID. Example: CreateInstance(a, 1, 5) followed by
		/// CreateInstance(b, 2, 7) returns the same object, still built with a and 1, now holding
		/// lobby 7.
		/// </summary>
		public static CGPLobbyMission CreateInstance(byte[] url, int port, ushort wLobbyID) 
		{
			if (_instance == null) 
			{
				_instance = new CGPLobbyMission(url, port);
			}
			if (_instance != null)
			{
				_instance.m_wLobbyID = wLobbyID;
			}
			return _instance;
		}

		/// <summary>
		/// Logs an error but still returns null when CreateInstance has not run, so callers must
		/// check the result.
		/// </summary>
		public static CGPLobbyMission GetInstance()
		{
			if(_instance == null)
			{
				Debug.LogError("CGPLobbyMission.GetInstance==null");
			}
			return _instance;
		}

		public void setLobbyChatSystem(LobbyChatSystem lobbyChatSystem)
		{
			mLobbyChatSystem = lobbyChatSystem;
		}

		public bool isLobbyChatSystemSetted()
		{
			return mLobbyChatSystem != null;
		}

		public void setLobbyFriendSystem(LobbyFriendSystem lobbyFriendSystem)
		{
			mLobbyFriendSystem = lobbyFriendSystem;
		}

		public bool isLobbyFriendSystemSetted()
		{
			return mLobbyFriendSystem != null;
		}

		public LobbyFriendSystem GetLobbyFriendSystem()
		{
			return mLobbyFriendSystem;
		}
		
		/// <summary>
		/// The send sound is queued on the main thread before the mission is set, so it is queued
		/// whether or not a packet is later packed. The text is read back in onEventTCPSocketLink,
		/// not sent here.
		/// </summary>
		public void SendChatData(string chatText)
		{
			m_chatText = chatText;
			Loom.QueueOnMainThread(()=>{
				if(HNGameManager.GetInstance != null)
				{
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SEND_MESSAGE);
				}
			});

			mMissionType = Type.MISSION_SEND_CHAT_DATA;	
			start();
		}

        public void SendChatExpression(byte expressionIndex)
        {
            m_expressionIndex = expressionIndex;
			Loom.QueueOnMainThread(()=>{
				if(HNGameManager.GetInstance != null)
				{
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SEND_MESSAGE);
				}
			});
            mMissionType = Type.MISSION_SEND_CHAT_EXPRESSION;
            start();
        }
		/// <summary>
		/// Stores the text and the recipient; the recipient field is shared with
		/// SendFriendExpression, so a later expression send changes the target of a pending text.
		/// </summary>
		public void SendFriendChatData(string chatText, uint dwToUserID) {
			m_strFriendChatText = chatText;
			m_dwFriendChatToUserID = dwToUserID;
			Loom.QueueOnMainThread(()=>{
				if(HNGameManager.GetInstance != null)
				{
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SEND_MESSAGE);
				}
			});

			mMissionType = Type.MISSION_SEND_FRIEND_CHAT_DATA;	
			start();
		}

		/// <summary>
		/// Same pattern as SendFriendChatData, with an expression index instead of text.
		/// </summary>
		public void SendFriendExpression(byte cbExpressionIndex, uint dwToUserID) {
			m_cbfriendExpressionIndex = cbExpressionIndex;
			m_dwFriendChatToUserID = dwToUserID;
			Loom.QueueOnMainThread(()=>{
				if(HNGameManager.GetInstance != null)
				{
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SEND_MESSAGE);
				}
			});

			mMissionType = Type.MISSION_SEND_FRIEND_CHAT_EXPRESSION;	
			start();
		}

		/// <summary>
		/// Requests a login packet; the user ID and port are looked up only at pack time.
		/// </summary>
		public void sendLoginUser() {
			mMissionType = Type.MISSION_LOGIN_USER;
			start();
		}

		/// <summary>
		/// The enum goes out as one byte; for example, InRoomClone is sent as 3.
		/// </summary>
		public void sendUserState(UserState eUserState) {
			m_eUserState = eUserState;
			mMissionType = Type.MISSION_FRIEND_STATE;
			start();
		}

		/// <summary>
		/// Refuses to add yourself. When the target equals GlobalUserInfo.getUserID(), the method
		/// logs and returns before the sound, the field write and start().
		/// </summary>
		public void sendFriendAddRequest(uint dwReceiveUserID) 
		{
			if (GlobalUserInfo.getUserID() == dwReceiveUserID)
			{
				Debug.LogError("不能加自己为好友");
				return;
			}
			Loom.QueueOnMainThread(()=>{
				if(HNGameManager.GetInstance != null)
				{
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SEND_ADD_FRIEND);
				}
			});
			m_dwReceiveUserID = dwReceiveUserID;
			mMissionType = Type.MISSION_FRIEND_ADD_REQUEST;
			start();
		}

		/// <summary>
		/// The request carries only the local user as receiver, so the server result lists requests
		/// addressed to this user.
		/// </summary>
		public void sendGetFriendAddRequestList() {
			mMissionType = Type.MISSION_GET_FRIEND_ADD_REQUEST_TO_ME;
			start();
		}

		/// <summary>
		/// bAgree is sent as cbAgreed 1 or 0. At pack time the local user is filled in as receiver
		/// and dwSendUserID as the original requester.
		/// </summary>
		public void sendHandleFriendAddRequest(uint dwSendUserID, bool bAgree) {
            m_dwSendUserID = dwSendUserID;
			m_bAgreeFriendAddRequest = bAgree;

            mMissionType = Type.MISSION_HANDLE_FRIEND_ADD_REQUEST;
			start();
		}

		/// <summary>
		/// The result replaces the whole cached friend list in onSubGLGetFriendShipInfoResult.
		/// </summary>
		public void sendGetFriendShipInfo() 
		{
			Debug.LogError("sendGetFriendShipInfo called");
			mMissionType = Type.MISSION_GET_FRIEND_SHIP_INFO;
			start();
		}

		/// <summary>
		/// The target is stored in m_dwFriendUserIDOfRequestPlayTogether. While that stays
		/// non-zero, an acceptance received later starts matchmaking with the answering player.
		/// </summary>
		public void sendFriendPlayTogetherRequest(uint dwReceiveUserID)
		{
			Debug.LogError("sendFriendPlayTogetherRequest dwReceiveUserID=:"+dwReceiveUserID);
			m_dwFriendUserIDOfRequestPlayTogether = dwReceiveUserID;
			mMissionType = Type.MISSION_FRIEND_PLAY_TOGETHER_REQUEST;
			start();
		}

		/// <summary>
		/// dwSendUserID is the inviter being answered; CancelFriendPlayTogether also calls this
		/// with bAgree false.
		/// </summary>
		public void sendHandleFriendPlayTogetherRequest(uint dwSendUserID, bool bAgree)
		{
			Debug.LogError("sendHandleFriendPlayTogetherRequest dwSendUserID=:"+dwSendUserID+", bAgree="+bAgree);
			m_dwSendUserIDOfHandlePlayTogether = dwSendUserID;
			m_bAgreeOfHandlePlayTogether = bAgree;
			mMissionType = Type.MISSION_HANDLE_FRIEND_PLAY_TOGETHER_REQUEST;
			start();
		}

		/// <summary>
		/// Sends the room number to one friend; the receiving side joins that room in
		/// onSubGLStartFriendPlayTogether.
		/// </summary>
		public void sendStartFriendPlayTogether(uint dwRoomNum, uint dwReceiveUserID)
		{
			Debug.LogError("sendStartFriendPlayTogether: dwRoomNum="+dwRoomNum);
			m_dwRoomNumOfStartPlayTogether = dwRoomNum;
			m_dwReceiveUserIDOfStartPlayTogether = dwReceiveUserID;
			mMissionType = Type.MISSION_START_FRIEND_PLAY_TOGETHER;
			start();
		}

		/// <summary>
		/// cbUpDown is passed through unchanged; bIsMVPDianZan defaults to false and is sent as
		/// byte 1 or 0.
		/// </summary>
		public void sendDianZanFriend(uint dwFriendUserID, byte cbUpDown, bool bIsMVPDianZan = false)
		{
			Debug.LogError("sendDianZanFriend: dwFriendUserID="+dwFriendUserID);
			m_dwReceiveUserIDOfDianZan = dwFriendUserID;
            m_cbUpDownOfDianZan = cbUpDown;
			m_bIsMVPDianZan = bIsMVPDianZan;
			mMissionType = Type.MISSION_DIANZAN_FRIEND;
			start();
		}

		/// <summary>
		/// Only stores the ID; the cache is changed when the server's removal result arrives, not
		/// here.
		/// </summary>
		public void sendRemvoeFriend(uint dwRemovedFriendUserID)
		{
			Debug.LogError("sendRemvoeFriend: dwRemovedFriendUserID="+dwRemovedFriendUserID);
			m_dwFriendUserIDOfRemoved = dwRemovedFriendUserID;
			mMissionType = Type.MISSION_REMOVE_FRIEND;
			start();
		}

		//根据ID查找游戏用户数据
		public void sendSearchUserByID(uint dwSearchUserID) 
		{
			// The packet built for this mission carries only the searched ID, with no sender
			// field.
			Debug.LogError("sendSearchUserByID: dwSearchUserID="+dwSearchUserID);
			m_dwSearchUserID = dwSearchUserID;
			mMissionType = Type.MISSION_SEARCH_USER_BY_ID;
			start();
		}

		//根据昵称查找游戏用户数据
		public void sendSearchUserByNickName(string strNickName) 
		{

			// The nickname is encoded as UTF-8 at pack time, unlike the chat nicknames.
			Debug.LogError("sendSearchUserByNickName: strNickName="+strNickName);
			m_strSearchUserNickName = strNickName;
			mMissionType = Type.MISSION_SEARCH_USER_BY_NICKNAME;
			start();
		}

		/// <summary>
		/// On connect, the pending mission is switched to login, so a link that follows packs
		/// CMD_GL_LoginUser; any mission stored earlier is replaced.
		/// </summary>
		public override void onEventTCPSocketLinkWhenConnected() 
		{
			Debug.LogError("-------------CGPLobbyMission: onEventTCPSocketLinkWhenConnected1");
			mMissionType = Type.MISSION_LOGIN_USER;
		}
		
		/// <summary>
		/// Does nothing when isAlive() is true. Otherwise it clears the mission to MISSION_NULL
		/// before start(), so no leftover request is packed by it.
		/// </summary>
		public void ConnectToServer() 
		{
			if (!isAlive())
			{
				Debug.LogError("-------------CGPLobbyMission: Connect1");
				mMissionType = Type.MISSION_NULL;
				start();
			}
			return;
		}
		
		/// <summary>
		/// Packs one request for the current mission and sends it with a sub-command specific to
		/// that mission. Most cases read the local user from GlobalUserInfo when the packet is
		/// packed, not when the send method was called. MISSION_NULL falls through every case and
		/// sends nothing.
		/// </summary>
		public override void onEventTCPSocketLink() 
		{
			switch(mMissionType) {
				case Type.MISSION_SEND_CHAT_DATA:
				{
					CMD_GP_CHAT chat = new CMD_GP_CHAT();
					GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = kInfo.GetGlobalUserData();
					chat.dwUserID = userdata.dwUserID;
					chat.wHeadIndex = userdata.wHeadPicIdx;
					chat.cbCurLevel = userdata.cbCurLevel;
					chat.cbGender = userdata.cbGender;
					// The lobby chat and expression cases decode the stored nickname bytes with
					// code page 936; the friend-chat cases convert the same bytes with
					// GlobalUserInfo.GBToUtf8.
					chat.strNickName = System.Text.Encoding.GetEncoding(936).GetString(userdata.szNickName);
					chat.strChatData = m_chatText;
					
					// Chat and expression packets are serialized by their own PackToSend. The
					// fixed-layout commands below go through
					// StructConverterByteArray.StructToBytes.
					byte[] cbuf = chat.PackToSend();
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_CHAT, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_SEND_CHAT_EXPRESSION:
                {
                    CMD_GP_EXPRESSION expression = new CMD_GP_EXPRESSION();
                    GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
                    tagGlobalUserData userdata = kInfo.GetGlobalUserData();
                    expression.dwUserID = userdata.dwUserID;
                    expression.wHeadIndex = userdata.wHeadPicIdx;
                    expression.cbCurLevel = userdata.cbCurLevel;
                    expression.cbGender = userdata.cbGender;
                    expression.strNickName = System.Text.Encoding.GetEncoding(936).GetString(userdata.szNickName);
                    expression.cbExpressionIndex = m_expressionIndex;

                    byte[] cbuf = expression.PackToSend();
                    send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_EXPRESSION, cbuf, cbuf.Length);
                }
                    break;
				case Type.MISSION_SEND_FRIEND_CHAT_DATA:
				{
					CMD_GL_FriendChat chat = new CMD_GL_FriendChat();
					GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = kInfo.GetGlobalUserData();
					chat.dwUserID = userdata.dwUserID;
					chat.wHeadIndex = userdata.wHeadPicIdx;
					chat.dwToUserID = m_dwFriendChatToUserID;
					chat.strNickName = GlobalUserInfo.GBToUtf8(userdata.szNickName);
					chat.strChatData = m_strFriendChatText;
					
					byte[] cbuf = chat.PackToSend();
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_FRIEND_CHAT, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_SEND_FRIEND_CHAT_EXPRESSION:
				{
					CMD_GL_FriendChatExpression chat = new CMD_GL_FriendChatExpression();
					GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = kInfo.GetGlobalUserData();
					chat.dwUserID = userdata.dwUserID;
					chat.wHeadIndex = userdata.wHeadPicIdx;
					chat.dwToUserID = m_dwFriendChatToUserID;
					chat.strNickName = GlobalUserInfo.GBToUtf8(userdata.szNickName);
					chat.cbExpressionIndex = m_cbfriendExpressionIndex;
					
					byte[] cbuf = chat.PackToSend();
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_FRIEND_EXPRESSION, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_LOGIN_USER: {
					CMD_GL_LoginUser login = new CMD_GL_LoginUser();
					login.dwPlazaVersion = DF.shared().GetPlazaVersion();
					// The validate flags are sent as the literal 3.
					byte cbValidateFlags = 3;
					login.cbValidateFlags = cbValidateFlags;
					
					tagGameLobby kInfo;
					// The port comes from the server-list entry for m_wLobbyID. If the lookup
					// fails, wLobbyPort keeps its initial 0 and the check below skips the send.
					bool bRet = CServerListData.shared().getGameLobbyByLobbyId(m_wLobbyID, out kInfo);
					if (bRet)
					{
						login.wLobbyPort = kInfo.wLobbyPort;	
					}

					// A port of 0, whether from a failed lookup or a stored 0, means the login is
					// only logged and nothing is sent.
					if (login.wLobbyPort != 0){
						GlobalUserInfo kInfo2 = GlobalUserInfo.GetInstance();
						tagGlobalUserData userdata = kInfo2.GetGlobalUserData();
						login.dwUserID = userdata.dwUserID;

						byte[] cbuf = StructConverterByteArray.StructToBytes(login);
						send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_LOGIN_USER, cbuf, cbuf.Length);
					}else
					{
						Debug.LogError("MISSION_LOGIN_USER:error kNetInfo.wLobbyPort==0");
					}
				}
					break;
				case Type.MISSION_FRIEND_STATE:
				{
					CMD_GL_UserState userState = new CMD_GL_UserState();
					GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = kInfo.GetGlobalUserData();
					userState.dwUserID = userdata.dwUserID;
					// The stored enum is narrowed to a byte; Offline goes out as 1.
					userState.cbUserState = (byte)m_eUserState;
					
					byte[] cbuf = StructConverterByteArray.StructToBytes(userState);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_USER_STATE, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_FRIEND_ADD_REQUEST: {
					CMD_GL_FriendAddRequest kNetInfo = new CMD_GL_FriendAddRequest();
					// Init runs before the password copy into szPassword. The copy length is the
					// whole stored password array, so that array must fit the packet field, or
					// BlockCopy throws.
					kNetInfo.Init();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();
					kNetInfo.dwSendUserID = userdata.dwUserID;
					kNetInfo.dwReceiveUserID = m_dwReceiveUserID;
					System.Buffer.BlockCopy(userdata.szPassword, 0, kNetInfo.szPassword, 0, userdata.szPassword.Length);
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_FRIEND_ADD_REQUEST, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_GET_FRIEND_ADD_REQUEST_TO_ME: {
					CMD_GL_GetFriendAddRequestInfo kNetInfo = new CMD_GL_GetFriendAddRequestInfo();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();
					// The local user is the receiver: this asks for requests sent to this user.
					kNetInfo.dwReceiveUserID = userdata.dwUserID;
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_GET_FRIEND_ADD_REQUEST, cbuf, cbuf.Length);
				}
					break;
                case Type.MISSION_HANDLE_FRIEND_ADD_REQUEST: {
					CMD_GL_HandleFriendAddRequest kNetInfo = new CMD_GL_HandleFriendAddRequest();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();

					// The roles are reversed from the original request: the requester is the
					// sender and the local user is the receiver.
					kNetInfo.dwSendUserID = m_dwSendUserID;
					kNetInfo.dwReceiveUserID = userdata.dwUserID;
					kNetInfo.cbAgreed = (byte)(m_bAgreeFriendAddRequest ? 1 : 0);
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_HANDLE_FRIEND_ADD_REQUEST, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_GET_FRIEND_SHIP_INFO: {
					CMD_GL_GetFriendShipInfo kNetInfo = new CMD_GL_GetFriendShipInfo();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();
					kNetInfo.dwUserID = userdata.dwUserID;
					
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_GET_FRIEND_SHIP, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_FRIEND_PLAY_TOGETHER_REQUEST: {
					CMD_GL_FriendPlayTogetherRequest kNetInfo = new CMD_GL_FriendPlayTogetherRequest();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();
					kNetInfo.dwSendUserID = userdata.dwUserID;
					kNetInfo.dwReceiveUserID = m_dwFriendUserIDOfRequestPlayTogether;
					
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_FRIEND_PLAY_TOGETHER, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_HANDLE_FRIEND_PLAY_TOGETHER_REQUEST: {
					CMD_GL_HandleFriendPlayTogetherRequest kNetInfo = new CMD_GL_HandleFriendPlayTogetherRequest();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();
					// Same reversal as for add requests: the inviter is the sender, the local user
					// is the receiver, and agreement is 1 or 0.
					kNetInfo.dwSendUserID = m_dwSendUserIDOfHandlePlayTogether;
					kNetInfo.dwReceiveUserID = userdata.dwUserID;
					kNetInfo.cbAgreed = (byte)(m_bAgreeOfHandlePlayTogether ? 1 : 0);
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_HANDLE_FRIEND_PLAY_TOGETHER, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_START_FRIEND_PLAY_TOGETHER: {
					CMD_GL_StartFriendPlayTogether kNetInfo = new CMD_GL_StartFriendPlayTogether();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();
					kNetInfo.dwSendUserID = userdata.dwUserID;
					kNetInfo.dwReceiveUserID = m_dwReceiveUserIDOfStartPlayTogether;
					kNetInfo.dwRoomNum = m_dwRoomNumOfStartPlayTogether;
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_START_FRIEND_PLAY_TOGETHER, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_DIANZAN_FRIEND: {
					CMD_GL_DianZanFriend kNetInfo = new CMD_GL_DianZanFriend();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();
					kNetInfo.dwSendUserID = userdata.dwUserID;
					kNetInfo.dwReceiveUserID = m_dwReceiveUserIDOfDianZan;
                    kNetInfo.cbUpDown = m_cbUpDownOfDianZan;
					kNetInfo.cbIsMVPDianZan = (byte)(m_bIsMVPDianZan ? 1 : 0);
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_DIANZAN_FRIEND, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_REMOVE_FRIEND: {
					CMD_GL_RemoveFriend kNetInfo = new CMD_GL_RemoveFriend();
					GlobalUserInfo ui = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = ui.GetGlobalUserData();
					kNetInfo.dwSendUserID = userdata.dwUserID;
					kNetInfo.dwFriendUserIDOfRemoved = m_dwFriendUserIDOfRemoved;
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_REMOVE_FRIEND, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_SEARCH_USER_BY_ID: {
					CMD_GL_SearchUserByID kNetInfo = new CMD_GL_SearchUserByID();
					kNetInfo.dwSearchUserID = m_dwSearchUserID;
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_SEARCH_USER_BY_ID, cbuf, cbuf.Length);
				}
					break;
				case Type.MISSION_SEARCH_USER_BY_NICKNAME: {
					CMD_GL_SearchUserByNickName kNetInfo = new CMD_GL_SearchUserByNickName();
					kNetInfo.Init();

					byte[] nameBuffer = System.Text.Encoding.UTF8.GetBytes(m_strSearchUserNickName);
					// The copy stops at the packet field's length. For example, a 40-byte UTF-8
					// name into a 32-byte field keeps only the first 32 bytes; a shorter name
					// leaves the rest as Init set it.
					System.Buffer.BlockCopy( nameBuffer, 0, kNetInfo.szNickName, 0, Math.Min(nameBuffer.Length, kNetInfo.szNickName.Length));
					byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
					send(PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_SEARCH_USER_BY_NICKNAME, cbuf, cbuf.Length);
				}
				break;
			}
		}	
		
		/// <summary>
		/// Only logs the close; no cached state is reset when the socket shuts.
		/// </summary>
		public override void onEventTCPSocketShut() 
		{
			Debug.LogError("CGPLobbyMission onEventTCPSocketShut");
		}
		
		/// <summary>
		/// Only logs the exception message; the pending mission stays as it was.
		/// </summary>
		public override void onEventTCPSocketError(Exception errorCode) {
			Debug.LogError("CGPLobbyMission exception: " + errorCode.Message);
		}
		
		/// <summary>
		/// Returns false for any main command other than MDM_GL_LOBBY and for any sub-command not
		/// listed. Otherwise it returns the handler's result, which is false only when a size or
		/// receiver check fails.
		/// </summary>
		public override bool onEventTCPSocketRead(int main, int sub, byte[] data, int dataSize) {
			if(main != PlazaCmd.MDM_GL_LOBBY)
				return false;

			switch(sub)
			{
				case PlazaCmd.SUB_GL_CHAT:
				{ //大厅聊天
					return onSubGPLobbyChat(data, dataSize);
				}
				case PlazaCmd.SUB_GL_EXPRESSION:
				{ //大厅表情
					return onSubGPLobbyChatExpression(data, dataSize);
				}
				case PlazaCmd.SUB_GL_FRIEND_CHAT:
				{ //好友聊天
					return onSubGLFriendChat(data, dataSize);
				}
				case PlazaCmd.SUB_GL_FRIEND_EXPRESSION:
				{ //好友表情
					return onSubGLFriendChatExpression(data, dataSize);
				}
				case PlazaCmd.SUB_GL_FRIEND_ADD_REQUEST_RESULT:
				{ //加好友申请
					return onSubGLFriendAddRequestResult(data, dataSize);
				}
				case PlazaCmd.SUB_GL_GET_FRIEND_ADD_REQUEST_RESULT:
				{ //获取收到的加好友申请
					return onSubGLGetFriendAddRequestInfoResult(data, dataSize);
				}
				case PlazaCmd.SUB_GL_HANDLE_FRIEND_ADD_REQUEST_RESULT:
				{ //处理加好友申请
					return onSubGLHandleFriendAddRequestResult(data, dataSize);
				}
				case PlazaCmd.SUB_GL_GET_FRIEND_SHIP_RESULT:
				{ //请求好友列表
					return onSubGLGetFriendShipInfoResult(data, dataSize);
				}
				case PlazaCmd.SUB_GL_FRIEND_PLAY_TOGETHER:
				{ //约战申请
					return onSubGLFriendPlayTogetherRequest(data, dataSize);
				}
				case PlazaCmd.SUB_GL_HANDLE_FRIEND_PLAY_TOGETHER:
                { //处理约战
					return onSubGLHandleFriendPlayTogetherRequest(data, dataSize);
				}
				case PlazaCmd.SUB_GL_START_FRIEND_PLAY_TOGETHER:
				{ //开始约战
					return onSubGLStartFriendPlayTogether(data, dataSize);
				}
				case PlazaCmd.SUB_GL_DIANZAN_FRIEND_RESULT:
				{ //好友点赞
					return onSubGLDianZanFriendResult(data, dataSize);
				}
				case PlazaCmd.SUB_GL_REMOVE_FRIEND_RESULT:
				{ //删除好友
					return onSubGLRemoveFriendResult(data, dataSize);
				}
				case PlazaCmd.SUB_GL_SEARCH_USER_RESULT:
				{ //搜索用户
					return onSubGLSearchUserResult(data, dataSize);
				}
				// Sub-command 256 has no named constant here and goes to the kick-out handler.
				case 256:
				{ //踢出用户
					return onSubGLKickoutUser(data, dataSize);
				}
			}
			return false;
		}		
		//大厅聊天
		bool onSubGPLobbyChat(byte[] data, int size) 
		{
			// The lobby chat and expression handlers call the chat system directly rather than
			// through Loom, and they drop the message when no chat system is attached.
			CMD_GP_CHAT chat = new CMD_GP_CHAT();
			chat.UnpackData(data, size);

			if (mLobbyChatSystem != null){
				mLobbyChatSystem.onSubGPLobbyChat(chat);
			}
			return true;
		}
		//大厅表情
		bool onSubGPLobbyChatExpression(byte[] data, int size) 
		{
			CMD_GP_EXPRESSION expression = new CMD_GP_EXPRESSION();
			expression.UnpackData(data, size);
			if (mLobbyChatSystem != null){
				mLobbyChatSystem.onSubGPLobbyExpression(expression);
			}
			return true;
		}
		//好友聊天
		bool onSubGLFriendChat(byte[] data, int size) {
			// UnpackData's result flags that the addressee was offline. If that friend is cached,
			// its state becomes 1 (Offline) and the list is redrawn on the main thread. The
			// message itself is forwarded in either case, with the flag, directly rather than
			// through Loom.
			CMD_GL_FriendChat chat = new CMD_GL_FriendChat();
			bool bIsUserOfSendToOffline = chat.UnpackData(data, size);
			if (bIsUserOfSendToOffline) 
			{
				if (m_listFriendShipInfo.ContainsKey(chat.dwToUserID))
				{
					m_listFriendShipInfo[chat.dwToUserID].cbUserState = 1;

					Loom.QueueOnMainThread(() => {
						if (mLobbyFriendSystem != null)
						{
							mLobbyFriendSystem.ShowFriendShipInfoList();
						}
					});
				}
			}

			if (mLobbyFriendSystem != null){
				mLobbyFriendSystem.onSubGLFriendChat(chat, bIsUserOfSendToOffline);
			}
			return true;
		}
		//好友表情
		bool onSubGLFriendChatExpression(byte[] data, int size) {
			// Same offline handling as onSubGLFriendChat, for expression messages.
			CMD_GL_FriendChatExpression chat = new CMD_GL_FriendChatExpression();
			bool bIsUserOfSendToOffline = chat.UnpackData(data, size);
			if (bIsUserOfSendToOffline) 
			{
				if (m_listFriendShipInfo.ContainsKey(chat.dwToUserID))
				{
					m_listFriendShipInfo[chat.dwToUserID].cbUserState = 1;

					Loom.QueueOnMainThread(() => {
						if (mLobbyFriendSystem != null)
						{
							mLobbyFriendSystem.ShowFriendShipInfoList();
						}
					});
				}
			}

			if (mLobbyFriendSystem != null){
				mLobbyFriendSystem.onSubGLFriendChatExpression(chat, bIsUserOfSendToOffline);
			}
			return true;
		}
		//加好友申请结果
		bool onSubGLFriendAddRequestResult(byte[] data, int size) 
        {
            // The bytes are converted before the size is checked, and the check subtracts the
            // describe array's length. This admits packets cut short inside that string. For
            // example, a 150-byte struct with a 128-element string accepts any packet of 22 bytes
            // or more.
            CMD_GL_FriendAddRequestResult pNetInfo = (CMD_GL_FriendAddRequestResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_FriendAddRequestResult));
			if (size < System.Runtime.InteropServices.Marshal.SizeOf(typeof(CMD_GL_FriendAddRequestResult)) - pNetInfo.szDescribeString.Length) return false;
			string strDescribe = GlobalUserInfo.GBToUtf8(pNetInfo.szDescribeString);
			Debug.LogError("onSubGLFriendAddRequestResult: strDescribe ="+strDescribe);
			GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
			tagGlobalUserData userdata = kInfo.GetGlobalUserData();

			// When the local user sent the request, the server's description is shown whatever the
			// result code. When someone else sent it, only code 0 produces a notice.
			if (pNetInfo.dwSendUserID == userdata.dwUserID)
			{
				GameSceneUIHandler.ShowLog(strDescribe, 3.0f);
			}
			else
			{
				if (pNetInfo.lResultCode == 0)
				{
					string strInfo = string.Format("收到来自玩家{0}的好友请求", pNetInfo.dwSendUserID);
					GameSceneUIHandler.ShowLog(strInfo, 3.0f);

					Loom.QueueOnMainThread(() => {
						if(HNGameManager.GetInstance != null)
						{
							HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_RECEIVE_ADD_FRIEND);
						}

						// Inside the main-thread callback, an open request window fetches the list
						// again; otherwise only the red dot is turned on.
						if (mLobbyFriendSystem != null)
						{
							//被添加成了好友则可刷新一下请求列表
							if (mLobbyFriendSystem.IsInFriendRequestWindow())
							{
								sendGetFriendAddRequestList();
							}
							else
							{
								mLobbyFriendSystem.ShowRedPointOfFriendAddRequestListWin(true);
							}
						}
					});

                }
			}

			return true;
		}
		//获取收到的加好友申请的结果
		bool onSubGLGetFriendAddRequestInfoResult(byte[] data, int size) 
		{
			// The result's lists are parallel: index i of kUserID matches index i of every other
			// list.
			CMD_GP_GetFriendAddRequestInfoResult pNetInfo = new CMD_GP_GetFriendAddRequestInfoResult();
			pNetInfo.StreamValue(data, size);

			Debug.LogError("onSubGLGetFriendAddRequestInfoResult:");
			//保存申请列表到本地，方便查找
			m_listFriendAddRequestToMe.Clear();
			// The dictionary is emptied first, so requests no longer reported disappear. A
			// repeated user ID keeps its last entry.
			for (int i = 0; i < pNetInfo.kUserID.Count; ++i)
			{
				Debug.LogError("      "+pNetInfo.kUserID[i]+", "+ pNetInfo.kNickName[i]);
				FriendAddRequestItemInfo info = new FriendAddRequestItemInfo();
				info.wHeadIndex = pNetInfo.kHeadIndex[i];
				info.cbCurLevel = pNetInfo.kCurLevel[i];
				info.cbGender = pNetInfo.kGender[i];
				info.strNickName = pNetInfo.kNickName[i];
				m_listFriendAddRequestToMe[(uint)pNetInfo.kUserID[i]] = info;
			}

			//显示列表
			Loom.QueueOnMainThread(()=>{
				// Two nested main-thread queues; the inner call also hands 0.3f to Loom. Zero
				// entries turns the red dot off, and any entry turns it on.
				Loom.QueueOnMainThread(()=>{
					if (mLobbyFriendSystem != null)
					{
						if (pNetInfo.kUserID.Count > 0)
						{
							mLobbyFriendSystem.ShowRedPointOfFriendAddRequestListWin(true);
						}
						else
						{
							mLobbyFriendSystem.ShowRedPointOfFriendAddRequestListWin(false);
						}
						mLobbyFriendSystem.ShowFriendAddRequestList(pNetInfo);
					}
				},0.3f);
			});

			return true;
		}

		//处理加好友申请结果
		bool onSubGLHandleFriendAddRequestResult(byte[] data, int size)
		{
			CMD_GL_HandleFriendAddRequestResult pNetInfo = new CMD_GL_HandleFriendAddRequestResult();
			pNetInfo.StreamValue(data, size);
			Debug.LogError("onSubGLHandleFriendAddRequestResult: strDescribe ="+pNetInfo.strDescribeString);

			// The local user is the receiver when this confirms their own answer to someone's
			// request. Otherwise the local user was the requester and the other side has answered.
			if (pNetInfo.dwReceiveUserID == GlobalUserInfo.getUserID())
			{
				if (pNetInfo.cbAgreed == 1)
				{
					//新增结果到好友列表中
					if (m_listFriendShipInfo.ContainsKey((uint)pNetInfo.dwSendUserID)==false)
					{
						// An entry is added only when absent, with state 0 (Free) and the stats
						// from the result. An existing entry is left unchanged and only logged.
						FriendShipItemInfo info = new FriendShipItemInfo();
						info.wHeadIndex = pNetInfo.wHeadIndex;				//头像索引
						info.cbCurLevel = pNetInfo.cbCurLevel;					//当前等级
						info.dwLoveLiness = pNetInfo.dwLoveLiness;			//好友度
						info.cbGender = pNetInfo.cbGender;					//用户性别
						info.cbUserState = 0;				//用户状态
						info.strNickName = pNetInfo.strNickName;				//用户昵称
						info.dwTotalPlayCount = pNetInfo.dwTotalPlayCount;			//累计打牌局数
						info.dwWinCount = pNetInfo.dwWinCount;					//累计赢牌局数
						info.dwPlayTimeCount = pNetInfo.dwPlayTimeCount;	            //累计打牌时长

						m_listFriendShipInfo[(uint)pNetInfo.dwSendUserID] = info;

						Loom.QueueOnMainThread(()=>{
							if (mLobbyFriendSystem != null)
							{
								mLobbyFriendSystem.ShowFriendShipInfoList();
							}
							else
							{
								Debug.LogError("onSubGLHandleFriendAddRequestResult: mLobbyFriendSystem==null");
							}
						});
						
					}
					else
					{
						Debug.LogError("onSubGLHandleFriendAddRequestResult: error: m_listFriendShipInfo.ContainsKey(pNetInfo.dwSendUserID)");
					}
				}
			}
			else
			{
				//对方同意加好友，则刷新好友列表
				if (pNetInfo.cbAgreed == 1)
				{
					// On acceptance the sound plays, and the friend list is requested again only
					// if the friend window is open; a refusal does nothing here.
					Loom.QueueOnMainThread(()=>{
						if(HNGameManager.GetInstance != null)
						{
							HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_APPLY_ADD_FRIEND);
						}
						if (mLobbyFriendSystem != null)
						{
							if (mLobbyFriendSystem.IsInFriendWindow())
							{
								sendGetFriendShipInfo();
							}
						}
					});
				}
			}

			return true;
		}

		//获取好友列表
		bool onSubGLGetFriendShipInfoResult(byte[] data, int size)
		{
			CMD_GL_GetFriendShipInfoResult pNetInfo = new CMD_GL_GetFriendShipInfoResult();
			pNetInfo.StreamValue(data, size);

			// Marks the list as received and replaces the cache completely; the UserState cast
			// below is used only for the log line.
			m_bGotFriendShipList = true;
			m_listFriendShipInfo.Clear();

			Debug.LogError("onSubGLGetFriendShipInfoResult:");
			for (int i = 0; i < pNetInfo.kUserID.Count; ++i)
			{
				UserState eUserState = (UserState)pNetInfo.kUserState[i];
				Debug.LogError("      "+pNetInfo.kUserID[i]+", "+ pNetInfo.kNickName[i]+", "+ eUserState);
				FriendShipItemInfo info = new FriendShipItemInfo();
				info.wHeadIndex = pNetInfo.kHeadIndex[i];				//头像索引
				info.cbCurLevel = pNetInfo.kCurLevel[i];					//当前等级
				info.dwLoveLiness = pNetInfo.kLoveLiness[i];			//好友度
				info.cbGender = pNetInfo.kGender[i];					//用户性别
				info.cbUserState = pNetInfo.kUserState[i];				//用户状态
				info.strNickName = pNetInfo.kNickName[i];				//用户昵称
				info.dwTotalPlayCount = pNetInfo.kTotalPlayCount[i];			//累计打牌局数
				info.dwWinCount = pNetInfo.kWinCount[i];					//累计赢牌局数
				info.dwPlayTimeCount = pNetInfo.kPlayTimeCount[i];	            //累计打牌时长
				m_listFriendShipInfo[(uint)pNetInfo.kUserID[i]] = info;
			}

			// Nested main-thread queues, as in the request-list handler; a missing friend system
			// is only logged.
			Loom.QueueOnMainThread(()=>{
				Loom.QueueOnMainThread(()=>{
					if (mLobbyFriendSystem != null)
					{
						mLobbyFriendSystem.ShowFriendShipInfoList();
					}
					else
					{
						Debug.LogError("onSubGLGetFriendShipInfoResult: mLobbyFriendSystem==null");
					}
				},0.3f);
			});

			return true;
		}

		#region 约战相关回调
        //好友约战申请
		bool onSubGLFriendPlayTogetherRequest(byte[] data, int size)
		{
			// Requires an exact size match, unlike the result handlers, and rejects an invitation
			// whose receiver is not the local user.
			CMD_GL_FriendPlayTogetherRequest pNetInfo = (CMD_GL_FriendPlayTogetherRequest)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_FriendPlayTogetherRequest));
			if (size != System.Runtime.InteropServices.Marshal.SizeOf(typeof(CMD_GL_FriendPlayTogetherRequest)))
			{
				Debug.LogError("CGPLobbyMission:onSubGLFriendPlayTogetherRequest: incorrect size");
				return false;
			}

			Debug.LogError("onSubGLFriendPlayTogetherRequest:收到来自"+pNetInfo.dwSendUserID+"的约战申请");
			GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
			tagGlobalUserData userdata = kInfo.GetGlobalUserData();
			if (userdata.dwUserID != pNetInfo.dwReceiveUserID)
			{
				Debug.LogError("CGPLobbyMission:onSubGLFriendPlayTogetherRequest:该约战申请不是发给我的！");
				return false;
			}

			//保存ID
			m_dwFriendUserIDOfRequestPlayTogether = pNetInfo.dwSendUserID;
			// The stored partner was just overwritten with this inviter, so a later accept or
			// cancel answers this invitation.
			Loom.QueueOnMainThread(()=>{
				if (mLobbyFriendSystem != null)
				{
					mLobbyFriendSystem.OnReceiveFriendPlayTogetherRequest(pNetInfo);
				}
				else
				{
					Debug.LogError("onSubGLGetFriendShipInfoResult: mLobbyFriendSystem==null");
				}
			});

			return true;
		}

		/// <summary>
		/// Sends a refusal to the stored partner, then zeroes it. The send stores the ID in its own
		/// field first, so reversing these two lines would send 0.
		/// </summary>
		public void CancelFriendPlayTogether()
		{
			sendHandleFriendPlayTogetherRequest(m_dwFriendUserIDOfRequestPlayTogether, false);
			m_dwFriendUserIDOfRequestPlayTogether = 0;
		}

		/// <summary>
		/// True after CancelFriendPlayTogether, or before any invitation was sent or received.
		/// </summary>
		public bool IsPlayTogetherCanceled()
		{
			return m_dwFriendUserIDOfRequestPlayTogether == 0;
		}

		/// <summary>
		/// Reads only the static flag, which this class never changes.
		/// </summary>
		public bool IsPlayTogetherStarted()
		{
			return m_dwFriendUserIDOfPlayTogether != 0;
		}

		//处理好友约战申请
		bool onSubGLHandleFriendPlayTogetherRequest(byte[] data, int size)
		{
			CMD_GL_HandleFriendPlayTogetherRequest pNetInfo = (CMD_GL_HandleFriendPlayTogetherRequest)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_HandleFriendPlayTogetherRequest));
			if (size != System.Runtime.InteropServices.Marshal.SizeOf(typeof(CMD_GL_HandleFriendPlayTogetherRequest)))
			{
				Debug.LogError("CGPLobbyMission:onSubGLHandleFriendPlayTogetherRequest: incorrect size");
				return false;
			}

			// cbAgreed 0 selects the refusal text; any other value selects the acceptance text.
			string sMessage = string.Empty;
			if(pNetInfo.cbAgreed == 0) {
				sMessage = "拒绝了";		
			}else {
				sMessage = "同意了";
			}
			Debug.LogError("玩家"+pNetInfo.dwReceiveUserID+sMessage+"约战");

			// If the answering player is a cached friend, a local chat line naming them is built
			// as if from the local user and delivered directly, before the queued UI callback.
			if (mLobbyFriendSystem != null){
				CMD_GL_FriendChat chat = new CMD_GL_FriendChat();
				if (m_listFriendShipInfo.ContainsKey(pNetInfo.dwReceiveUserID))
				{
					GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = kInfo.GetGlobalUserData();
					FriendShipItemInfo shipInfo = m_listFriendShipInfo[pNetInfo.dwReceiveUserID];
					chat.dwUserID = userdata.dwUserID;
					chat.wHeadIndex = userdata.wHeadPicIdx;
					chat.dwToUserID = pNetInfo.dwReceiveUserID;
					chat.strNickName = GlobalUserInfo.GBToUtf8(userdata.szNickName);
					chat.strChatData = string.Format("<color=red>消息:</color> 玩家 {0} {1}约战", shipInfo.strNickName, sMessage);
					mLobbyFriendSystem.onSubGLFriendChat(chat, false);
				}
			}

			Loom.QueueOnMainThread(()=>{
				if (mLobbyFriendSystem != null)
				{
					mLobbyFriendSystem.OnReceiveHandleFriendPlayTogetherRequest(pNetInfo);
				}
				else
				{
					Debug.LogError("onSubGLGetFriendShipInfoResult: mLobbyFriendSystem==null");
				}
			});

            //如果申请者收到了对方同意 匹配房间	
            if (pNetInfo.cbAgreed == 1 && m_dwFriendUserIDOfRequestPlayTogether != 0)
            {
                // Matchmaking starts only on acceptance while
                // m_dwFriendUserIDOfRequestPlayTogether is non-zero, so a canceled invitation does
                // not join. The join is keyed by the answering player's ID and also shows loading,
                // clears playAgain and logs an analytics event.
                Loom.QueueOnMainThread(() =>
                {
                    if (HNGameManager.GetInstance != null)
                    {
						Debug.LogError("发起者匹配约战房间!");
						HNGameManager.GetInstance.SetLoading(true);
						HNGameManager.GetInstance.playAgain = false;
                        HNGameManager.GetInstance.JoinPublic_MJ(pNetInfo.dwReceiveUserID);
                        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_TEAM_COMPLETE);
                        Umeng.Analytics.Event("FriendPlay", "2人");
                    }
                });
            }
			return true;
		}

		//开始约战
		bool onSubGLStartFriendPlayTogether(byte[] data, int size)
		{
			// Exact size check first, then an optional chat notice when the starter is a cached
			// friend, then the room join on the main thread.
			CMD_GL_StartFriendPlayTogether pNetInfo = (CMD_GL_StartFriendPlayTogether)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_StartFriendPlayTogether));
			if (size != System.Runtime.InteropServices.Marshal.SizeOf(typeof(CMD_GL_StartFriendPlayTogether)))
			{
				Debug.LogError("CGPLobbyMission:onSubGLStartFriendPlayTogether: incorrect size");
				return false;
			}
			Debug.LogError("onSubGLStartFriendPlayTogether:收到来自"+pNetInfo.dwSendUserID+"的约战开始消息");
			if (mLobbyFriendSystem != null){
				CMD_GL_FriendChat chat = new CMD_GL_FriendChat();
				if (m_listFriendShipInfo.ContainsKey(pNetInfo.dwSendUserID))
				{
					GlobalUserInfo kInfo = GlobalUserInfo.GetInstance();
					tagGlobalUserData userdata = kInfo.GetGlobalUserData();
					FriendShipItemInfo shipInfo = m_listFriendShipInfo[pNetInfo.dwSendUserID];
					chat.dwUserID = userdata.dwUserID;
					chat.wHeadIndex = userdata.wHeadPicIdx;
					chat.dwToUserID = pNetInfo.dwSendUserID;
					chat.strNickName = GlobalUserInfo.GBToUtf8(userdata.szNickName);
					chat.strChatData = string.Format("<color=red>消息:</color> 玩家 {0} 开始了组队战", shipInfo.strNickName);
					mLobbyFriendSystem.onSubGLFriendChat(chat, false);
				}
			}

			Loom.QueueOnMainThread(()=>{
				if(HNGameManager.GetInstance != null)
				{
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_TEAM_COMPLETE);

					// dwRoomNum is cast to int, so room numbers above 2147483647 become negative.
					HNGameManager.GetInstance.JoinRoom((int)pNetInfo.dwRoomNum, pNetInfo.dwSendUserID);
				}
			});
			return true;
		}
		#endregion

		//好友点赞
		bool onSubGLDianZanFriendResult(byte[] data, int size)
		{
			// Same partial-size rule as the add-request result: the describe string may be
			// truncated.
			CMD_GL_DianZanFriendResult pNetInfo = (CMD_GL_DianZanFriendResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_DianZanFriendResult));
			if (size < System.Runtime.InteropServices.Marshal.SizeOf(typeof(CMD_GL_DianZanFriendResult)) - pNetInfo.szDescribeString.Length)
			{
				Debug.LogError("CGPLobbyMission:onSubGLDianZanFriendResult: incorrect size");
				return false;
			}
			string strDescribe = GlobalUserInfo.GBToUtf8(pNetInfo.szDescribeString);
			Debug.LogError("onSubGLDianZanFriendResult: strDescribe ="+strDescribe);
			// Code 0 updates the cached loveliness, narrowed from uint to int, and the UI, but
			// only when the receiver is cached. Any other code shows the server's description.
			if (pNetInfo.lResultCode == 0)
			{
				if (m_listFriendShipInfo.ContainsKey(pNetInfo.dwReceiveUserID))
				{
					m_listFriendShipInfo[pNetInfo.dwReceiveUserID].dwLoveLiness = (int)pNetInfo.dwLoveLiness;

					Loom.QueueOnMainThread(()=>{
						if (mLobbyFriendSystem != null)
						{
							mLobbyFriendSystem.UpdateLovelinessOfCurFriendInfo(pNetInfo.dwLoveLiness);
						}
					});
				}

            }
			else
			{
				GameSceneUIHandler.ShowLog(strDescribe, 3.0f);
			}
			return true;
		}

		//删除结果
		bool onSubGLRemoveFriendResult(byte[] data, int size)
		{
			// Same partial-size rule as the other result handlers.
			CMD_GL_RemoveFriendResult pNetInfo = (CMD_GL_RemoveFriendResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_RemoveFriendResult));
			if (size < System.Runtime.InteropServices.Marshal.SizeOf(typeof(CMD_GL_RemoveFriendResult)) - pNetInfo.szDescribeString.Length)
			{
				Debug.LogError("CGPLobbyMission:onSubGLRemoveFriendResult: incorrect size");
				return false;
			}
			string strDescribe = GlobalUserInfo.GBToUtf8(pNetInfo.szDescribeString);
			Debug.LogError("onSubGLRemoveFriendResult: strDescribe ="+strDescribe);
			// When the local user removed the friend, the cache entry and chat are removed and the
			// list is redrawn. When someone removed the local user, the list is fetched again only
			// if the friend window is open, and that sender's chat is cleared either way.
			if (pNetInfo.dwSendUserID == GlobalUserInfo.getUserID())
			{
				//改变本地数据结构，刷新好友列表界面
				if (m_listFriendShipInfo.ContainsKey(pNetInfo.dwFriendUserIDOfRemoved))
				{
					// Removal happens only when the ID is cached; otherwise nothing is redrawn.
					m_listFriendShipInfo.Remove(pNetInfo.dwFriendUserIDOfRemoved);

					Loom.QueueOnMainThread(()=>{
						if (mLobbyFriendSystem != null)
						{
							mLobbyFriendSystem.ShowFriendShipInfoList();
							//删除聊天信息
							mLobbyFriendSystem.RemoveFriendChat(pNetInfo.dwFriendUserIDOfRemoved);
						}
					});
				}
			}
			else 
			{
				//通知对方：
				Loom.QueueOnMainThread(()=>{
					if (mLobbyFriendSystem != null)
					{
						if (mLobbyFriendSystem.IsInFriendWindow())
						{
							sendGetFriendShipInfo();
						}
						//删除聊天信息
						mLobbyFriendSystem.RemoveFriendChat(pNetInfo.dwSendUserID);
					}
				});
			}
			return true;
		}

		//搜索用户ID搜索结果
		bool onSubGLSearchUserResult(byte[] data, int size)
		{
			// Search results are not cached here; the whole result object goes to the UI.
			CMD_GL_SearchUserResult pNetInfo = new CMD_GL_SearchUserResult();
			pNetInfo.StreamValue(data, size);

			Debug.LogError("onSubGLSearchUserResult:");
			for (int i = 0; i < pNetInfo.kUserID.Count; ++i)
			{
				Debug.LogError("      "+pNetInfo.kUserID[i]+", "+ pNetInfo.kNickName[i]);
			}

			Loom.QueueOnMainThread(()=>{
				if (mLobbyFriendSystem != null){
					mLobbyFriendSystem.ShowSearchUserResultList(pNetInfo);
				}
			});
			return true;
		}

		bool onSubGLKickoutUser(byte[] data, int size)
		{
			Debug.LogError("onSubGLKickoutUser!");

			//退出APP
			Loom.QueueOnMainThread(()=>{
				// The payload is ignored: any packet with this sub-command quits the application
				// on the main thread.
				Application.Quit();
			});

			return true;
		}
	}
}
