namespace GameNet
{
	/// <summary>
	/// 大厅信息
	/// </summary>
	public struct tagGameLobby
	{
		public ushort wLobbyID; //大厅标识
		public ushort wLobbyPort; //大厅端口
		public byte[] szLobbyAddr; //大厅地址
	};
}
