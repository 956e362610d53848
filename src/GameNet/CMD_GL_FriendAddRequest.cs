using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 加好友申请
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_FriendAddRequest
	{
		public UInt32 dwSendUserID; //申请者 I D
		public UInt32 dwReceiveUserID; //接收者 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassword; //登录密码

		public void Init()
		{
			szPassword = new byte[33];
		}
	};
}
