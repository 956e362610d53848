using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 根据昵称查找用户 (the nickname in UTF-8)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_SearchUserByNickName
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] szNickName; //用户昵称

		public void Init()
		{
			szNickName = new byte[22];
		}
	};
}
