using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 根据 I D 查找用户
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_SearchUserByID
	{
		public UInt32 dwSearchUserID; //查找的用户 I D
	};
}
