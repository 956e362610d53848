using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 处理加好友申请
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_HandleFriendAddRequest
	{
		public UInt32 dwSendUserID; //申请者 I D
		public UInt32 dwReceiveUserID; //处理者 I D
		public Byte cbAgreed; //1 同意 0 拒绝
	};
}
