using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 约战申请
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GL_FriendPlayTogetherRequest
	{
		public UInt32 dwSendUserID; //申请者 I D
		public UInt32 dwReceiveUserID; //被邀请者 I D
	};
}
