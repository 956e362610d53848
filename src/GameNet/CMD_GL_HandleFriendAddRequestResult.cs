using System;
using System.IO;

namespace GameNet
{
	/// <summary>
	/// 处理加好友申请结果 (to both users), with the requester's profile.
	/// Layout, little-endian: UInt32 dwSendUserID, UInt32 dwReceiveUserID, Byte cbAgreed, Int16 wHeadIndex,
	/// Byte cbCurLevel, Int32 dwLoveLiness, Byte cbGender, Byte[22] nickname (GBK), Int32 dwTotalPlayCount,
	/// Int32 dwWinCount, Int32 dwPlayTimeCount, then the description (GBK, up to 128 bytes, may be cut short).
	/// </summary>
	internal class CMD_GL_HandleFriendAddRequestResult
	{
		public UInt32 dwSendUserID; //申请者 I D
		public UInt32 dwReceiveUserID; //处理者 I D
		public Byte cbAgreed; //1 同意 0 拒绝
		public Int16 wHeadIndex; //申请者头像索引
		public Byte cbCurLevel; //申请者等级
		public Int32 dwLoveLiness; //申请者人气
		public Byte cbGender; //申请者性别
		public string strNickName; //申请者昵称
		public Int32 dwTotalPlayCount; //累计局数
		public Int32 dwWinCount; //累计赢局数
		public Int32 dwPlayTimeCount; //累计时长
		public string strDescribeString = ""; //描述消息

		public void StreamValue(byte[] kData, int dataSize)
		{
			BinaryReader kReader = new BinaryReader(new MemoryStream(kData, 0, dataSize));
			try
			{
				dwSendUserID = kReader.ReadUInt32();
				dwReceiveUserID = kReader.ReadUInt32();
				cbAgreed = kReader.ReadByte();
				wHeadIndex = kReader.ReadInt16();
				cbCurLevel = kReader.ReadByte();
				dwLoveLiness = kReader.ReadInt32();
				cbGender = kReader.ReadByte();
				strNickName = GlobalUserInfo.GBToUtf8(kReader.ReadBytes(22));
				dwTotalPlayCount = kReader.ReadInt32();
				dwWinCount = kReader.ReadInt32();
				dwPlayTimeCount = kReader.ReadInt32();
				strDescribeString = GlobalUserInfo.GBToUtf8(kReader.ReadBytes(128));
			}
			catch (EndOfStreamException)
			{
			}
		}
	}
}
