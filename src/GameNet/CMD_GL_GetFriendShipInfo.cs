using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 获取好友列表
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_GetFriendShipInfo
	{
		public UInt32 dwUserID; //用户 I D
	};
}
