using HotUpdate;

namespace GameNet
{
	/// <summary>
	/// 全局定义 (the client's values that go on the wire)
	/// </summary>
	public class DF
	{
		private static DF _instance = new DF();

		public byte[] m_szPlazaAddr; //广场地址 (from the server settings)
		public int m_wPlazaPort; //广场端口
		public byte[] m_szRoomAddr; //房间服务器地址 (the match's, from the server settings)
		public int m_wRoomPort; //房间服务器端口

		public static DF shared()
		{
			return _instance;
		}

		public uint GetPlazaVersion()
		{
			return GameServerDefines.VERSION_PLAZA;
		}
	}
}
