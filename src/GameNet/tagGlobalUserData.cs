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
	}
}
