using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 类型在线
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct tagOnLineInfoKind
	{
		public UInt16 wKindID; //类型标识
		public UInt32 dwOnLineCount; //在线人数
	};
}
