using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameNet
{
	/// <summary>
	/// 网络任务: a TCP client of the game's servers (plaza, lobby). start() connects when there is no link (on the
	/// caller's thread), calls onEventTCPSocketLinkWhenConnected on each new link, then onEventTCPSocketLink; a thread
	/// of its own reads the packets and hands each payload to onEventTCPSocketRead, then onEventTCPSocketShut at the end.
	/// Packet framing (Pack and ReadPacket, for the servers stand-in too): an 8-byte header, then the payload;
	/// header = UInt32 payload size, UInt16 main id, UInt16 sub id, all little-endian.
	/// </summary>
	public class CSocketMission
	{
		public const int HEADER_SIZE = 8;

		private string m_url;
		private int m_port;
		private volatile TcpClient m_client;

		public CSocketMission(byte[] url, int port)
		{
			int len = Array.IndexOf(url, (byte)0);
			m_url = Encoding.ASCII.GetString(url, 0, len < 0 ? url.Length : len);
			m_port = port;
		}

		public bool isAlive()
		{
			return m_client != null;
		}

		public void start()
		{
			if (!isAlive())
			{
				TcpClient client = new TcpClient();
				try
				{
					client.Connect(m_url, m_port);
				}
				catch (Exception e)
				{
					client.Close();
					onEventTCPSocketError(e);
					return;
				}
				m_client = client;
				Thread thread = new Thread(() => readLoop(client));
				thread.IsBackground = true;
				thread.Start();
				onEventTCPSocketLinkWhenConnected();
			}
			onEventTCPSocketLink();
		}

		public bool send(int main, int sub, byte[] data, int size)
		{
			TcpClient client = m_client;
			if (client == null)
				return false;
			byte[] packet = Pack(main, sub, data, size);
			try
			{
				lock (client)
				{
					client.GetStream().Write(packet, 0, packet.Length);
				}
			}
			catch (Exception e)
			{
				onEventTCPSocketError(e);
				return false;
			}
			return true;
		}

		private void readLoop(TcpClient client)
		{
			try
			{
				int main, sub;
				byte[] data;
				while (ReadPacket(client.GetStream(), out main, out sub, out data))
				{
					onEventTCPSocketRead(main, sub, data, data.Length);
				}
			}
			catch (Exception e)
			{
				onEventTCPSocketError(e);
			}
			client.Close();
			if (m_client == client)
				m_client = null;
			onEventTCPSocketShut();
		}

		public static byte[] Pack(int main, int sub, byte[] data, int size)
		{
			byte[] packet = new byte[HEADER_SIZE + size];
			BinaryPrimitives.WriteUInt32LittleEndian(packet, (uint)size);
			BinaryPrimitives.WriteUInt16LittleEndian(packet.AsSpan(4), (ushort)main);
			BinaryPrimitives.WriteUInt16LittleEndian(packet.AsSpan(6), (ushort)sub);
			Buffer.BlockCopy(data, 0, packet, HEADER_SIZE, size);
			return packet;
		}

		/// <summary>
		/// Reads one packet, however the stream splits it; false at the end of the stream.
		/// </summary>
		public static bool ReadPacket(Stream stream, out int main, out int sub, out byte[] data)
		{
			byte[] head = new byte[HEADER_SIZE];
			bool bRet = stream.ReadAtLeast(head, HEADER_SIZE, false) == HEADER_SIZE;
			main = BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(4));
			sub = BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(6));
			data = new byte[bRet ? BinaryPrimitives.ReadUInt32LittleEndian(head) : 0];
			return bRet && stream.ReadAtLeast(data, data.Length, false) == data.Length;
		}

		public virtual void onEventTCPSocketLink()
		{
		}

		public virtual void onEventTCPSocketLinkWhenConnected()
		{
		}

		public virtual void onEventTCPSocketShut()
		{
		}

		public virtual void onEventTCPSocketError(Exception errorCode)
		{
		}

		public virtual bool onEventTCPSocketRead(int main, int sub, byte[] data, int dataSize)
		{
			return false;
		}
	}
}
