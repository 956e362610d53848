namespace GameNet
{
	/// <summary>
	/// 广场命令 (the plaza's main and sub ids, for the game and the servers stand-in alike)
	/// </summary>
	public static class PlazaCmd
	{
		public const int MDM_GP_LOGON = 1; //广场登录
		public const int SUB_GP_LOGON_GAMEID = 1; //ID 登录 CMD_GP_LogonByUserID
		public const int SUB_GP_VISITOR_LOGON = 5; //游客登录 CMD_GP_VisitorLogon
		public const int SUB_GP_PLAZA_VERSION = 10; //版本检测 CMD_GP_PlazaVersion; the answer is one byte, a PlazaVersionCheckResul
		public const int SUB_GP_LOGON_SUCCESS = 100; //登录成功 CMD_GP_LogonSuccess
		public const int SUB_GP_OPERATE_FAILURE = 101; //操作失败 CMD_GP_OperateFailure
		public const int SUB_GP_SPECIAL_FAVORABLE = 102; //特惠礼包 serverSpecialFavorableInfo[], before the logon success

		public const int MDM_GP_USER_SERVICE = 3; //用户服务
		public const int SUB_GP_QUERY_OR_UPDATE_SAWAD_INFO = 6; //看广告信息 CMD_GP_QueryOrUpdateSawADInfo, answer CMD_GP_QueryOrUpdateSawADInfoResult
		public const int SUB_GP_USER_AWARD = 7; //领取奖励 CMD_GP_UserAward, answer CMD_GP_UserAwardResult
		public const int SUB_GP_QUERY_NOTICE = 8; //查询公告 CMD_GP_QueryNotice (its key name), answer CMD_GP_PublicNotice

		public const int SUB_GP_QUERY_TOP_PLAYERS_INFO = 40; //排行榜 CMD_GP_QueryTopPlayersInfo, answer CMD_GP_TopPlayersInfoResult
		public const int SUB_GP_QUERY_MAIL = 41; //查询邮件 CMD_GP_QueryMail, answer CMD_GP_QueryMailResult
		public const int SUB_GP_OPERATE_MAIL = 42; //邮件操作 CMD_GP_OperateMail; a Receive is answered with CMD_GP_ReceiveMailAttachmentResult
		//商城和活动奖励 (10-29)
		public const int SUB_GP_QUERY_USER_STORE_ITEM = 10; //收藏查询 CMD_GP_QUERY_USER_STORE_ITEM, answer CMD_GP_QueryUserStoreItemResult
		public const int SUB_GP_SAVE_STORE_SELECT_ITEMS = 11; //保存选择 CMD_GP_SaveStoreSelectItems, no answer
		public const int SUB_GP_BUY_STORE_ITEM = 12; //购买道具 CMD_GP_BuyStoreItem, answer CMD_GP_BuyStoreItemResult
		public const int SUB_GP_QUERY_COMPLETE_DEGREE = 13; //完成度查询 CMD_GP_QueryCompleteDegree, answer CMD_GP_UserCompleteDegreeResult
		public const int SUB_GP_RECEIVE_LEVELUP_AWARD = 14; //升级和充值奖励 CMD_GP_UserAward (award type, row), answer CMD_GP_ReceiveLevelUpAward
		//扭蛋, 图鉴和拼图兑换 (30-39)
		public const int SUB_GP_QUERY_USER_HIDE_MODEL = 30; //图鉴查询 CMD_GP_QUERY_USER_HIDE_MODEL, answer CMD_GP_QueryUserHideModelResult
		public const int SUB_GP_FUSE = 31; //合成 CMD_GP_Fuse, answer CMD_GP_FuseResult
		public const int SUB_GP_OPEN_PACK = 32; //扭蛋 CMD_GP_RequestOpenPack, answer CMD_GP_RequestOpenPackResult
		public const int SUB_GP_EXCHANGE_BY_PUZZLE = 33; //拼图兑换 CMD_GP_ExchangScoreInfo (cbItemID: the row of CollectPuzzleList), answer CMD_GP_ExchangeByPuzzleResult
		//头像和每日任务 (50-59)
		public const int SUB_GP_RECEIVE_TASK_AWARD = 50; //领取任务或活跃度宝箱奖励 CMD_GP_UserAward (UserAwardId.Task, row of listTask), answer CMD_GP_ReceiveTaskAward
		public const int SUB_GP_MODIFY_HEAD_PIC = 51; //更换头像 CMD_GP_ModifyHeadPic, answered with the user's head now

		//娃娃币 (60-69)
		public const int SUB_GP_EXCHANGE_WAWABI = 60; //钻石兑换娃娃币 CMD_GP_ExchangeWaWaBi, answer CMD_GP_ExchangeWaWaBiFinalResult

		//举报
		public const int SUB_GP_UPLOAD_REPORT = 70; //举报 CMD_GP_UploadReport, no answer

		public const int MDM_GL_LOBBY = 10; //大厅
		public const int SUB_GL_LOGIN_USER = 233; //大厅登录 CMD_GL_LoginUser

		// 大厅好友与聊天
		public const int SUB_GL_CHAT = 232; //大厅聊天 CMD_GP_CHAT, to every lobby user
		public const int SUB_GL_FRIEND_ADD_REQUEST = 234; //加好友申请 CMD_GL_FriendAddRequest
		public const int SUB_GL_FRIEND_ADD_REQUEST_RESULT = 235; //CMD_GL_FriendAddRequestResult, to both users
		public const int SUB_GL_GET_FRIEND_ADD_REQUEST = 236; //收到的申请 CMD_GL_GetFriendAddRequestInfo
		public const int SUB_GL_GET_FRIEND_ADD_REQUEST_RESULT = 237; //CMD_GP_GetFriendAddRequestInfoResult
		public const int SUB_GL_HANDLE_FRIEND_ADD_REQUEST = 238; //处理申请 CMD_GL_HandleFriendAddRequest
		public const int SUB_GL_HANDLE_FRIEND_ADD_REQUEST_RESULT = 239; //CMD_GL_HandleFriendAddRequestResult, to both users
		public const int SUB_GL_GET_FRIEND_SHIP = 240; //好友列表 CMD_GL_GetFriendShipInfo
		public const int SUB_GL_GET_FRIEND_SHIP_RESULT = 241; //CMD_GL_GetFriendShipInfoResult
		public const int SUB_GL_FRIEND_CHAT = 242; //好友聊天 CMD_GL_FriendChat, to the friend and back
		public const int SUB_GL_FRIEND_PLAY_TOGETHER = 243; //约战申请 CMD_GL_FriendPlayTogetherRequest, to dwReceiveUserID
		public const int SUB_GL_HANDLE_FRIEND_PLAY_TOGETHER = 244; //处理约战 CMD_GL_HandleFriendPlayTogetherRequest, to dwSendUserID
		public const int SUB_GL_START_FRIEND_PLAY_TOGETHER = 245; //开始约战 CMD_GL_StartFriendPlayTogether, to dwReceiveUserID
		public const int SUB_GL_DIANZAN_FRIEND = 246; //好友点赞 CMD_GL_DianZanFriend
		public const int SUB_GL_DIANZAN_FRIEND_RESULT = 247; //CMD_GL_DianZanFriendResult
		public const int SUB_GL_REMOVE_FRIEND = 248; //删除好友 CMD_GL_RemoveFriend
		public const int SUB_GL_REMOVE_FRIEND_RESULT = 249; //CMD_GL_RemoveFriendResult, to both users
		public const int SUB_GL_USER_STATE = 250; //用户状态 CMD_GL_UserState
		public const int SUB_GL_SEARCH_USER_BY_ID = 251; //CMD_GL_SearchUserByID
		public const int SUB_GL_SEARCH_USER_BY_NICKNAME = 252; //CMD_GL_SearchUserByNickName
		public const int SUB_GL_SEARCH_USER_RESULT = 253; //CMD_GL_SearchUserResult
		public const int SUB_GL_EXPRESSION = 254; //大厅表情 CMD_GP_EXPRESSION, to every lobby user
		public const int SUB_GL_FRIEND_EXPRESSION = 255; //好友表情 CMD_GL_FriendChatExpression, to the friend and back
	}
}
