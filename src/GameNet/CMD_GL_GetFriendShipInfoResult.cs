using System;
using System.Collections.Generic;
using System.IO;

namespace GameNet
{
	/// <summary>
	/// 好友列表 (all my friends with their state, CGPLobbyMission.UserState).
	/// Layout, little-endian: UInt16 count, then per friend UInt32 user ID, Byte state, Int16 head index,
	/// Byte level, Int32 loveliness, Byte gender, Byte[22] nickname (GBK), Int32 total play count,
	/// Int32 win count, Int32 play time (seconds).
	/// </summary>
	internal class CMD_GL_GetFriendShipInfoResult
	{
		public List<UInt32> kUserID = new List<UInt32>(); //好友 I D
		public List<Byte> kUserState = new List<Byte>(); //用户状态
		public List<Int16> kHeadIndex = new List<Int16>(); //头像索引
		public List<Byte> kCurLevel = new List<Byte>(); //当前等级
		public List<Int32> kLoveLiness = new List<Int32>(); //人气
		public List<Byte> kGender = new List<Byte>(); //用户性别
		public List<string> kNickName = new List<string>(); //用户昵称
		public List<Int32> kTotalPlayCount = new List<Int32>(); //累计局数
		public List<Int32> kWinCount = new List<Int32>(); //累计赢局数
		public List<Int32> kPlayTimeCount = new List<Int32>(); //累计时长

		public void StreamValue(byte[] kData, int dataSize)
		{
			BinaryReader kReader = new BinaryReader(new MemoryStream(kData, 0, dataSize));
			try
			{
				int count = kReader.ReadUInt16();
				for (int i = 0; i < count; i++)
				{
					UInt32 dwUserID = kReader.ReadUInt32();
					Byte cbUserState = kReader.ReadByte();
					Int16 wHeadIndex = kReader.ReadInt16();
					Byte cbCurLevel = kReader.ReadByte();
					Int32 dwLoveLiness = kReader.ReadInt32();
					Byte cbGender = kReader.ReadByte();
					string strNickName = GlobalUserInfo.GBToUtf8(kReader.ReadBytes(22));
					Int32 dwTotalPlayCount = kReader.ReadInt32();
					Int32 dwWinCount = kReader.ReadInt32();
					Int32 dwPlayTimeCount = kReader.ReadInt32();
					kUserID.Add(dwUserID);
					kUserState.Add(cbUserState);
					kHeadIndex.Add(wHeadIndex);
					kCurLevel.Add(cbCurLevel);
					kLoveLiness.Add(dwLoveLiness);
					kGender.Add(cbGender);
					kNickName.Add(strNickName);
					kTotalPlayCount.Add(dwTotalPlayCount);
					kWinCount.Add(dwWinCount);
					kPlayTimeCount.Add(dwPlayTimeCount);
				}
			}
			catch (EndOfStreamException)
			{
			}
		}
	}
}
