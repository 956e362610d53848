using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 开始约战
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_StartFriendPlayTogether
	{
		public UInt32 dwSendUserID; //房主 I D
		public UInt32 dwReceiveUserID; //好友 I D
		public UInt32 dwRoomNum; //房间号
	};
}
