using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 广场版本
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_PlazaVersion
	{
		public UInt32 dwPlazaVersion; //广场版本
	}

	/// <summary>
	/// 登陆成功
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_LogonSuccess
	{
		public System.UInt32 dwUserID; //用户 I D
		public System.UInt32 dwGameID; //游戏 I D
		public System.UInt32 dwGroupID; //社团标识
		public System.Byte cbCurLevel; //当前等级
		public System.UInt32 dwExperience; //用户经验
		public System.UInt32 dwKillCount; //杀敌数
		public UInt32 dwSurviveTime; //存活时间
		public System.UInt32 dwLoveLiness; //用户魅力
		public System.UInt32 dwTodayKillCount; //今天杀敌数
		public System.UInt32 dwTodaySurviveTime; //今天存活时间
		public System.UInt32 dwTodayLoveLiness; //今天魅力
		public System.UInt32 dwThisWeekKillCount; //本周杀敌数
		public System.UInt32 dwThisWeekSurviveTime; //本周存活时间
		public System.UInt32 dwThisWeekLoveLiness; //本周魅力
		public System.Byte cbIsBuyWeekCard; //是否购买周卡
		public System.Byte cbIsBuyMonthCard; //是否购买月卡
		public System.Byte cbMailCount; //邮件数量
		public System.UInt16 wFriendAddRequestCount; //好友申请数量

		public System.Int64 lUserScore; //用户游戏币
		public System.Int64 lUserInsure; //用户保险柜游戏币
		public System.Int64 lCardPack; //房卡总额

		public Int64 lAmount; //用户钻石

		public System.UInt32 dwPuzzle; //充值碎片
		public System.UInt32 dwCarbon; //充值晶钻

		public System.Byte cbGender; //用户性别
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 42)]
		public byte[] szAccounts; //登录账号
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] szNickName; //用户昵称

		public byte cbShowServerStatus; //显示服务器信息

		public systemtime ActivityEndTime; //活动结束时间
		public systemtime WorldWarEndTime; //世界大战结束时间

		public UInt16 wSelectModelIndex;
		
		public byte cbSupportTeam;//支持队伍
		
		public UInt16 wHeadPicIdx;//头像信息
		
		public byte cbOnOffFlag;  //0 关闭 1打开 配置文件打开此状态但由服务器发送此字段
		public byte cbDailySawADCount; //每天看广告的次数
		public systemtime tLastSawADDate; //最后观看广告的时间
	};

	/// <summary>
	/// 操作失败
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_OperateFailure
	{
		public uint lResultCode; //错误代码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //描述消息
	};

	/// <summary>
	/// 操作成功
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_OperateSuccess
	{
		public uint lResultCode; //操作代码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //成功消息
	};

	//! 登录服信息

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_ListConfig
	{
		public byte bShowOnLineCount; //显示人数
	};

	/// <summary>
	/// 房间人数
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_GetOnline
	{
		public System.UInt16 wServerCount; //房间总数
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024, ArraySubType = UnmanagedType.U2)]
		public System.UInt16[] wOnLineServerID;
	};

	/// <summary>
	/// 类型人数
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_KindOnline
	{
		public ushort wKindCount; //实际数量
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128, ArraySubType = UnmanagedType.Struct)]
		public tagOnLineInfoKind[] OnLineInfoKind;
	};




	//! 登录

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_InGameSeverID
	{
		public uint LockKindID; //登陆房间类型
		public uint LockServerID; //登陆房间ID
	}

	/// <summary>
	/// 查询用户所在房间
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_UserInGameServerID
	{
		public uint dwUserID; //用户 I D
	}

	/// <summary>
	/// ID 登录
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_LogonByUserID
	{
		public uint dwGameID; //游戏 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)] public byte[] szPassword; //登录密码
		public byte cbValidateFlags; //校验标志
	};

	/// <summary>
	/// 试玩登录请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_VisitorLogon
	{
		public System.UInt16 wFaceID; //头像标识
		public System.Byte cbGender; //用户性别
		public System.UInt32 dwPlazaVersion; //广场版本
		public System.Byte cbValidateFlags; //校验标志
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] szNickName; //用户昵称
		public uint dwSpreaderID; //推广员I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassWord;    //用户密码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassWordBank; //银行密码
	};

	/// <summary>
	/// 更换性别
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_ModifyIndividual
	{
		public System.Byte cbGender; //用户性别
		public uint dwUserID; //用户 I D
		public ushort wModCost; // 花费
		public byte cbModCosttType; // 花费类型
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassword; //登录密码
	};

	/// <summary>
	/// 查询个人资料
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryIndividual
	{
		public uint dwUserID; //用户 I D
	};

	/// <summary>
	/// 更换密码
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_ModifyLogonPass
	{
		public uint dwUserID; //用户 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szDesPassword; //用户密码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szScrPassword; //用户密码
	};

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_ModifyInsurePass
	{
		public uint dwUserID; //用户 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szDesPassword; //用户密码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szScrPassword; //用户密码
	};

	/// <summary>
	/// 成功回复(查询)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_UserAccountInfo
	{
		public uint dwUserID;
		public byte cbLevel;
		public uint dwExperience;
		public uint dwLoveLiness;

		public Int64 lUserScore;
		public Int64 lUserInsure;

		public Int64 lUserEggCoin;
		public Int64 lUserAmount;

		public byte cbGender;

		public uint dwKillCount;
		public uint dwSurviveTime;

		public byte cbDailySawADCount; //每天看广告的次数
		public systemtime tLastSawADDate; //最后观看广告的时间

	};

	/// <summary>
	/// 查询银行
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryInsureInfo
	{
		public uint dwUserID; //用户 I D
	};

	/// <summary>
	/// 查询请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserIndividual
	{
		public uint dwUserID; //目标用户
	};

	/// <summary>
	/// 查询用户数据
	/// </summary>

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryUserData
	{
		public uint dwUserID;
	};
	/// <summary>
	/// 查询用户数据
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_UserData
	{
		public uint dwPlayTimeCount; // 游戏时间
		public int nFightPowerOfTagger; // 小偷战力
		public int nFightPowerOfHide;  // 捉迷藏战力
		public uint dwMaxKillCountOfMVP; // 最多杀敌数时存活了多长时间
		public uint dwMaxMoveDistanceOfMVP; //最多杀敌数时走了多少米
		public uint dwMaxKillCount; // 最大杀敌数
		public systemtime tMaxKillCountDate; // 哪一天最大杀敌数
		public uint dwMaxMoveDistance;// 最远路程
		public systemtime tMaxMoveDistanceDate; // 最远路程的日期
		public uint dwMVPCountOfTagger; //小偷MVP次数
		public uint dwWinCountOfTagger;// 小偷赢多少局
		public uint dwLostCountOfTagger;// 小偷输多少局
		public uint dwFleeCountOfTagger; //小偷逃跑多少局
		public uint dwMVPCountOfHide; //捉迷藏MVP次数
		public uint dwWinCountOfHide; //捉迷藏胜利多少次
		public uint dwLostCountOfHide;//捉迷藏输多少次
		public uint dwFleeCountOfHide; //逃跑多少局
	};

	/// <summary>
	/// 更新请求
	/// </summary>
	internal struct CMD_GP_ServerOnline
	{
		public System.UInt16 wServerCount; //房间总数
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024, ArraySubType = UnmanagedType.Struct)]
		public tagOnLineInfoServer[] OnLineInfoServer;
	};


	//! 钱柜服务

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_OperateMail
	{
		public uint dwRecordID; //记录 I D
		public System.Byte cbOperateType; //操作类型
	};

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserInsureSuccess
	{
		public uint dwUserID; //玩家ID
		public Int64 lUserScore; //金币余额
		public Int64 lUserInsure; //银行存款
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //提示信息
	};

	/// <summary>
	/// 存款操作
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserSaveScore
	{
		public System.UInt32 dwUserID; // 用户 I D
		public Int64 lSaveScore; //存款数额
	};

	/// <summary>
	/// 取款操作
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserTakeScore
	{
		public System.UInt32 dwUserID; // 用户 I D
		public Int64 lTakeScore; //取款数额
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassword; //用户密码
	};

	/// <summary>
	/// 取款结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserTakeResult
	{
		public System.UInt32 dwUserID; // 用户 I D
		public Int64 lUserScore; //金币余额
		public Int64 lUserInsure; //银行存款
	};

	/// <summary>
	/// 转账请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserTransferScore
	{
		public System.UInt32 dwUserID; // 用户 I D
		public System.Byte cbByNickName; //适应昵称
		public Int64 lTransferScore; //转账数额
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassword; //用户密码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] szNickName; //目标用户昵称
	};

	/// <summary>
	/// 转账请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_UserTransferUserInfo
	{
		public uint dwTargetGameID; //游戏ID索引
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] szNickName; //目标用户昵称
	};

	/// <summary>
	/// 查询银行
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryAccountInfo
	{
		public uint dwUserID; //用户 I D
	};

	/// <summary>
	/// 查询邮件
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_QueryMail
	{
		public uint dwUserID; //用户 I D
	};

	/// <summary>
	/// 领取邮件附件
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_ReceiveMailAttachmentResult
	{
		public System.Byte result;
		public System.UInt32 dwRecordID;

		public Int64 lScore;
		public Int64 lInsureScore;
		public Int64 lEggCoin;
	};

	/// <summary>
	/// 银行信息
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserInsureInfo
	{
		public ushort wRevenueTake; // 税收比例
		public ushort wRevenueTransfer; // 税收比例
		public ushort wServerID; // 房间标识
		public Int64 lUserScore; // 游戏成绩
		public Int64 lUserInsure; //钱柜积分
		public Int64 lTransferPrerequisite; //转账条件
	};


	//! 福利服务

	//失败结果
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserInsureFailure
	{
		public System.UInt32 lResultCode; //错误代码
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //提示信息
	};

	/// <summary>
	/// 查询结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_RaffleResult
	{
		public System.Byte bSuccessed; //成功标志
		public Int64 lScore; //当前财富
		public System.UInt32 dwRaffleCount; //可抽次数
		public System.UInt32 dwPlayCount; //今天游戏
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szNotifyContent; //提示内容
	};

	/// <summary>
	/// 转账结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_Transfer_Diamonds_Resoutl
	{
		public System.Byte cbSuccess; //成功标志
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //提示内容
	};

	//领取任务奖励
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_ReceiveTaskAward
	{
		public System.UInt32 lResultCode;
		public Int64 lUserScore; // 游戏成绩
		public Int64 lUserInsure; //钱柜积分
		public Int64 lUserCardPack; //房卡积分

		public Int64 lUserExp; // 玩家经验
		public System.Byte cbLevel; //等级

		public System.Byte cbUserDegree; //用户成就
		public System.Byte cbTaskIndex; //计划索引

		public System.UInt32 dwPuzzle;
	};

	/// <summary>
	/// 玩家升级奖励
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_ReceiveLevelUpAward
	{
		public System.UInt32 lResultCode;
		public System.Byte cbAwardType;
		public System.Byte cbAwardIndex;
		public Int64 lUserScore; // 游戏成绩
		public Int64 lUserInsure; //钱柜积分
		public Int64 lUserCardPack; //房卡积分

		public System.Byte cbOtherAwardType;
		public System.UInt32 dwOtherAwardIndex;
	};

	/// <summary>
	/// 友链奖励
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserAwardResult
	{
		public System.UInt32 lResultCode; //处理结果
		public Int64 lUserScore; // 游戏成绩
		public Int64 lUserInsure; //钱柜积分
		public System.Byte cbAwardId; //奖励种类
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //操作描述

	};

	/// <summary>
	/// 用户完成度查询结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_UserCompleteDegreeResult
	{
		public System.Byte bSuccessed; //成功标志
		public System.Byte cbQueryType;
		public System.UInt32 dwReceiveResult; //查询结果
		public System.UInt32 dwCompleteResult; //每日任务 (查询类型 0): 完成的任务和宝箱
		public System.Byte cbCompleteDegree; //每日任务 (查询类型 0): 活跃度
	};



	//! 比赛服务

	/// <summary>
	/// 报名
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_MatchSignup
	{
		public ushort wServerID; //房间标识
		public uint dwMatchID; //比赛 I D
		public uint dwMatchNO; //比赛 I D
		public uint dwUserID; //用户 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassword; //用户密码
	};

	/// <summary>
	/// 报名解析结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_MatchSignupResult
	{
		public System.Byte bSignup; //报名标识
		public System.Byte bSuccessed; //成功标识
		public systemtime MatchSignupStartTime; //报名开送时间
		public systemtime MatchSignupEndTime; //报名截至时间
		public systemtime MatchStartTime; //比赛开送时间
		public systemtime MatchEndTime; //比赛截至时间
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //描述消息
	};

	/// <summary>
	/// 取消报名
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_MatchUnSignup
	{
		public ushort wServerID; //房间标识
		public uint dwMatchID; //比赛 I D
		public uint dwMatchNO; //比赛 I D
		public uint dwUserID; //用户 I D
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassword; //用户密码
	};

	/// <summary>
	/// 领取比赛奖励
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_MatchGetAward
	{
		public uint dwUserID; //用户 I D
		public uint dwMatchID; //比赛 I D
		public uint dwMatchNO; //比赛 I D
	};

	/// <summary>
	/// 发布通知
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_PublicNotice
	{
		public uint lResultCode; //消息类型
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
		public byte[] szDescribeString; //描述消息
	};

	/// <summary>
	/// 兑换请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_ExchangScoreInfo
	{
		public System.UInt32 dwUserID; // 用户 I D

		public System.Byte cbItemID; // 兑换类别

		public System.Byte cbExchangeType; // 兑换类别
	};


	/// <summary>
	/// 话费兑换结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_ExchangeByPuzzleResult
	{
		public System.Byte cbResultCode;

		public System.Byte cbExchangeByPuzzleIndex;

		public System.UInt32 dwPuzzle;

		public System.Byte cbAwardType;

		public Int64 lAwardResult;
	};


	/// <summary>
	/// 娃娃币玩法
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_ExchangeWaWaBi
	{
		public System.UInt32 dwUserID; // 用户 I D

		public System.UInt32 dwGold; // 金币

		public System.UInt32 dwDiamond; // 钻石
	};


	/// <summary>
	/// 娃娃币玩法结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_ExchangeWaWaBiFinalResult
	{
		public System.Byte cbSuccess;

		public System.UInt32 dwWaWaBi;

		public System.UInt32 dwGold; // 金币

		public System.UInt32 dwDiamond; // 钻石
	};

	/// <summary>
	/// 合成请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_Fuse
	{
		public System.UInt32 dwUserID; // 用户 I D

		public System.Byte cbMapId; //地图ID

		public System.Byte cbModelIndex; //模型索引
	};

	/// <summary>
	/// 合成结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_FuseResult
	{
		public System.Byte cbResultCode;

		public System.UInt32 dwCarbon; //晶钻

		public System.Byte cbMapId; //地图ID

		public System.Byte cbModleIndex; //模型索引

		public Int64 lModelIndex;
	};

	/// <summary>
	/// 购买请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryPrePayID
	{
		public uint dwUserID; // 购买玩家的ID
		public uint dwShopItemID; // 购买物品商品表ID
	};

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_PrePayIDInfo
	{
		public Byte cbStatusCode; // 状态码 0成功 1服务器维护 2商品下架 3系统错误
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32 * 2)]
		public byte[] szPrePayID; // 预付商户统一下单订单号
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] szNonceStr; // 随机字符串
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public byte[] szTimeStamp;  // 时间戳
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] szSign; // 有效签名
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] szTradeNo;
	};

	/// <summary>
	/// 收藏查询
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_QUERY_USER_STORE_ITEM
	{
		public uint dwUserID; //用户ID
		public byte cbQueryStoreItemType; //查询的收藏的类别
	};

	/// <summary>
	/// 收藏查询隐藏模型请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_QUERY_USER_HIDE_MODEL
	{
		public uint dwUserID; //用户ID
		public byte cbMapID; //地图ID
	};

	///<summary>
	/// 用户保存皮肤请求
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_SaveStoreSelectItems
	{
		public uint dwUserID; //用户ID
		public ushort wSelectModelIndex;
		public ushort wSelectColorIndex;
		public ushort wSelectEffectIndex;
		public ushort wSelectHiderThrowObjectIndex;
		public ushort wSelectGhostIndex;
	};

	/// <summary>
	/// 收藏查询隐藏模型请求结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryUserHideModelResult
	{
		public byte cbMapID; //地图ID
		public Int64 ModelIndex; //模型索引
	};
	
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryNotice
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] szKeyName; //Key名字（客户端查询时填）
	}
	
	///昵称相关
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_NickNameInfo_Resoult
	{
        public Byte cbSuccess; //请求结果
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] szNickName; //昵称
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //提示信息
	};
	
	/// <summary>
	/// 查询玩家信息（根据昵称）
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryUserInfoRequest
	{
		public byte cbByNickName; //是否使用昵称
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
		public byte[] szNickName; //昵称
	};
	
	/// <summary>
	/// 获取银行排行
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_GetAddBank
	{
		public uint dwUserID;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
		public byte[] szPassword;
		public int iRankIdex;
	};
	
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_GetGameRecordList
	{
		public uint dwUserID;
	};
	
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_GetGameTotalRecord
	{
		public uint dwUserID;
		public uint dwRecordID;
	};
	
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_UploadReport
	{
		public uint dwReporterUserID; //举报用户的ID （自己）
		public uint dwBeingReportedUserID; //被举报的用户ID
		public Byte cbReportType; //举报类型
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] szReportContent; //举报内容
	}
	
	/// <summary>
	/// 推广员操作结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_SpreaderResoult
	{
		public byte cbOperateType; //操作类型
		public uint dwBindSpreaderId; //绑定的推广员ID
		public uint lResultCode; //结果代码
		public Int64 lScore;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szDescribeString; //提示信息
	}
	
	/// <summary>
	/// 查询完成度
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_QueryCompleteDegree
	{
		public uint dwUserID; //用户 I D
		public byte cbQueryType; //查询类型
	};

	/// <summary>
	/// 查询和更新看广告信息 wsArray[6]
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CMD_GP_QueryOrUpdateSawADInfo
	{
		public uint dwUserID;
		public byte cbJustSawAD;
	};

	/// <summary>
	/// 查询广告次数结果
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CMD_GP_QueryOrUpdateSawADInfoResult
	{
		public byte cbDailySawADCount; //每天看广告的次数
		public systemtime tLastSawADDate; //最后观看广告的时间
	};
}
