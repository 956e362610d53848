using System;
using System.Collections.Generic;
using System.IO;

namespace GameNet
{
	/// <summary>
	/// 收到的加好友申请 (the requests waiting for my answer).
	/// Layout, little-endian: UInt16 count, then per request UInt32 user ID, Int16 head index, Byte level,
	/// Byte gender, Byte[22] nickname (GBK).
	/// </summary>
	public class CMD_GP_GetFriendAddRequestInfoResult
	{
		public List<UInt32> kUserID = new List<UInt32>(); //申请者 I D
		public List<Int16> kHeadIndex = new List<Int16>(); //头像索引
		public List<Byte> kCurLevel = new List<Byte>(); //当前等级
		public List<Byte> kGender = new List<Byte>(); //用户性别
		public List<string> kNickName = new List<string>(); //用户昵称

		public void StreamValue(byte[] kData, int dataSize)
		{
			BinaryReader kReader = new BinaryReader(new MemoryStream(kData, 0, dataSize));
			try
			{
				int count = kReader.ReadUInt16();
				for (int i = 0; i < count; i++)
				{
					UInt32 dwUserID = kReader.ReadUInt32();
					Int16 wHeadIndex = kReader.ReadInt16();
					Byte cbCurLevel = kReader.ReadByte();
					Byte cbGender = kReader.ReadByte();
					byte[] szNickName = kReader.ReadBytes(22);
					if (szNickName.Length < 22)
						break;
					kUserID.Add(dwUserID);
					kHeadIndex.Add(wHeadIndex);
					kCurLevel.Add(cbCurLevel);
					kGender.Add(cbGender);
					kNickName.Add(GlobalUserInfo.GBToUtf8(szNickName));
				}
			}
			catch (EndOfStreamException)
			{
			}
		}
	}
}
