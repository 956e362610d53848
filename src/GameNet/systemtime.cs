using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 系统时间 (the server's SYSTEMTIME: eight little-endian ushorts)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct systemtime
	{
		public ushort wYear;
		public ushort wMonth;
		public ushort wDayOfWeek;
		public ushort wDay;
		public ushort wHour;
		public ushort wMinute;
		public ushort wSecond;
		public ushort wMilliseconds;
	};
}
