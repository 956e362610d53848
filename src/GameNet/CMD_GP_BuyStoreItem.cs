using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 购买道具 (Store.StoreGoodsType; the item's Index in its table, or a gold item's place in the gold list)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_BuyStoreItem
	{
		public UInt32 dwUserID; //用户 I D
		public Byte cbGoodsType; //道具类型
		public UInt16 wGoodsIndex; //道具索引
		public Byte cbPayType; //支付类型 Store.PayType
	};
}
