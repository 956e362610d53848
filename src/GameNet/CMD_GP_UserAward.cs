using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 领取奖励
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserAward
	{
		public UInt32 dwUserID; //用户 I D
		public System.Byte cbAwardId; //奖励种类 UserAwardId
		public Int32 nParam; //奖励参数
	};
}
