using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 邮件列表 (the user's mails).
	/// Layout, little-endian: UInt16 count, then per mail UInt32 record ID, UInt32 sender's user ID,
	/// Byte[22] sender's name (GBK), UInt32 receiver's user ID, Byte[64] title (GBK), Byte[512] content (GBK),
	/// systemtime date, Byte read, Int32 gold, Int32 diamonds, Int32 egg coins, Byte attachment received.
	/// </summary>
	internal class CMD_GP_QueryMailResult
	{
		public const int NAME_SIZE = 22;
		public const int TITLE_SIZE = 64;
		public const int CONTENT_SIZE = 512;

		public List<Int32> kRecordID = new List<Int32>(); //记录 I D
		public List<Int32> kFromUserID = new List<Int32>(); //发件人 I D
		public List<string> kFromUserName = new List<string>(); //发件人
		public List<Int32> kToUserID = new List<Int32>(); //收件人 I D
		public List<string> kMailTitle = new List<string>(); //标题
		public List<string> kMailContent = new List<string>(); //内容
		public List<systemtime> kCollectDate = new List<systemtime>(); //时间
		public List<Byte> kIsReaded = new List<Byte>(); //已读
		public List<Int32> kGoldNum = new List<Int32>(); //金币
		public List<Int32> kDiamondNum = new List<Int32>(); //钻石
		public List<Int32> kEggCoinNum = new List<Int32>(); //扭蛋币
		public List<Byte> kIsReceive = new List<Byte>(); //已领取

		public void StreamValue(byte[] kData, int dataSize)
		{
			BinaryReader kReader = new BinaryReader(new MemoryStream(kData, 0, dataSize));
			try
			{
				int count = kReader.ReadUInt16();
				for (int i = 0; i < count; i++)
				{
					Int32 dwRecordID = (Int32)kReader.ReadUInt32();
					Int32 dwFromUserID = (Int32)kReader.ReadUInt32();
					string strFromUserName = GlobalUserInfo.GBToUtf8(kReader.ReadBytes(NAME_SIZE));
					Int32 dwToUserID = (Int32)kReader.ReadUInt32();
					string strMailTitle = GlobalUserInfo.GBToUtf8(kReader.ReadBytes(TITLE_SIZE));
					string strMailContent = GlobalUserInfo.GBToUtf8(kReader.ReadBytes(CONTENT_SIZE));
					systemtime tCollectDate = (systemtime)StructConverterByteArray.BytesToStruct(kReader.ReadBytes(Marshal.SizeOf(typeof(systemtime))), typeof(systemtime));
					Byte cbIsReaded = kReader.ReadByte();
					Int32 nGold = kReader.ReadInt32();
					Int32 nDiamond = kReader.ReadInt32();
					Int32 nEggCoin = kReader.ReadInt32();
					Byte cbIsReceive = kReader.ReadByte();
					kRecordID.Add(dwRecordID);
					kFromUserID.Add(dwFromUserID);
					kFromUserName.Add(strFromUserName);
					kToUserID.Add(dwToUserID);
					kMailTitle.Add(strMailTitle);
					kMailContent.Add(strMailContent);
					kCollectDate.Add(tCollectDate);
					kIsReaded.Add(cbIsReaded);
					kGoldNum.Add(nGold);
					kDiamondNum.Add(nDiamond);
					kEggCoinNum.Add(nEggCoin);
					kIsReceive.Add(cbIsReceive);
				}
			}
			catch (EndOfStreamException)
			{
			}
		}
	}
}
