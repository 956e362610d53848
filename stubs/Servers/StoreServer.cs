// A plain stand-in of the game's servers: the plaza's shop and activity awards (user service subs 10-29).
// Each user's owned and chosen items, recharged amount, egg coins and received awards live in ServerData.Store;
// prices, levels and awards come from the game's own config table (Resources/Items.json), read as the game
// reads it. A purchase the user can't pay for, or an award not reached or taken before, is refused.
using System;
using System.Collections.Generic;
using System.IO;
using GameNet;
using Pathfinding.Serialization.JsonFx;

namespace Servers
{
    public partial class PlazaServer
    {
        Items m_Items;

        Items Table()
        {
            if (m_Items == null)
                m_Items = JsonReader.Deserialize<Items>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Items.json")));
            return m_Items;
        }

        ServerData.StoreUser StoreUser(uint userID)
        {
            ServerData.StoreUser s;
            if (!m_Data.Store.TryGetValue(userID, out s))
                m_Data.Store[userID] = s = new ServerData.StoreUser();
            return s;
        }

        static List<int> Owned(ServerData.StoreUser s, byte type)
        {
            List<int> owned;
            if (!s.Owned.TryGetValue(type, out owned))
                s.Owned[type] = owned = new List<int>();
            return owned;
        }

        void StoreLogon(ServerData.User user, ref CMD_GP_LogonSuccess kNetInfo)
        {
            lock (m_Data)
            {
                ServerData.StoreUser s = StoreUser(user.UserID);
                ushort model;
                s.Selected.TryGetValue((byte)Store.StoreGoodsType.TaggerModel, out model);
                kNetInfo.wSelectModelIndex = model;
                kNetInfo.lAmount = s.Amount;
                kNetInfo.ActivityEndTime = SystemTime(m_Data.ActivityEndTime);
            }
        }

        void StoreService(Stream stream, int sub, byte[] data)
        {
            switch (sub)
            {
                case PlazaCmd.SUB_GP_QUERY_USER_STORE_ITEM:
                {
                    CMD_GP_QUERY_USER_STORE_ITEM kNetInfo = (CMD_GP_QUERY_USER_STORE_ITEM)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QUERY_USER_STORE_ITEM));
                    CMD_GP_QueryUserStoreItemResult kResult = new CMD_GP_QueryUserStoreItemResult { cbQueryStoreItemType = kNetInfo.cbQueryStoreItemType, dwItemIndexs = new uint[32] };
                    lock (m_Data)
                    {
                        ServerData.StoreUser s = StoreUser(kNetInfo.dwUserID);
                        foreach (int k in Owned(s, kNetInfo.cbQueryStoreItemType))
                            if (k >= 0 && k < 32 * 32)
                                kResult.dwItemIndexs[k / 32] |= 1u << (k % 32);
                        s.Selected.TryGetValue(kNetInfo.cbQueryStoreItemType, out kResult.wSelectIndex);
                    }
                    Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(kResult));
                    break;
                }
                case PlazaCmd.SUB_GP_SAVE_STORE_SELECT_ITEMS:
                {
                    CMD_GP_SaveStoreSelectItems kNetInfo = (CMD_GP_SaveStoreSelectItems)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_SaveStoreSelectItems));
                    lock (m_Data)
                    {
                        Dictionary<byte, ushort> selected = StoreUser(kNetInfo.dwUserID).Selected;
                        selected[(byte)Store.StoreGoodsType.TaggerModel] = kNetInfo.wSelectModelIndex;
                        selected[(byte)Store.StoreGoodsType.NameColor] = kNetInfo.wSelectColorIndex;
                        selected[(byte)Store.StoreGoodsType.Effect] = kNetInfo.wSelectEffectIndex;
                        selected[(byte)Store.StoreGoodsType.HiderThrowObject] = kNetInfo.wSelectHiderThrowObjectIndex;
                        selected[(byte)Store.StoreGoodsType.Ghost] = kNetInfo.wSelectGhostIndex;
                    }
                    break;
                }
                case PlazaCmd.SUB_GP_BUY_STORE_ITEM:
                    Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(Buy((CMD_GP_BuyStoreItem)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_BuyStoreItem)))));
                    break;
                case PlazaCmd.SUB_GP_QUERY_COMPLETE_DEGREE:
                {
                    CMD_GP_QueryCompleteDegree kNetInfo = (CMD_GP_QueryCompleteDegree)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QueryCompleteDegree));
                    CMD_GP_UserCompleteDegreeResult kResult = new CMD_GP_UserCompleteDegreeResult { cbQueryType = kNetInfo.cbQueryType };
                    // 1 升级奖励, 2 限时升级, 3 充值奖励: the awards received
                    UserAwardId[] kinds = { UserAwardId.LevelUp, UserAwardId.LimitToLevelUp, UserAwardId.FirstRecharge };
                    if (kNetInfo.cbQueryType >= 1 && kNetInfo.cbQueryType <= 3)
                    {
                        lock (m_Data)
                            StoreUser(kNetInfo.dwUserID).Received.TryGetValue((byte)kinds[kNetInfo.cbQueryType - 1], out kResult.dwReceiveResult);
                        kResult.bSuccessed = 1;
                    }
                    else if (kNetInfo.cbQueryType == 0)
                        DailyTasks(kNetInfo.dwUserID, ref kResult); // DailyTaskServer.cs
                    Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(kResult));
                    break;
                }
                case PlazaCmd.SUB_GP_RECEIVE_LEVELUP_AWARD:
                    Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, StructConverterByteArray.StructToBytes(ReceiveAward((CMD_GP_UserAward)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_UserAward)))));
                    break;
            }
        }

        /// <summary>The price (after the discount, as the shop shows it) and pay type of an item on sale, or null.</summary>
        static int[] Price(int price, int payType, int discount, bool canBuy)
        {
            return canBuy ? new int[] { (int)(price * (discount / 100.0f)), payType } : null;
        }

        CMD_GP_BuyStoreItemResult Buy(CMD_GP_BuyStoreItem kNetInfo)
        {
            CMD_GP_BuyStoreItemResult kResult = new CMD_GP_BuyStoreItemResult { cbGoodsType = kNetInfo.cbGoodsType, wGoodsIndex = kNetInfo.wGoodsIndex };
            Items items = Table();
            int i = kNetInfo.wGoodsIndex;
            int[] price = null;
            long gold = 0;
            switch ((Store.StoreGoodsType)kNetInfo.cbGoodsType)
            {
                case Store.StoreGoodsType.Gold:
                    List<ShopItem> golds = items.ShopItemList.FindAll(s => s.Type == (int)Store.StoreGoodsType.Gold);
                    if (i < golds.Count)
                    {
                        price = Price(golds[i].Price, (int)Store.PayType.Diamond, golds[i].Discount, golds[i].CanBuy);
                        gold = golds[i].Num;
                    }
                    break;
                case Store.StoreGoodsType.TaggerModel:
                    Tagger t = items.TaggerList.Find(x => x.Index == i);
                    price = t == null ? null : Price(t.Price, t.PriceType, t.Discount, t.CanBuy);
                    break;
                case Store.StoreGoodsType.NameColor:
                    PersonalityColor c = items.PersonalityColorList.Find(x => x.Index == i);
                    price = c == null ? null : Price(c.Price, c.PriceType, c.Discount, c.CanBuy);
                    break;
                case Store.StoreGoodsType.Effect:
                    Effect e = items.EffectList.Find(x => x.Index == i);
                    price = e == null ? null : Price(e.Price, e.PriceType, e.Discount, e.CanBuy);
                    break;
                case Store.StoreGoodsType.HiderThrowObject:
                    HiderThrow h = items.HiderThrowList.Find(x => x.Index == i);
                    price = h == null ? null : Price(h.Price, h.PriceType, h.Discount, h.CanBuy);
                    break;
                case Store.StoreGoodsType.Ghost:
                    Ghost g = items.GhostList.Find(x => x.Index == i);
                    price = g == null ? null : Price(g.Price, g.PriceType, g.Discount, g.CanBuy);
                    break;
            }
            lock (m_Data)
            {
                ServerData.User user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                List<int> owned = user == null ? null : Owned(StoreUser(user.UserID), kNetInfo.cbGoodsType);
                string text;
                if (user == null || price == null || price[1] > (int)Store.PayType.Diamond || (gold == 0 && owned.Contains(i)))
                {
                    kResult.lResultCode = 1;
                    text = "该道具不能购买";
                }
                else if (price[1] == (int)Store.PayType.Gold && user.Score < price[0])
                {
                    kResult.lResultCode = 2;
                    text = "您的金币余额不足";
                }
                else if (price[1] == (int)Store.PayType.Diamond && user.Insure < price[0])
                {
                    kResult.lResultCode = 3;
                    text = "您的钻石余额不足";
                }
                else
                {
                    if (price[1] == (int)Store.PayType.Gold)
                        user.Score -= price[0];
                    else
                        user.Insure -= price[0];
                    user.Score += gold;
                    if (gold == 0)
                        owned.Add(i);
                    text = gold > 0 ? "获得金币x" + gold : "购买成功";
                }
                if (user != null)
                {
                    kResult.lUserScore = user.Score;
                    kResult.lUserInsure = user.Insure;
                }
                kResult.szDescribeString = GlobalUserInfo.Utf8ToGB(text, 128);
            }
            return kResult;
        }

        CMD_GP_ReceiveLevelUpAward ReceiveAward(CMD_GP_UserAward kNetInfo)
        {
            CMD_GP_ReceiveLevelUpAward kResult = new CMD_GP_ReceiveLevelUpAward { cbAwardType = kNetInfo.cbAwardId, cbAwardIndex = (byte)kNetInfo.nParam };
            StaticActivity table = Table().Activities;
            int i = kNetInfo.nParam;
            lock (m_Data)
            {
                ServerData.User user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                if (user == null || i < 0 || i >= 32)
                {
                    kResult.lResultCode = 1;
                    return kResult;
                }
                ServerData.StoreUser s = StoreUser(user.UserID);
                // the row's goal reached, and its gold, egg coins, diamonds and other item
                bool reached = false;
                int gold = 0, card = 0, diamond = 0, otherType = 0, otherIndex = 0;
                switch ((UserAwardId)kNetInfo.cbAwardId)
                {
                    case UserAwardId.LevelUp:
                        if (i < table.LevelUpList.Count)
                        {
                            LevelUp l = table.LevelUpList[i];
                            reached = user.Level >= l.Level;
                            gold = l.AwardGold;
                            card = l.AwardCard;
                        }
                        break;
                    case UserAwardId.LimitToLevelUp:
                        if (i < table.LimitToLevelUpList.Count)
                        {
                            LimitToLevelUp l = table.LimitToLevelUpList[i];
                            reached = user.Level >= l.Level && DateTime.Now < m_Data.ActivityEndTime;
                            gold = l.AwardGold;
                            card = l.AwardCard;
                            diamond = l.AwardDiamond;
                        }
                        break;
                    case UserAwardId.FirstRecharge:
                        if (i < table.FirstRechargeList.Count)
                        {
                            FirstRecharge f = table.FirstRechargeList[i];
                            reached = s.Amount >= f.RechargeValue;
                            gold = f.AwardGold;
                            card = f.AwardCard;
                            diamond = f.AwardDiamond;
                            otherType = f.AwardOtherType;
                            otherIndex = f.AwardOtherIndex;
                        }
                        break;
                }
                uint received;
                s.Received.TryGetValue(kNetInfo.cbAwardId, out received);
                if (!reached)
                    kResult.lResultCode = 1;
                else if ((received >> i & 1) != 0)
                    kResult.lResultCode = 2;
                else
                {
                    s.Received[kNetInfo.cbAwardId] = received | 1u << i;
                    user.Score += gold;
                    user.Insure += diamond;
                    user.CardPack += card;
                    // an item of the shop's kinds (name colour, tagger, effect, hider throw, ghost) is owned from now on
                    if (Array.IndexOf(new int[] { 2, 3, 4, 7, 8 }, otherType) >= 0)
                    {
                        if (!Owned(s, (byte)otherType).Contains(otherIndex))
                            Owned(s, (byte)otherType).Add(otherIndex);
                        kResult.cbOtherAwardType = (byte)otherType;
                        kResult.dwOtherAwardIndex = (uint)otherIndex;
                    }
                }
                kResult.lUserScore = user.Score;
                kResult.lUserInsure = user.Insure;
                kResult.lUserCardPack = user.CardPack;
            }
            return kResult;
        }
    }
}
