/*
 * A one-byte request for a single ranking board, picked by its type.
 */
using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 查询排行榜
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryTopPlayersInfo
	{
		public System.Byte cbRankBoardType; //排行榜类型 MatchScore.RankBoardType
	};
}
