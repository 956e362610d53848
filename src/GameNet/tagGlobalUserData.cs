using System;

namespace GameNet
{
	/// <summary>
	/// 用户全局数据 (a class: callers change its fields through the returned object)
	/// </summary>
	public class tagGlobalUserData
	{
		public UInt32 dwUserID; //用户 I D
		public Byte cbCurLevel; //当前等级
		public Byte cbMailCount; //邮件数量
		public Int64 lUserScore; //用户游戏币 (金币)
		public Int64 lUserInsure; //用户保险柜游戏币 (钻石)
		public Int64 lCardPack; //房卡总额
		public UInt32 dwPuzzle; //充值碎片
		public UInt32 dwCarbon; //充值晶钻
		public Byte cbGender; //用户性别
		public byte[] szNickName = new byte[22]; //用户昵称 (GBK)
		public byte[] szPassword = new byte[33]; //登录密码
		public UInt16 wHeadPicIdx; //头像信息
		public byte cbOnOffFlag; //0 关闭 1打开
		public byte cbDailySawADCount; //每天看广告的次数
		public systemtime tLastSawADDate; //最后观看广告的时间
		public UInt32 dwMaxADWatchNumPerDay; //每天最多看广告的次数 (渠道设置)
		public UInt32 dwCompleteTask; //完成的任务 (按位)
		public UInt32[] dwRankBoardValues = new UInt32[(int)MatchScore.RankBoardType.MaxTypeNum]; //经验, 杀敌数, 存活时间, 魅力 (总, 今天, 本周), by MatchScore.RankBoardType
		public bool bIsOpenTotalRankBoard; //总榜是否开放

		//商城 (the shop): the owned items of each kind (按位, bit k of word k/32 is item k), whether they were
		//queried, and the chosen ones
		public bool[] IsGetUserServerStoreItem = new bool[5]; //0 角色 1 昵称颜色 2 特效 3 投掷物 4 幽灵
		public uint[] dwTaggerModelIndexs = new uint[8];
		public uint[] dwColorIndexs = new uint[8];
		public uint[] dwEffectIndexs = new uint[8];
		public uint[] dwHiderThrowIndexs = new uint[8];
		public uint[] dwGhostIndexs = new uint[8];
		public UInt16 wSelectModelIndex;
		public UInt16 wSelectColorIndex;
		public UInt16 wSelectEffectIndex;
		public UInt16 wSelectHiderThrowIndex;
		public UInt16 wSelectGhostIndex;
		public bool isBuyWeekCard; //是否购买周卡
		public bool isBuyMonthCard; //是否购买月卡

		//升级和充值奖励 (按位: bit i is row i of the activity's table)
		public Int64 lAmount; //充值总额
		public bool bIsOpenAllRechargeActivity; //显示全部充值档位
		public bool FirstRechargeQuerySuccess;
		public UInt32 dwCompleteFirstRecharge;
		public UInt32 dwReceiveFirstRecharge;
		public bool LevelUpQuerySuccess;
		public UInt32 dwCompleteLevelUp;
		public UInt32 dwReceiveLevelUp;
		public UInt32 dwCompleteLimitLevelUp;
		public UInt32 dwReceiveLimitLevelUp;
		public systemtime ActivityEndTime; //限时升级活动结束时间

		//扭蛋和图鉴 (the hide models: bit j of LHideModelIndexs[i] is model j of map i, as the store's kind 0 holds 16 maps)
		public Int64[] LHideModelIndexs = new Int64[16];
		public bool[] IsGetUserHideModel = new bool[16]; //a map's models were queried
		public bool bGPIsForAppleReview; //苹果审核版

		// the lobby's scrolling notice (RollText), empty when there is none
		public string szPublicNotice = ""; //公告

		//动作 (ActionMenu): the owned actions (按位, bit k of word k/32 is action k), whether they were queried
		public bool bIsGetActionIndexs;
		public uint[] dwActionIndexs = new uint[8];

		//头像和每日任务 (the avatar picker and the daily tasks)
		public UInt32 dwReceiveTask; //领取的任务和活跃度宝箱 (按位, as dwCompleteTask)
		public Byte cbCompleteDegree; //活跃度
		public UInt32 dwNumOfBecomeMvpToday; //今天成为MVP的次数
		public UInt32 ClassicGame; //今天完成的经典模式局数
		public UInt32 TeamWorkWin; //今天组队胜利的局数
		public bool bTodayCheckedOfSignIn; //今天已签到
		public UInt32 dwTodayKillCount { get { return dwRankBoardValues[(int)MatchScore.RankBoardType.DailyKill]; } }
		public UInt32 dwTodaySuriviveTime { get { return dwRankBoardValues[(int)MatchScore.RankBoardType.DailySurviveTime]; } }
	}
}
