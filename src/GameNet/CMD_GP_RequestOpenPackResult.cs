using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 扭蛋结果: bSuccessed 0 成功, 1 包不存在, 2 用户不存在, 3 金币不足, 4 钻石不足, 5 价格未设置; the user's egg coins,
	/// diamonds, gold and carbon after the draw, then cbOpenPackNum prizes
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_RequestOpenPackResult
	{
		public byte bSuccessed;
		public byte cbEggType;
		public byte cbOpenPackNum;
		public Int64 lPack; //扭蛋币
		public Int64 lInsureScore; //钻石
		public Int64 lScore; //金币
		public UInt32 dwCarbon; //魔块
		public tagOpenPackItem[] Pack;

		public const int HEAD_SIZE = 3 + 8 * 3 + 4;

		public void StreamValue(byte[] kData, int dataSize)
		{
			bSuccessed = kData[0];
			cbEggType = kData[1];
			cbOpenPackNum = kData[2];
			lPack = BitConverter.ToInt64(kData, 3);
			lInsureScore = BitConverter.ToInt64(kData, 11);
			lScore = BitConverter.ToInt64(kData, 19);
			dwCarbon = BitConverter.ToUInt32(kData, 27);
			int size = Marshal.SizeOf(typeof(tagOpenPackItem));
			int count = Math.Min(cbOpenPackNum, (Math.Min(dataSize, kData.Length) - HEAD_SIZE) / size);
			Pack = new tagOpenPackItem[Math.Max(count, 0)];
			for (int i = 0; i < Pack.Length; i++)
			{
				byte[] kItem = new byte[size];
				Buffer.BlockCopy(kData, HEAD_SIZE + i * size, kItem, 0, size);
				Pack[i] = (tagOpenPackItem)StructConverterByteArray.BytesToStruct(kItem, typeof(tagOpenPackItem));
			}
		}
	};
}
