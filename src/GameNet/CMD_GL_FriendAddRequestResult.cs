using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 加好友申请结果 (to the sender and the receiver; the description may be cut short)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_FriendAddRequestResult
	{
		public UInt32 lResultCode; //0 成功
		public UInt32 dwSendUserID; //申请者 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //描述消息
	};
}
