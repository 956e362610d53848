using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 收藏查询结果: the owned items of the queried kind, bit k of word k/32 for item k (a hidden model: item
	/// 64 * map + model, so two words make a map's 64-bit mask), and the chosen one
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryUserStoreItemResult
	{
		public byte cbQueryStoreItemType; //查询的收藏的类别
		public UInt16 wSelectIndex; //选中的道具
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public UInt32[] dwItemIndexs; //拥有的道具 (按位)
	};
}
