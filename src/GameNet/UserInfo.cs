/*
 * Sends the logged-in user's plaza requests and applies the answers. Each request fills a packed
 * CMD_GP struct and passes it to sendUserService, which marshals it, starts the link and sends it
 * under MDM_GP_USER_SERVICE with its sub id. Answers arrive in onEventTCPSocketRead, which decodes
 * the payload and then queues a lambda on Loom's main-thread queue. Each lambda writes the new
 * values into the shared tagGlobalUserData and refreshes whichever window is open. Two fields
 * carry request context to the answer: m_cbJustSawAD for the ad count and m_kMatchScore for the
 * leaderboard window.
 */
using System;
using UnityEngine;

namespace GameNet
{
	/// <summary>
	/// 用户服务: the logged-in user's requests to the plaza, on a link of their own; the answers update
	/// GlobalUserInfo on the main thread.
	/// </summary>
	public class UserInfo : CSocketMission
	{
		private static UserInfo _instance = null;

		/// <summary>
		/// Created on the first call from the plaza address and port in DF.shared(). Later calls
		/// reuse this instance, so changes to those settings after the first call are not picked
		/// up.
		/// </summary>
		public static UserInfo getInstance()
		{
			if (_instance == null)
			{
				_instance = new UserInfo(DF.shared().m_szPlazaAddr, DF.shared().m_wPlazaPort);
			}
			return _instance;
		}

		private UserInfo(byte[] url, int port) : base(url, port)
		{
		}

		/// <summary>
		/// 上次的看广告请求 (a hall's view, 1, is counted by the ad's own code: its answer brings the date only)
		/// </summary>
		private byte m_cbJustSawAD = 0;

		/// <summary>
		/// 查询和更新看广告信息: 0 查询, 1 大厅看了广告, 2 转盘看了广告
		/// </summary>
		public void QueryOrUpdateSawADInfo(byte cbJustSawAD)
		{
			// Kept for the answer handler, which skips the daily ad count when this is 1. A query
			// (0) or a wheel view (2) takes both the count and the date, while a hall view (1)
			// takes only the date. The handler reads the field when it runs, so a newer request
			// changes how an older answer is applied.
			m_cbJustSawAD = cbJustSawAD;
			CMD_GP_QueryOrUpdateSawADInfo kNetInfo = new CMD_GP_QueryOrUpdateSawADInfo();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbJustSawAD = cbJustSawAD;
			sendUserService(PlazaCmd.SUB_GP_QUERY_OR_UPDATE_SAWAD_INFO, kNetInfo);
		}

		/// <summary>
		/// 领取奖励
		/// </summary>
		public void PerformUserAward(UserAwardId eAwardId, int nParam)
		{
			CMD_GP_UserAward kNetInfo = new CMD_GP_UserAward();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbAwardId = (byte)eAwardId;
			kNetInfo.nParam = nParam;
			sendUserService(PlazaCmd.SUB_GP_USER_AWARD, kNetInfo);
		}

		/// <summary>
		/// 举报 a player (0: none) or send feedback; the text goes as GBK
		/// </summary>
		public void uploadReport(string strContent, uint dwBeingReportedUserID, byte cbReportType)
		{
			CMD_GP_UploadReport kNetInfo = new CMD_GP_UploadReport();
			kNetInfo.dwReporterUserID = GlobalUserInfo.getUserID();
			kNetInfo.dwBeingReportedUserID = dwBeingReportedUserID;
			kNetInfo.cbReportType = cbReportType;
			// The content is converted to GB with a fixed length of 256 so that it fits the
			// struct's fixed-size field.
			kNetInfo.szReportContent = GlobalUserInfo.Utf8ToGB(strContent, 256);
			sendUserService(PlazaCmd.SUB_GP_UPLOAD_REPORT, kNetInfo);
		}

		/// <summary>
		/// 查询公告: the lobby's scrolling notice (RollText), by its key name
		/// </summary>
		public void QueryPublicNotice()
		{
			CMD_GP_QueryNotice kNetInfo = new CMD_GP_QueryNotice();
			kNetInfo.szKeyName = GlobalUserInfo.Utf8ToGB("PublicNotice", 22);
			sendUserService(PlazaCmd.SUB_GP_QUERY_NOTICE, kNetInfo);
		}

		//------------------------------- 排行榜和邮箱 -----------------------------------//

		/// <summary>
		/// 排行榜窗口 (that the answer of queryTopPlayersInfo goes to)
		/// </summary>
		private MatchScore m_kMatchScore = null;

		/// <summary>
		/// 查询排行榜
		/// </summary>
		public void queryTopPlayersInfo(MatchScore kMatchScore, MatchScore.RankBoardType eRankBoardType)
		{
			// Only the latest window is kept. An answer to an earlier query is delivered to
			// whichever window asked last, and stays null until the first query.
			m_kMatchScore = kMatchScore;
			CMD_GP_QueryTopPlayersInfo kNetInfo = new CMD_GP_QueryTopPlayersInfo();
			kNetInfo.cbRankBoardType = (byte)eRankBoardType;
			sendUserService(PlazaCmd.SUB_GP_QUERY_TOP_PLAYERS_INFO, kNetInfo);
		}

		/// <summary>
		/// 查询邮件
		/// </summary>
		public void reqMail()
		{
			CMD_GP_QueryMail kNetInfo = new CMD_GP_QueryMail();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			sendUserService(PlazaCmd.SUB_GP_QUERY_MAIL, kNetInfo);
		}

		/// <summary>
		/// 邮件操作: 0 已读, 1 删除, 2 领取附件, 3 删除全部已读已领取邮件 (dwRecordID 为用户 I D)
		/// </summary>
		public void operateMail(uint dwRecordID, byte cbOperateType)
		{
			CMD_GP_OperateMail kNetInfo = new CMD_GP_OperateMail();
			kNetInfo.dwRecordID = dwRecordID;
			kNetInfo.cbOperateType = cbOperateType;
			sendUserService(PlazaCmd.SUB_GP_OPERATE_MAIL, kNetInfo);
		}

		/// <summary>
		/// These accessors only read GlobalUserInfo and hold no state of their own.
		/// </summary>
		public uint getUserID()
		{
			return GlobalUserInfo.getUserID();
		}

		public string getUserNicName()
		{
			return GlobalUserInfo.getNickName();
		}

		public byte getLevel()
		{
			return GlobalUserInfo.GetInstance().GetGlobalUserData().cbCurLevel;
		}

		public int getHeadIndex()
		{
			return GlobalUserInfo.getHeadIndex();
		}

		/// <summary>
		/// Each getter reads the rank board slot whose index is the enum's numeric value. The enum
		/// order must therefore match the layout of dwRankBoardValues. The slots are filled by
		/// leaderboard answers and by task awards, which set the experience slot.
		/// </summary>
		public uint getExp() { return getRankBoardValue(MatchScore.RankBoardType.Exp); }
		public uint getKillCount() { return getRankBoardValue(MatchScore.RankBoardType.Kill); }
		public uint getTodayKillCount() { return getRankBoardValue(MatchScore.RankBoardType.DailyKill); }
		public uint getThisWeekKillCount() { return getRankBoardValue(MatchScore.RankBoardType.WeeklyKill); }
		public uint getSurviveTime() { return getRankBoardValue(MatchScore.RankBoardType.SurviveTime); }
		public uint getTodaySurviveTime() { return getRankBoardValue(MatchScore.RankBoardType.DailySurviveTime); }
		public uint getThisWeekSurviveTime() { return getRankBoardValue(MatchScore.RankBoardType.WeeklySurviveTime); }
		public uint getLoveLiness() { return getRankBoardValue(MatchScore.RankBoardType.LoveLiness); }
		public uint getTodayLoveLiness() { return getRankBoardValue(MatchScore.RankBoardType.DailyLoveLiness); }
		public uint getThisWeekLoveLiness() { return getRankBoardValue(MatchScore.RankBoardType.WeeklyLoveLiness); }

		private uint getRankBoardValue(MatchScore.RankBoardType eRankBoardType)
		{
			return GlobalUserInfo.GetInstance().GetGlobalUserData().dwRankBoardValues[(int)eRankBoardType];
		}

		/// <summary>
		/// 排行榜结果: the user's own entry, if listed, brings the user's value and level up to date; then the
		/// window shows the board.
		/// </summary>
		private void onTopPlayersInfoResult(CMD_GP_TopPlayersInfoResult kNetInfo)
		{
			tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
			foreach (TopPlayersInfoItem kItem in kNetInfo.TopPlayersInfoItems)
			{
				// Only the user's own entry changes local data. The length check stops a board
				// type beyond the array from throwing. iValue is signed, so a negative value cast
				// to uint wraps: -1 becomes 4294967295.
				if (kItem.dwUserID == userdata.dwUserID && kNetInfo.cbRankBoardType < userdata.dwRankBoardValues.Length)
				{
					userdata.dwRankBoardValues[kNetInfo.cbRankBoardType] = (uint)kItem.iValue;
					userdata.cbCurLevel = kItem.cbCurLevel;
				}
			}
			// Without a prior queryTopPlayersInfo the window is null and only the user's own
			// values are updated.
			if (m_kMatchScore != null)
			{
				m_kMatchScore.SaveTopPlayerInfo(kNetInfo);
			}
		}

		/// <summary>
		/// 收藏查询: the owned items of one kind (Store.StoreGoodsType; 1: the actions)
		/// </summary>
		public void QueryUserStoreItem(byte cbQueryStoreItemType)
		{
			CMD_GP_QUERY_USER_STORE_ITEM kNetInfo = new CMD_GP_QUERY_USER_STORE_ITEM();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbQueryStoreItemType = cbQueryStoreItemType;
			sendUserService(PlazaCmd.SUB_GP_QUERY_USER_STORE_ITEM, kNetInfo);
		}

		/// <summary>
		/// 保存选择的角色, 昵称颜色, 特效, 投掷物和幽灵
		/// </summary>
		public void SaveStoreSelectItems()
		{
			tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
			CMD_GP_SaveStoreSelectItems kNetInfo = new CMD_GP_SaveStoreSelectItems();
			kNetInfo.dwUserID = userdata.dwUserID;
			kNetInfo.wSelectModelIndex = userdata.wSelectModelIndex;
			kNetInfo.wSelectColorIndex = userdata.wSelectColorIndex;
			kNetInfo.wSelectEffectIndex = userdata.wSelectEffectIndex;
			kNetInfo.wSelectHiderThrowObjectIndex = userdata.wSelectHiderThrowIndex;
			kNetInfo.wSelectGhostIndex = userdata.wSelectGhostIndex;
			sendUserService(PlazaCmd.SUB_GP_SAVE_STORE_SELECT_ITEMS, kNetInfo);
		}

		/// <summary>
		/// 购买道具 with gold or diamonds (gold is bought with diamonds)
		/// </summary>
		public void BuyStoreItem(Store.StoreGoodsType eGoodsType, int nGoodsIndex, Store.PayType ePayType)
		{
			CMD_GP_BuyStoreItem kNetInfo = new CMD_GP_BuyStoreItem();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbGoodsType = (byte)eGoodsType;
			// The index is narrowed to ushort, so values above 65535 wrap; for example, 65536 is
			// sent as 0.
			kNetInfo.wGoodsIndex = (ushort)nGoodsIndex;
			kNetInfo.cbPayType = (byte)ePayType;
			sendUserService(PlazaCmd.SUB_GP_BUY_STORE_ITEM, kNetInfo);
		}

		/// <summary>
		/// 完成度查询: 0 每日任务, 1 升级奖励, 2 限时升级, 3 充值奖励
		/// </summary>
		public void QueryCompleteDegree(byte cbQueryType)
		{
			CMD_GP_QueryCompleteDegree kNetInfo = new CMD_GP_QueryCompleteDegree();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbQueryType = cbQueryType;
			sendUserService(PlazaCmd.SUB_GP_QUERY_COMPLETE_DEGREE, kNetInfo);
		}

		/// <summary>
		/// 领取升级, 限时升级或充值奖励 (the row of its activity table)
		/// </summary>
		public void ReceiveLevelUpAward(UserAwardId eAwardId, byte cbIndex)
		{
			CMD_GP_UserAward kNetInfo = new CMD_GP_UserAward();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbAwardId = (byte)eAwardId;
			// The row index widens into nParam, so the same CMD_GP_UserAward struct as
			// PerformUserAward is sent under a different sub id.
			kNetInfo.nParam = cbIndex;
			sendUserService(PlazaCmd.SUB_GP_RECEIVE_LEVELUP_AWARD, kNetInfo);
		}

		//------------------------------- 扭蛋, 图鉴和拼图兑换 -----------------------------------//

		/// <summary>
		/// 查询一张地图拥有的躲藏模型 (the answer goes to Collection)
		/// </summary>
		public void QueryUserHideModel(byte cbMapID)
		{
			CMD_GP_QUERY_USER_HIDE_MODEL kNetInfo = new CMD_GP_QUERY_USER_HIDE_MODEL();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbMapID = cbMapID;
			sendUserService(PlazaCmd.SUB_GP_QUERY_USER_HIDE_MODEL, kNetInfo);
		}

		/// <summary>
		/// 用魔块合成模型
		/// </summary>
		public void Fuse(byte cbMapId, byte cbModelIndex)
		{
			CMD_GP_Fuse kNetInfo = new CMD_GP_Fuse();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbMapId = cbMapId;
			kNetInfo.cbModelIndex = cbModelIndex;
			sendUserService(PlazaCmd.SUB_GP_FUSE, kNetInfo);
		}

		/// <summary>
		/// 扭蛋: cbEggType 0 金币扭蛋 1 钻石扭蛋 (the answer goes to Lottery)
		/// </summary>
		public void OpenPack(byte cbOpenPackNum, byte cbEggType)
		{
			CMD_GP_RequestOpenPack kNetInfo = new CMD_GP_RequestOpenPack();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbOpenPackNum = cbOpenPackNum;
			kNetInfo.cbEggType = cbEggType;
			sendUserService(PlazaCmd.SUB_GP_OPEN_PACK, kNetInfo);
		}

		/// <summary>
		/// 拼图兑换 (the row of HNGameManager.Activities.CollectPuzzleList)
		/// </summary>
		public void PuzzleExchange(byte cbIndex)
		{
			CMD_GP_ExchangScoreInfo kNetInfo = new CMD_GP_ExchangScoreInfo();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbItemID = cbIndex;
			// The exchange type is fixed to the puzzle goods kind. Only the row index varies
			// between calls.
			kNetInfo.cbExchangeType = (byte)Store.StoreGoodsType.Puzzle;
			sendUserService(PlazaCmd.SUB_GP_EXCHANGE_BY_PUZZLE, kNetInfo);
		}

		//------------------------------- 头像和每日任务 -----------------------------------//

		/// <summary>
		/// 领取每日任务或活跃度宝箱的奖励 (the row of listTask)
		/// </summary>
		public void ReceiveTaskAward(UserAwardId eAwardId, byte cbIndex)
		{
			CMD_GP_UserAward kNetInfo = new CMD_GP_UserAward();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.cbAwardId = (byte)eAwardId;
			kNetInfo.nParam = cbIndex;
			sendUserService(PlazaCmd.SUB_GP_RECEIVE_TASK_AWARD, kNetInfo);
		}

		/// <summary>
		/// 更换头像
		/// </summary>
		public void ModifyHeadPic(ushort wHeadPicIdx)
		{
			CMD_GP_ModifyHeadPic kNetInfo = new CMD_GP_ModifyHeadPic();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			kNetInfo.wHeadPicIdx = wHeadPicIdx;
			sendUserService(PlazaCmd.SUB_GP_MODIFY_HEAD_PIC, kNetInfo);
		}

		/// <summary>
		/// 兑换娃娃币: gold and diamonds for the claw machine's coins (the server's rate)
		/// </summary>
		public void requestExchangeWaWaBi(int gold, uint diamond)
		{
			CMD_GP_ExchangeWaWaBi kNetInfo = new CMD_GP_ExchangeWaWaBi();
			kNetInfo.dwUserID = GlobalUserInfo.getUserID();
			// Gold is cast to uint, so a negative amount wraps to a large value.
			kNetInfo.dwGold = (uint)gold;
			kNetInfo.dwDiamond = diamond;
			sendUserService(PlazaCmd.SUB_GP_EXCHANGE_WAWABI, kNetInfo);
		}

		/// <summary>
		/// The owned-item words of a shop kind (Store.StoreGoodsType), null for the others
		/// </summary>
		private static uint[] getStoreItemIndexs(tagGlobalUserData userdata, int type)
		{
			// Only these five kinds keep ownership words. Any other kind, such as gold, diamonds
			// or egg coins, returns null, and callers skip it.
			switch ((Store.StoreGoodsType)type)
			{
				case Store.StoreGoodsType.TaggerModel: return userdata.dwTaggerModelIndexs;
				case Store.StoreGoodsType.NameColor: return userdata.dwColorIndexs;
				case Store.StoreGoodsType.Effect: return userdata.dwEffectIndexs;
				case Store.StoreGoodsType.HiderThrowObject: return userdata.dwHiderThrowIndexs;
				case Store.StoreGoodsType.Ghost: return userdata.dwGhostIndexs;
			}
			return null;
		}

		/// <summary>
		/// 动作的查询类型 (ActionMenu's QueryUserStoreItem)
		/// </summary>
		private const byte QUERY_ACTION_ITEM = 1;

		/// <summary>
		/// 动作: the owned actions arrive; the open action ring builds its slices
		/// </summary>
		private static void onActionIndexs(tagGlobalUserData userdata, uint[] dwItemIndexs)
		{
			// Only the shorter length is copied. A longer answer is cut off, and a shorter one
			// leaves the rest of dwActionIndexs as it was.
			Array.Copy(dwItemIndexs, userdata.dwActionIndexs, Math.Min(userdata.dwActionIndexs.Length, dwItemIndexs.Length));
			// Set even when the ring is closed, so the arrival is recorded for later.
			userdata.bIsGetActionIndexs = true;
			if (ActionMenu.GetInstance != null && ActionMenu.GetInstance.isActiveAndEnabled)
			{
				ActionMenu.GetInstance.InitAction();
			}
		}

		private static void setStoreItemOwned(tagGlobalUserData userdata, int type, long index)
		{
			uint[] items = getStoreItemIndexs(userdata, type);
			// Each word holds 32 items. Index 37 goes to word 37/32 = 1, bit 37%32 = 5. A negative
			// index, an index past the last word, or a kind without words changes nothing.
			if (items != null && index >= 0 && index / 32 < items.Length)
			{
				items[index / 32] |= 1u << (int)(index % 32);
			}
		}

		private void sendUserService(int sub, object kNetInfo)
		{
			// Every request follows this same path. start() is called before each send rather than
			// once per session.
			byte[] cbuf = StructConverterByteArray.StructToBytes(kNetInfo);
			start();
			send(PlazaCmd.MDM_GP_USER_SERVICE, sub, cbuf, cbuf.Length);
		}

		public override void onEventTCPSocketError(Exception errorCode)
		{
			Debug.LogError("UserInfo exception: " + errorCode.Message);
		}

		public override bool onEventTCPSocketRead(int main, int sub, byte[] data, int dataSize)
		{
			// Other main ids are not handled here and return false, as do sub ids not listed
			// below.
			if (main != PlazaCmd.MDM_GP_USER_SERVICE)
				return false;
			switch (sub)
			{
				case PlazaCmd.SUB_GP_QUERY_OR_UPDATE_SAWAD_INFO:
				{
					// Decoding happens on the reading thread. The struct is captured by the
					// lambda, and only the queued code touches user data and Unity objects.
					CMD_GP_QueryOrUpdateSawADInfoResult kNetInfo = (CMD_GP_QueryOrUpdateSawADInfoResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryOrUpdateSawADInfoResult));
					Loom.QueueOnMainThread(() =>
					{
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						if (m_cbJustSawAD != 1)
							userdata.cbDailySawADCount = kNetInfo.cbDailySawADCount;
						userdata.tLastSawADDate = kNetInfo.tLastSawADDate;
					});
					return true;
				}
				case PlazaCmd.SUB_GP_QUERY_NOTICE:
				{
					CMD_GP_PublicNotice kNetInfo = (CMD_GP_PublicNotice)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_PublicNotice));
					Loom.QueueOnMainThread(() =>
					{
						// A nonzero result code leaves the stored notice unchanged.
						if (kNetInfo.lResultCode != 0)
							return;
						string strNotice = GlobalUserInfo.GBToUtf8(kNetInfo.szDescribeString);
						GlobalUserInfo.GetInstance().GetGlobalUserData().szPublicNotice = strNotice;
						// a notice bar that has started already scrolls it from now on
						RollText kRollText = UnityEngine.Object.FindObjectOfType<RollText>();
						if (kRollText != null)
							kRollText.GetComponent<UnityEngine.UI.Text>().text = strNotice;
					});
					return true;
				}
				case PlazaCmd.SUB_GP_QUERY_USER_STORE_ITEM:
				{
					CMD_GP_QueryUserStoreItemResult kNetInfo = (CMD_GP_QueryUserStoreItemResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryUserStoreItemResult));
					Loom.QueueOnMainThread(() =>
					{
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						// Type 0 carries each map's hidden-model mask as two words, low word
						// first. Words 5 and 1 give (1<<32)|5 = 4294967301. The loop reads 2 ×
						// LHideModelIndexs.Length words.
						if (kNetInfo.cbQueryStoreItemType == 0)
						{
							// 头像: each map's hidden models, two words a map
							for (int i = 0; i < userdata.LHideModelIndexs.Length; i++)
							{
								userdata.LHideModelIndexs[i] = (long)((ulong)kNetInfo.dwItemIndexs[2 * i + 1] << 32 | kNetInfo.dwItemIndexs[2 * i]);
								userdata.IsGetUserHideModel[i] = true;
							}
							if (Head.GetInstance != null)
								Head.GetInstance.ResetHeadImg();
							return;
						}
						// Actions are stored in their own array and do not go through
						// getStoreItemIndexs.
						if (kNetInfo.cbQueryStoreItemType == QUERY_ACTION_ITEM)
						{
							onActionIndexs(userdata, kNetInfo.dwItemIndexs);
							return;
						}
						uint[] items = getStoreItemIndexs(userdata, kNetInfo.cbQueryStoreItemType);
						if (items == null)
							return;
						// Same shorter-length copy as for actions. Bits beyond the answer's words
						// keep their old values.
						Array.Copy(kNetInfo.dwItemIndexs, items, Math.Min(items.Length, kNetInfo.dwItemIndexs.Length));
						// Kinds that reach this point all have ownership words, so the selection
						// is set for each of them.
						switch ((Store.StoreGoodsType)kNetInfo.cbQueryStoreItemType)
						{
							case Store.StoreGoodsType.TaggerModel: userdata.wSelectModelIndex = kNetInfo.wSelectIndex; break;
							case Store.StoreGoodsType.NameColor: userdata.wSelectColorIndex = kNetInfo.wSelectIndex; break;
							case Store.StoreGoodsType.Effect: userdata.wSelectEffectIndex = kNetInfo.wSelectIndex; break;
							case Store.StoreGoodsType.HiderThrowObject: userdata.wSelectHiderThrowIndex = kNetInfo.wSelectIndex; break;
							case Store.StoreGoodsType.Ghost: userdata.wSelectGhostIndex = kNetInfo.wSelectIndex; break;
						}
						// the lobby's stands show the chosen model and effect
						bool bOnStand = kNetInfo.cbQueryStoreItemType == (byte)Store.StoreGoodsType.TaggerModel || kNetInfo.cbQueryStoreItemType == (byte)Store.StoreGoodsType.Effect;
						if (bOnStand && CreateOrJoinRoom.GetInstance != null)
							CreateOrJoinRoom.GetInstance.ShowChosenOnStands();
						// The Store is notified for every kind that reaches this point, after
						// local data has been updated.
						Store.OnQueryServerUserStoreItem(kNetInfo.cbQueryStoreItemType);
					});
					return true;
				}
				case PlazaCmd.SUB_GP_BUY_STORE_ITEM:
				{
					CMD_GP_BuyStoreItemResult kNetInfo = (CMD_GP_BuyStoreItemResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_BuyStoreItemResult));
					Loom.QueueOnMainThread(() =>
					{
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						// On failure the balances stay as they were, but the server's message is
						// still shown below.
						if (kNetInfo.lResultCode == 0)
						{
							userdata.lUserScore = kNetInfo.lUserScore;
							userdata.lUserInsure = kNetInfo.lUserInsure;
							// Buying gold sets no ownership bit. The new score and insure totals
							// already cover it.
							if (kNetInfo.cbGoodsType != (byte)Store.StoreGoodsType.Gold)
							{
								setStoreItemOwned(userdata, kNetInfo.cbGoodsType, kNetInfo.wGoodsIndex);
								Store.OnBought((Store.StoreGoodsType)kNetInfo.cbGoodsType, kNetInfo.wGoodsIndex);
							}
							if (CreateOrJoinRoom.GetInstance != null)
								CreateOrJoinRoom.GetInstance.UpdateInfo();
						}
						GameSceneUIHandler.ShowLog(GlobalUserInfo.GBToUtf8(kNetInfo.szDescribeString), 3f);
					});
					return true;
				}
				case PlazaCmd.SUB_GP_QUERY_COMPLETE_DEGREE:
				{
					CMD_GP_UserCompleteDegreeResult kNetInfo = (CMD_GP_UserCompleteDegreeResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_UserCompleteDegreeResult));
					Loom.QueueOnMainThread(() =>
					{
						// A failed query is dropped without a message. Query types outside 0 to 3
						// fall through the switch and change nothing.
						if (kNetInfo.bSuccessed == 0)
							return;
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						switch (kNetInfo.cbQueryType)
						{
							case 0:
								userdata.dwCompleteTask = kNetInfo.dwCompleteResult;
								userdata.dwReceiveTask = kNetInfo.dwReceiveResult;
								userdata.cbCompleteDegree = kNetInfo.cbCompleteDegree;
								// an open window shows them now, a closed one when it opens
								if (MovableWindow.GetInstance() != null && MovableWindow.GetInstance().isActiveAndEnabled)
									MovableWindow.GetInstance().Refresh();
								break;
							case 1:
								userdata.dwReceiveLevelUp = kNetInfo.dwReceiveResult;
								// These flags record that the query has completed, separately from
								// the bit values themselves.
								userdata.LevelUpQuerySuccess = true;
								if (LeveLUpAward.GetInstance() != null)
									LeveLUpAward.GetInstance().ContentInit();
								break;
							case 2:
								userdata.dwReceiveLimitLevelUp = kNetInfo.dwReceiveResult;
								if (LimitToLevelUpAward.GetInstance() != null)
									LimitToLevelUpAward.GetInstance().ContentInit();
								break;
							case 3:
								userdata.dwReceiveFirstRecharge = kNetInfo.dwReceiveResult;
								userdata.FirstRechargeQuerySuccess = true;
								if (FirstRechargeAward.GetInstance() != null)
									FirstRechargeAward.GetInstance().ContentInit();
								break;
						}
					});
					return true;
				}
				case PlazaCmd.SUB_GP_RECEIVE_LEVELUP_AWARD:
				{
					CMD_GP_ReceiveLevelUpAward kNetInfo = (CMD_GP_ReceiveLevelUpAward)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ReceiveLevelUpAward));
					Loom.QueueOnMainThread(() =>
					{
						if (kNetInfo.lResultCode != 0)
						{
							GameSceneUIHandler.ShowLog("奖励领取失败", 3f);
							return;
						}
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						userdata.lUserScore = kNetInfo.lUserScore;
						userdata.lUserInsure = kNetInfo.lUserInsure;
						userdata.lCardPack = kNetInfo.lUserCardPack;
						// An extra award of a kind without ownership words is ignored by
						// setStoreItemOwned.
						setStoreItemOwned(userdata, kNetInfo.cbOtherAwardType, kNetInfo.dwOtherAwardIndex);
						// One bit per award row: index 3 gives 8. C# masks a uint shift count to
						// its low five bits, so index 33 also gives bit 1.
						uint bit = 1u << kNetInfo.cbAwardIndex;
						// Award types other than these three update only the balances and the
						// extra item.
						switch ((UserAwardId)kNetInfo.cbAwardType)
						{
							case UserAwardId.LevelUp:
								userdata.dwReceiveLevelUp |= bit;
								if (LeveLUpAward.GetInstance() != null)
									LeveLUpAward.GetInstance().ContentInit();
								break;
							case UserAwardId.FirstRecharge:
								userdata.dwReceiveFirstRecharge |= bit;
								if (FirstRechargeAward.GetInstance() != null)
									FirstRechargeAward.GetInstance().ContentInit();
								break;
							case UserAwardId.LimitToLevelUp:
								userdata.dwReceiveLimitLevelUp |= bit;
								if (LimitToLevelUpAward.GetInstance() != null)
									LimitToLevelUpAward.GetInstance().ContentInit();
								break;
						}
						// The lobby info is refreshed whatever the award type.
						if (CreateOrJoinRoom.GetInstance != null)
							CreateOrJoinRoom.GetInstance.UpdateInfo();
					});
					return true;
				}
				case PlazaCmd.SUB_GP_USER_AWARD:
				{
					CMD_GP_UserAwardResult kNetInfo = (CMD_GP_UserAwardResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_UserAwardResult));
					Loom.QueueOnMainThread(() =>
					{
						if (kNetInfo.lResultCode == 0)
						{
							tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
							userdata.lUserScore = kNetInfo.lUserScore;
							userdata.lUserInsure = kNetInfo.lUserInsure;
							// the tutorial's award is one egg coin (the answer has no egg-coin field)
							if (kNetInfo.cbAwardId == (byte)UserAwardId.CompleteNewGuide)
								userdata.lCardPack += 1;
							if (CreateOrJoinRoom.GetInstance != null)
								CreateOrJoinRoom.GetInstance.UpdateInfo();
							// a task's award (the share's) changes the daily tasks
							if (kNetInfo.cbAwardId == (byte)UserAwardId.Task)
								QueryCompleteDegree(0);
						}
						GameSceneUIHandler.ShowLog(GlobalUserInfo.GBToUtf8(kNetInfo.szDescribeString), 3f);
					});
					return true;
				}
				case PlazaCmd.SUB_GP_RECEIVE_TASK_AWARD:
				{
					CMD_GP_ReceiveTaskAward kNetInfo = (CMD_GP_ReceiveTaskAward)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ReceiveTaskAward));
					Loom.QueueOnMainThread(() =>
					{
						if (kNetInfo.lResultCode != 0)
						{
							GameSceneUIHandler.ShowLog("奖励领取失败", 3f);
							return;
						}
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						userdata.lUserScore = kNetInfo.lUserScore;
						userdata.lUserInsure = kNetInfo.lUserInsure;
						userdata.lCardPack = kNetInfo.lUserCardPack;
						// The experience slot of the rank board values doubles as the user's
						// experience, and the level is replaced alongside it.
						userdata.dwRankBoardValues[(int)MatchScore.RankBoardType.Exp] = (uint)kNetInfo.lUserExp;
						userdata.cbCurLevel = kNetInfo.cbLevel;
						userdata.cbCompleteDegree = kNetInfo.cbUserDegree;
						userdata.dwCompleteTask |= 1u << kNetInfo.cbTaskIndex; // a box's too
						// The index is marked both completed and received, for boxes as well as
						// tasks.
						userdata.dwReceiveTask |= 1u << kNetInfo.cbTaskIndex;
						// Refreshed even when the window is inactive.
						if (MovableWindow.GetInstance() != null)
							MovableWindow.GetInstance().RefreshActivityAwardReceivedUIs();
						if (CreateOrJoinRoom.GetInstance != null)
							CreateOrJoinRoom.GetInstance.UpdateInfo();
					});
					return true;
				}
				case PlazaCmd.SUB_GP_MODIFY_HEAD_PIC:
				{
					CMD_GP_ModifyHeadPic kNetInfo = (CMD_GP_ModifyHeadPic)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ModifyHeadPic));
					Loom.QueueOnMainThread(() =>
					{
						// The server's value replaces the local one, whatever was requested.
						GlobalUserInfo.GetInstance().GetGlobalUserData().wHeadPicIdx = kNetInfo.wHeadPicIdx;
						if (CreateOrJoinRoom.GetInstance != null)
							CreateOrJoinRoom.GetInstance.UpdateInfo();
					});
					return true;
				}
				case PlazaCmd.SUB_GP_EXCHANGE_WAWABI:
				{
					CMD_GP_ExchangeWaWaBiFinalResult kNetInfo = (CMD_GP_ExchangeWaWaBiFinalResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ExchangeWaWaBiFinalResult));
					Loom.QueueOnMainThread(() =>
					{
						if (kNetInfo.cbSuccess != 0)
						{
							// The diamond total is replaced by the server's value only on success.
							// A failed exchange changes nothing and shows no message.
							GlobalUserInfo.GetInstance().GetGlobalUserData().lUserInsure = kNetInfo.dwDiamond;
							// the claw hall logs into its lobby again for the new coins
							Gloabl.isExForRmb = true;
						}
					});
					return true;
				}
				case PlazaCmd.SUB_GP_QUERY_TOP_PLAYERS_INFO:
				{
					// This answer is parsed by StreamValue with dataSize rather than by
					// fixed-struct marshalling, because the item list varies in length.
					CMD_GP_TopPlayersInfoResult kNetInfo = new CMD_GP_TopPlayersInfoResult();
					kNetInfo.StreamValue(data, dataSize);
					Loom.QueueOnMainThread(() => onTopPlayersInfoResult(kNetInfo));
					return true;
				}
				case PlazaCmd.SUB_GP_QUERY_MAIL:
				{
					// The raw buffer is captured and parsed later by Mailbox. If no mailbox
					// exists, the answer is dropped.
					Loom.QueueOnMainThread(() =>
					{
						if (Mailbox.GetInstance() != null)
							Mailbox.GetInstance().SaveMailInfo(data, dataSize);
					});
					return true;
				}
				case PlazaCmd.SUB_GP_OPERATE_MAIL:
				{
					Loom.QueueOnMainThread(() =>
					{
						if (Mailbox.GetInstance() != null)
							Mailbox.GetInstance().ReceiveMailAttachmentResult(data, dataSize);
					});
					return true;
				}
				case PlazaCmd.SUB_GP_QUERY_USER_HIDE_MODEL:
				{
					CMD_GP_QueryUserHideModelResult kNetInfo = (CMD_GP_QueryUserHideModelResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryUserHideModelResult));
					Loom.QueueOnMainThread(() =>
					{
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						// A map id beyond the array is ignored rather than indexing out of range.
						if (kNetInfo.cbMapID >= userdata.LHideModelIndexs.Length)
							return;
						userdata.LHideModelIndexs[kNetInfo.cbMapID] = kNetInfo.ModelIndex;
						userdata.IsGetUserHideModel[kNetInfo.cbMapID] = true;
						if (Collection.GetInstance() != null)
							Collection.GetInstance().ResetHideModelItemsOfOwned();
					});
					return true;
				}
				case PlazaCmd.SUB_GP_FUSE:
				{
					CMD_GP_FuseResult kNetInfo = (CMD_GP_FuseResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_FuseResult));
					Loom.QueueOnMainThread(() =>
					{
						// The carbon total is set whether or not the fusion succeeded.
						GlobalUserInfo.setUserCarbon(kNetInfo.dwCarbon);
						if (kNetInfo.cbResultCode == 0)
							GlobalUserInfo.GetInstance().GetGlobalUserData().LHideModelIndexs[kNetInfo.cbMapId] = kNetInfo.lModelIndex;
						if (Collection.GetInstance() == null)
							return;
						if (kNetInfo.cbResultCode == 0)
							Collection.GetInstance().FuseModelResult(kNetInfo.cbMapId, kNetInfo.cbModleIndex);
						else
							Collection.GetInstance().FreeFuse();
					});
					return true;
				}
				case PlazaCmd.SUB_GP_OPEN_PACK:
				{
					CMD_GP_RequestOpenPackResult kNetInfo = new CMD_GP_RequestOpenPackResult();
					kNetInfo.StreamValue(data, dataSize);
					Loom.QueueOnMainThread(() =>
					{
						// Found by search at run time. If no Lottery object exists, the result is
						// discarded.
						Lottery lottery = UnityEngine.Object.FindObjectOfType<Lottery>();
						if (lottery != null)
							lottery.OpenPackResult(kNetInfo);
					});
					return true;
				}
				case PlazaCmd.SUB_GP_EXCHANGE_BY_PUZZLE:
				{
					CMD_GP_ExchangeByPuzzleResult kNetInfo = (CMD_GP_ExchangeByPuzzleResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ExchangeByPuzzleResult));
					Loom.QueueOnMainThread(() =>
					{
						tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
						// The puzzle count is updated whether or not the exchange succeeded.
						userdata.dwPuzzle = kNetInfo.dwPuzzle;
						if (kNetInfo.cbResultCode == 0)
						{
							// the award: gold, diamonds and egg coins come as the new total, an item as its index
							switch ((Store.StoreGoodsType)kNetInfo.cbAwardType)
							{
								case Store.StoreGoodsType.Gold: userdata.lUserScore = kNetInfo.lAwardResult; break;
								case Store.StoreGoodsType.Diamond: userdata.lUserInsure = kNetInfo.lAwardResult; break;
								case Store.StoreGoodsType.EggCoin: userdata.lCardPack = kNetInfo.lAwardResult; break;
								// For item kinds lAwardResult is an item index, not a total. Kinds
								// without ownership words are ignored.
								default: setStoreItemOwned(userdata, kNetInfo.cbAwardType, kNetInfo.lAwardResult); break;
							}
							if (CreateOrJoinRoom.GetInstance != null)
								CreateOrJoinRoom.GetInstance.UpdateInfo();
						}
						// The puzzle window is refreshed on failure too, so it shows the new
						// puzzle count.
						if (CollectPuzzleWindow.Instance != null)
							CollectPuzzleWindow.Instance.ContentInit();
					});
					return true;
				}
			}
			return false;
		}
	}
}
