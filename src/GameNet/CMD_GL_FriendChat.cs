using System;
using System.IO;
using System.Text;

namespace GameNet
{
	/// <summary>
	/// 好友聊天 (the server hands it to dwToUserID and back to the sender; when dwToUserID is offline it sends the
	/// sender only a bounce, with the last byte 1).
	/// Layout, little-endian: UInt32 dwUserID, UInt16 wHeadIndex, UInt32 dwToUserID, Byte[22] nickname (GBK),
	/// UInt16 text length, the text (GBK), Byte 1 for a bounce (0 as sent).
	/// </summary>
	public class CMD_GL_FriendChat
	{
		public UInt32 dwUserID; //发送者 I D
		public UInt16 wHeadIndex; //头像索引
		public UInt32 dwToUserID; //接收者 I D
		public string strNickName; //发送者昵称
		public string strChatData; //聊天内容

		public byte[] PackToSend()
		{
			MemoryStream kStream = new MemoryStream();
			BinaryWriter kWriter = new BinaryWriter(kStream);
			kWriter.Write(dwUserID);
			kWriter.Write(wHeadIndex);
			kWriter.Write(dwToUserID);
			kWriter.Write(GlobalUserInfo.Utf8ToGB(strNickName, 22));
			byte[] kText = Encoding.GetEncoding(936).GetBytes(strChatData ?? "");
			kWriter.Write((UInt16)kText.Length);
			kWriter.Write(kText);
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
				strChatData = Encoding.GetEncoding(936).GetString(kReader.ReadBytes(kReader.ReadUInt16()));
				return kReader.ReadByte() != 0;
			}
			catch (EndOfStreamException)
			{
				return false;
			}
		}
	}
}
