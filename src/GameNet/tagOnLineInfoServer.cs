/*
 * Fixed 6-byte wire layout (Pack = 1) for one room's online player count.
 */
using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 房间在线
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct tagOnLineInfoServer
	{
		public UInt16 wServerID; //房间标识
		public UInt32 dwOnLineCount; //在线人数
	};
}
