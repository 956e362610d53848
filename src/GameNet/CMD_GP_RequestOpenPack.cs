using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 扭蛋请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_RequestOpenPack
	{
		public UInt32 dwUserID; //用户 I D
		public byte cbOpenPackNum; //扭蛋次数
		public byte cbEggType; //0 金币扭蛋 1 钻石扭蛋
	};
}
