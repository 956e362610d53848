namespace GameNet
{
	/// <summary>
	/// 玩家事件: who (team, chair, AI) did what (event kind, 0 自定义事件 with its data)
	/// </summary>
	public class PlayerEventItem
	{
		public byte cbTeamType;
		public ushort wChairId;
		public byte cbAIId;
		public byte cbEventKind;
		public int nCustomData0;
	}
}
