using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 删除好友结果 (to both users; the description may be cut short)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_RemoveFriendResult
	{
		public UInt32 dwSendUserID; //用户 I D
		public UInt32 dwFriendUserIDOfRemoved; //被删除的好友 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //描述消息
	};
}
