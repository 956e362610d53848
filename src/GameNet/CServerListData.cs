/*
 * Keeps one shared table of lobbies keyed by lobby id. insertGameLobby stores an entry, and
 * getGameLobbyByLobbyId looks one up, returning false when the id is absent.
 */
using System.Collections.Generic;

namespace GameNet
{
	/// <summary>
	/// 服务器列表 (the lobbies, by lobby id)
	/// </summary>
	public class CServerListData
	{
		private static CServerListData _instance = new CServerListData();
		private Dictionary<ushort, tagGameLobby> m_kGameLobby = new Dictionary<ushort, tagGameLobby>();

		public static CServerListData shared()
		{
			return _instance;
		}

		public void insertGameLobby(tagGameLobby kInfo)
		{
			// A repeated id replaces the earlier entry instead of throwing.
			m_kGameLobby[kInfo.wLobbyID] = kInfo;
		}

		public bool getGameLobbyByLobbyId(ushort wLobbyID, out tagGameLobby kInfo)
		{
			return m_kGameLobby.TryGetValue(wLobbyID, out kInfo);
		}
	}
}
