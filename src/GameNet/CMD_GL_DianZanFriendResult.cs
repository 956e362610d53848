using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 好友点赞结果 (the description may be cut short)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_DianZanFriendResult
	{
		public UInt32 lResultCode; //0 成功
		public UInt32 dwReceiveUserID; //被点赞者 I D
		public UInt32 dwLoveLiness; //被点赞者的人气 (总数)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //描述消息
	};
}
