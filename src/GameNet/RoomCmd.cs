namespace GameNet
{
	/// <summary>
	/// 房间命令 (the room server's main and sub ids, for the game and the servers stand-in alike). A create or a join
	/// is answered with SUB_GR_LOGON_SUCCESS (the players now in the room, the newcomer last) or SUB_GR_LOGON_ERROR;
	/// a create's room number comes first (SUB_GR_CREATE_PRIVATE_SUCESS).
	/// </summary>
	public static class RoomCmd
	{
		public const int MDM_GR_LOGON = 1; //房间登录
		public const int SUB_GR_LOGON_SUCCESS = 100; //进入房间 CMD_GR_LogonSuccess
		public const int SUB_GR_LOGON_ERROR = 101; //进入失败 CMD_GR_LogonError

		public const int MDM_GR_PRIVATE = 2; //房间
		public const int SUB_GR_CREATE_PRIVATE = 1; //创建房间 CMD_GR_Create_Private (no friend: the public match's open room)
		public const int SUB_GR_CREATE_PRIVATE_SUCESS = 2; //创建成功 CMD_GR_Create_Private_Sucess
		public const int SUB_GR_JOIN_PRIVATE = 3; //加入房间 CMD_GR_Join_Private
		public const int SUB_GR_FRIEND_PLAY_SENDER_READY = 4; //好友已进入 CMD_GR_Friend_Play_Sender_Ready, to the room's creator

		public const int MDM_GR_TEAM_CHAT = 3; //队伍聊天, to every player of the room's team (the room's players), the sender too
		public const int SUB_GR_TEAM_CHAT = 1; //CMD_GP_CHAT
		public const int SUB_GR_TEAM_EXPRESSION = 2; //CMD_GP_EXPRESSION
	}
}
