using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 删除好友
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_RemoveFriend
	{
		public UInt32 dwSendUserID; //用户 I D
		public UInt32 dwFriendUserIDOfRemoved; //被删除的好友 I D
	};
}
