using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 用户状态 (CGPLobbyMission.UserState)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_UserState
	{
		public UInt32 dwUserID; //用户 I D
		public Byte cbUserState; //用户状态
	};
}
