using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 处理约战申请 (the server hands it on to dwSendUserID only)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GL_HandleFriendPlayTogetherRequest
	{
		public UInt32 dwSendUserID; //申请者 I D
		public UInt32 dwReceiveUserID; //处理者 I D
		public Byte cbAgreed; //1 同意 0 拒绝
	};
}
