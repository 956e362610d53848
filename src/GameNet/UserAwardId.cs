namespace GameNet
{
	/// <summary>
	/// 奖励种类 (CMD_GP_UserAward.cbAwardId)
	/// </summary>
	public enum UserAwardId : byte
	{
		LevelUp,
		FirstRecharge,
		LimitToLevelUp,
		Task,
		Advertise,
		CompleteNewGuide,
	}
}
