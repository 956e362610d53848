using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 好友点赞
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GL_DianZanFriend
	{
		public UInt32 dwSendUserID; //点赞者 I D
		public UInt32 dwReceiveUserID; //被点赞者 I D
		public Byte cbUpDown; //1 点赞 0 取消
		public Byte cbIsMVPDianZan; //MVP 点赞
	};
}
