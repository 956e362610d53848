using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 扭蛋所得 (one prize of CMD_GP_RequestOpenPackResult): a hide model, item ItemIndex of map MapID
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct tagOpenPackItem
	{
		public byte MapID; //地图ID
		public byte ItemIndex; //模型索引
		public byte IsContain; //1 已拥有
		public byte Carbon; //已拥有时返还的魔块
	};
}
