using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 获取收到的加好友申请
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_GetFriendAddRequestInfo
	{
		public UInt32 dwReceiveUserID; //接收者 I D
	};
}
