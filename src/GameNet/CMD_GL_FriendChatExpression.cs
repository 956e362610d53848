using System;
using System.IO;

namespace GameNet
{
	/// <summary>
	/// 好友表情 (handed on as CMD_GL_FriendChat is, with the same bounce).
	/// Layout, little-endian: UInt32 dwUserID, UInt16 wHeadIndex, UInt32 dwToUserID, Byte[22] nickname (GBK),
	/// Byte cbExpressionIndex, Byte 1 for a bounce (0 as sent).
	/// </summary>
	public class CMD_GL_FriendChatExpression
	{
		public UInt32 dwUserID; //发送者 I D
		public UInt16 wHeadIndex; //头像索引
		public UInt32 dwToUserID; //接收者 I D
		public string strNickName; //发送者昵称
		public Byte cbExpressionIndex; //表情索引

		public byte[] PackToSend()
		{
			MemoryStream kStream = new MemoryStream();
			BinaryWriter kWriter = new BinaryWriter(kStream);
			kWriter.Write(dwUserID);
			kWriter.Write(wHeadIndex);
			kWriter.Write(dwToUserID);
			kWriter.Write(GlobalUserInfo.Utf8ToGB(strNickName, 22));
			kWriter.Write(cbExpressionIndex);
			kWriter.Write((Byte)0);
			return kStream.ToArray();
		}

		/// <summary>
		/// Fills the fields; true when this is the server's bounce (dwToUserID is offline).
		/// </summary>
		public bool UnpackData(byte[] data, int size)
		{
			BinaryReader kReader = new BinaryReader(new MemoryStream(data, 0, size));
			try
			{
				dwUserID = kReader.ReadUInt32();
				wHeadIndex = kReader.ReadUInt16();
				dwToUserID = kReader.ReadUInt32();
				strNickName = GlobalUserInfo.GBToUtf8(kReader.ReadBytes(22));
				cbExpressionIndex = kReader.ReadByte();
				return kReader.ReadByte() != 0;
			}
			catch (EndOfStreamException)
			{
				return false;
			}
		}
	}
}
