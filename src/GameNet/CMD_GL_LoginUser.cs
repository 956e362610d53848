using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 大厅登录
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_LoginUser
	{
		public UInt32 dwPlazaVersion; //广场版本
		public byte cbValidateFlags; //校验标志
		public UInt16 wLobbyPort; //大厅端口
		public UInt32 dwUserID; //用户 I D
	};
}
