using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 特惠礼包信息
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct serverSpecialFavorableInfo
	{
		public UInt32 Diamond; //钻石
		public UInt32 Gold; //金币
		public UInt32 EggCoin; //扭蛋币
	};
}
