using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 购买道具结果 (lResultCode 0: bought)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_BuyStoreItemResult
	{
		public UInt32 lResultCode; //处理结果
		public Byte cbGoodsType; //道具类型
		public UInt16 wGoodsIndex; //道具索引
		public Int64 lUserScore; //金币
		public Int64 lUserInsure; //钻石
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //描述消息
	};
}
