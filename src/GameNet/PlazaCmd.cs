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

		public const int SUB_GP_QUERY_TOP_PLAYERS_INFO = 40; //排行榜 CMD_GP_QueryTopPlayersInfo, answer CMD_GP_TopPlayersInfoResult
		public const int SUB_GP_QUERY_MAIL = 41; //查询邮件 CMD_GP_QueryMail, answer CMD_GP_QueryMailResult
		public const int SUB_GP_OPERATE_MAIL = 42; //邮件操作 CMD_GP_OperateMail; a Receive is answered with CMD_GP_ReceiveMailAttachmentResult

		//举报
		public const int SUB_GP_UPLOAD_REPORT = 70; //举报 CMD_GP_UploadReport, no answer

		public const int MDM_GL_LOBBY = 10; //大厅 (CGPLobbyMission writes its ids as numbers)
		public const int SUB_GL_LOGIN_USER = 233; //大厅登录 CMD_GL_LoginUser
	}
}
