using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 列表项描述
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct tagColumnItem
	{
		public byte cbColumnWidth; //列表宽度
		public byte cbDataDescribe; //字段类型
	};
}
