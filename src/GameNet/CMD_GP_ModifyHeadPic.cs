using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 更换头像 (a standard head 0-9, or an owned hidden model packed as Head.cs packs it); the answer holds the
	/// user's head after the change
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_ModifyHeadPic
	{
		public uint dwUserID; //用户 I D
		public UInt16 wHeadPicIdx; //头像
	};
}
