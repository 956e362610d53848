/*
 * Fixed-layout message bodies for room-server traffic, covering match rewards, logon errors, room
 * configuration and private-room create, join and dismiss requests. Sequential layout with Pack =
 * 1 puts each field at its exact byte offset with no padding, so each struct can be marshalled
 * straight to or from a packed network buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 玩家金币更新
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_MatchGoldUpdate
	{
		public Int64 lCurrGold; //当前金币
		public Int64 lCurrIngot; //当前元宝
		public UInt32 dwCurrExprience; //当前经验
	};

	/// <summary>
	/// 玩家比赛信息
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_MatchResult
	{
		public Int64 lGold; //玩家奖励金币
		public UInt32 dwIngot; //玩家奖励元宝
		public UInt32 dwExperience; //玩家奖励经验
		/// <summary>
		/// ByValArray stores all 256 bytes inline; when marshalling out, the array must hold
		/// exactly 256 elements or the marshaller rejects it.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)] public byte[] szDescribe; //描述信息
	};

	/// <summary>
	/// 登录失败
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_LogonError
	{
		public uint lErrorCode; //错误代码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)] public byte[] szErrorDescribe; //错误消息
	};

	/// <summary>
	/// Without padding the struct is 2 + 2 + 2 + 4 = 10 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_ConfigServer
	{
		public UInt16 wTableCount; //桌子数目
		public UInt16 wChairCount; //椅子数目
		public UInt16 wServerType; //房间设备类型
		public UInt32 dwServerRule; //房间属性
	};

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_ConfigColumn
	{
		public byte cbColumnCount; //列表数目
		/// <summary>
		/// All 32 entries are stored inline whatever cbColumnCount holds, so the struct size never
		/// depends on that count.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.Struct)]
		private tagColumnItem[] ColumnItem;
	};

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_ConfigUserRight
	{
		public uint dwUserRight; //用户权限
	};

	/// <summary>
	/// 2 + 4 = 6 bytes, with the uint starting at offset 2 because Pack = 1 removes alignment.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_LogonSuccess
	{
		public UInt16 wServerID; //房间标识
		public uint dwOnLineCount; //在线人数
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_Match_Fee
	{
		public Int64 lMatchFee; //报名费用
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)] public byte[] szNotifyContent; //提示内容
	};

	//创建房间
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_Create_Private
	{
		public byte      cbGameType;        //游戏类型
		
		public byte      bPlayCoutIdex;    //局数选择 庄闲模式:30，50，100，200，牛牛模式无此设置
		
		public byte      bGameTypeIdex;    //选择模式 庄闲模式:自由抢庄，牛牛模式:通比牛牛(0)，疯狂抢庄(1)，明牌抢庄(2)
		
		/// <summary>
		/// Options are bit flags: choosing options 0 and 3 gives (1&lt;&lt;0) | (1&lt;&lt;3) = 9.
		/// </summary>
		public uint      bGameRuleIdex;     //玩法选项  玩法选项(由bit位表示1<<index)
		public byte      cbPlayCostTypeIdex;//开局费用模式 1 （100,500,1000,3000房卡）2、3、4（2房卡）
		/// <summary>
		/// Preceded by 1 + 1 + 1 + 4 + 1 bytes, so this field starts at offset 8.
		/// </summary>
		public Int64     lBaseScore;       // 低分
		
		public byte      PlayerCount;      //人数
		public byte      cbChoosedMapIndex;//选择地图（per map 1 byte）
		public uint      dwReceiveUserIDOfPlayTogether; //邀请一起玩对方的ID
	}

	//创建房间
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_Create_Private_Sucess
	{
		public Int64  lCurSocre;
		
		public UInt32 dwRoomNum; //房间号码
		
		public uint dwGameRuleIdex; //玩法选项
	}

	//申请解散
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_Dismiss_Private
	{
		public byte bDismiss;
	}


	//加入桌子
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_Join_Private
	{
		public UInt32  dwRoomNum; //房间号
		
		public byte cbGameTypeIdex;         //游戏类型意见统一
		
		public UInt32  dwSendUserIDOfStartPlayTogether; //一起玩请求的ID
	}

	//游戏前的准备
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GR_Friend_Play_Sender_Ready
	{
		public UInt32 dwSendUserID;    //指定一起玩发送者

		public UInt32 dwReceiveUserID; //指定一起玩接受者

		public UInt32 dwRoomNum;       //房间号
	}

	//桌子聊天
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GR_C_TableTalk
	{
		/// <summary>
		/// The whole struct is a single byte.
		/// </summary>
		public byte cbChairID; //椅子号
	}
}
