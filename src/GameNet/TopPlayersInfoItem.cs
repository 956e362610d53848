using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 排行榜玩家信息 (one record of CMD_GP_TopPlayersInfoResult)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct TopPlayersInfoItem
	{
		public UInt32 dwUserID; //用户 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] strNickName; //用户昵称
		public byte cbCurLevel; //当前等级
		public Int32 iValue; //排行数值
		public UInt16 wHeadIndex; //头像索引
	};
}
