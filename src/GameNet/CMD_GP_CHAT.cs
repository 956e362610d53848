using System;
using System.IO;
using System.Text;

namespace GameNet
{
	/// <summary>
	/// 大厅聊天 (world chat; the server sends it to every lobby user, the sender too).
	/// Layout, little-endian: UInt32 dwUserID, UInt16 wHeadIndex, Byte cbCurLevel, Byte cbGender,
	/// Byte[22] nickname (GBK), UInt16 text length, the text (GBK).
	/// </summary>
	public class CMD_GP_CHAT
	{
		public UInt32 dwUserID; //用户 I D
		public UInt16 wHeadIndex; //头像索引
		public Byte cbCurLevel; //当前等级
		public Byte cbGender; //用户性别
		public string strNickName; //用户昵称
		public string strChatData; //聊天内容

		public byte[] PackToSend()
		{
			MemoryStream kStream = new MemoryStream();
			BinaryWriter kWriter = new BinaryWriter(kStream);
			kWriter.Write(dwUserID);
			kWriter.Write(wHeadIndex);
			kWriter.Write(cbCurLevel);
			kWriter.Write(cbGender);
			kWriter.Write(GlobalUserInfo.Utf8ToGB(strNickName, 22));
			byte[] kText = Encoding.GetEncoding(936).GetBytes(strChatData ?? "");
			kWriter.Write((UInt16)kText.Length);
			kWriter.Write(kText);
			return kStream.ToArray();
		}

		public void UnpackData(byte[] data, int size)
		{
			BinaryReader kReader = new BinaryReader(new MemoryStream(data, 0, size));
			try
			{
				dwUserID = kReader.ReadUInt32();
				wHeadIndex = kReader.ReadUInt16();
				cbCurLevel = kReader.ReadByte();
				cbGender = kReader.ReadByte();
				strNickName = GlobalUserInfo.GBToUtf8(kReader.ReadBytes(22));
				strChatData = Encoding.GetEncoding(936).GetString(kReader.ReadBytes(kReader.ReadUInt16()));
			}
			catch (EndOfStreamException)
			{
			}
		}
	}
}
