// A plain stand-in of the game's servers: the plaza's egg gacha, collection (图鉴) and puzzle exchange (user service
// subs 30-39). A user's hide models are the shop's kind 0 in ServerData.Store (item 64 * map + model, as the store
// query answers them), the egg coins the User's CardPack, the carbon and puzzle pieces ServerData.Collect. The models,
// the egg prices (SystemParameterList by name: GoldEggPrice1/5 in egg coins, DiamondEggPrice1/5 in diamonds), the fuse
// prices (SystemParameterList[rarity + 5], as Collection reads them) and the puzzle awards come from the game's own
// config table. A draw picks models at random from all maps; a model drawn again gives back half its fuse price in carbon.
using System;
using System.Collections.Generic;
using System.IO;
using GameNet;

namespace Servers
{
    public partial class PlazaServer
    {
        const byte HideModelKind = 0;
        readonly Random m_Random = new Random();

        ServerData.CollectUser CollectUser(uint userID)
        {
            ServerData.CollectUser c;
            if (!m_Data.Collect.TryGetValue(userID, out c))
                m_Data.Collect[userID] = c = new ServerData.CollectUser();
            return c;
        }

        void CollectLogon(ServerData.User user, ref CMD_GP_LogonSuccess kNetInfo)
        {
            lock (m_Data)
            {
                kNetInfo.dwCarbon = CollectUser(user.UserID).Carbon;
                kNetInfo.dwPuzzle = CollectUser(user.UserID).Puzzle;
            }
        }

        /// <summary>The fuse price of a model (its rarity's row), or -1 for no such model.</summary>
        int FusePrice(int map, int index)
        {
            Items items = Table();
            if (map >= items.ItemList.Count || index >= Math.Min(64, items.ItemList[map].SchemeItem.ModelNameList.Count))
                return -1;
            int row = items.ItemList[map].SchemeItem.ModelNameList[index].Rarity + 5;
            return row < items.SystemParameterList.Count ? items.SystemParameterList[row].Value : -1;
        }

        static long HideModelMask(List<int> owned, int map)
        {
            long mask = 0;
            foreach (int k in owned)
                if (k / 64 == map)
                    mask |= 1L << (k % 64);
            return mask;
        }

        void CollectService(Stream stream, int sub, byte[] data)
        {
            byte[] answer = null;
            switch (sub)
            {
                case PlazaCmd.SUB_GP_QUERY_USER_HIDE_MODEL:
                {
                    CMD_GP_QUERY_USER_HIDE_MODEL kNetInfo = (CMD_GP_QUERY_USER_HIDE_MODEL)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_QUERY_USER_HIDE_MODEL));
                    CMD_GP_QueryUserHideModelResult kResult = new CMD_GP_QueryUserHideModelResult { cbMapID = kNetInfo.cbMapID };
                    lock (m_Data)
                        kResult.ModelIndex = HideModelMask(Owned(StoreUser(kNetInfo.dwUserID), HideModelKind), kNetInfo.cbMapID);
                    answer = StructConverterByteArray.StructToBytes(kResult);
                    break;
                }
                case PlazaCmd.SUB_GP_FUSE:
                    answer = StructConverterByteArray.StructToBytes(Fuse((CMD_GP_Fuse)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_Fuse))));
                    break;
                case PlazaCmd.SUB_GP_OPEN_PACK:
                    answer = OpenPack((CMD_GP_RequestOpenPack)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_RequestOpenPack)));
                    break;
                case PlazaCmd.SUB_GP_EXCHANGE_BY_PUZZLE:
                    answer = StructConverterByteArray.StructToBytes(PuzzleExchange((CMD_GP_ExchangScoreInfo)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ExchangScoreInfo))));
                    break;
            }
            if (answer != null)
                Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, sub, answer);
        }

        /// <summary>Makes an unowned model owned for its fuse price in carbon: 0 done, 1 no such model or user, 2 owned
        /// already, 3 too little carbon.</summary>
        CMD_GP_FuseResult Fuse(CMD_GP_Fuse kNetInfo)
        {
            CMD_GP_FuseResult kResult = new CMD_GP_FuseResult { cbResultCode = 1, cbMapId = kNetInfo.cbMapId, cbModleIndex = kNetInfo.cbModelIndex };
            int price = FusePrice(kNetInfo.cbMapId, kNetInfo.cbModelIndex);
            lock (m_Data)
            {
                if (m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID) == null)
                    return kResult;
                ServerData.CollectUser c = CollectUser(kNetInfo.dwUserID);
                List<int> owned = Owned(StoreUser(kNetInfo.dwUserID), HideModelKind);
                int item = kNetInfo.cbMapId * 64 + kNetInfo.cbModelIndex;
                if (price >= 0 && owned.Contains(item))
                    kResult.cbResultCode = 2;
                else if (price >= 0 && c.Carbon < price)
                    kResult.cbResultCode = 3;
                else if (price >= 0)
                {
                    c.Carbon -= (uint)price;
                    owned.Add(item);
                    kResult.cbResultCode = 0;
                }
                kResult.dwCarbon = c.Carbon;
                kResult.lModelIndex = HideModelMask(owned, kNetInfo.cbMapId);
            }
            return kResult;
        }

        /// <summary>CMD_GP_RequestOpenPackResult as its StreamValue reads it: bSuccessed 0 drawn, 1 no such egg, 2 no such
        /// user, 3 too few egg coins (the gold egg), 4 too few diamonds, 5 no price for that many draws.</summary>
        byte[] OpenPack(CMD_GP_RequestOpenPack kNetInfo)
        {
            Items items = Table();
            List<int> pool = new List<int>();
            for (int map = 0; map < Math.Min(16, items.ItemList.Count); map++)
                for (int i = 0; i < Math.Min(64, items.ItemList[map].SchemeItem.ModelNameList.Count); i++)
                    pool.Add(map * 64 + i);
            SystemParameter price = items.SystemParameterList.Find(p => p.Name == (kNetInfo.cbEggType == 0 ? "GoldEggPrice" : "DiamondEggPrice") + kNetInfo.cbOpenPackNum);
            byte code = 0;
            List<tagOpenPackItem> prizes = new List<tagOpenPackItem>();
            ServerData.User user;
            ServerData.CollectUser c = null;
            lock (m_Data)
            {
                user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                if (user == null)
                    code = 2;
                else if (kNetInfo.cbEggType > 1 || kNetInfo.cbOpenPackNum == 0 || pool.Count == 0)
                    code = 1;
                else if (price == null)
                    code = 5;
                else if (kNetInfo.cbEggType == 0 && user.CardPack < price.Value)
                    code = 3;
                else if (kNetInfo.cbEggType == 1 && user.Insure < price.Value)
                    code = 4;
                else
                {
                    if (kNetInfo.cbEggType == 0)
                        user.CardPack -= price.Value;
                    else
                        user.Insure -= price.Value;
                    List<int> owned = Owned(StoreUser(user.UserID), HideModelKind);
                    c = CollectUser(user.UserID);
                    for (int n = 0; n < kNetInfo.cbOpenPackNum; n++)
                    {
                        int item = pool[m_Random.Next(pool.Count)];
                        tagOpenPackItem prize = new tagOpenPackItem { MapID = (byte)(item / 64), ItemIndex = (byte)(item % 64) };
                        if (owned.Contains(item))
                        {
                            prize.IsContain = 1;
                            prize.Carbon = (byte)Math.Min(255, FusePrice(prize.MapID, prize.ItemIndex) / 2);
                            c.Carbon += prize.Carbon;
                        }
                        else
                            owned.Add(item);
                        prizes.Add(prize);
                    }
                }
                if (user != null)
                    c = CollectUser(user.UserID);
            }
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(code);
            w.Write(kNetInfo.cbEggType);
            w.Write((byte)prizes.Count);
            w.Write(user == null ? 0 : user.CardPack);
            w.Write(user == null ? 0 : user.Insure);
            w.Write(user == null ? 0 : user.Score);
            w.Write(c == null ? 0u : c.Carbon);
            foreach (tagOpenPackItem prize in prizes)
                w.Write(StructConverterByteArray.StructToBytes(prize));
            return ms.ToArray();
        }

        /// <summary>Trades a row's puzzle pieces for its award: 0 done (lAwardResult the user's new gold, diamonds or egg
        /// coins, or the item's index), 1 no such row or user, 2 too few pieces, 3 the item owned already.</summary>
        CMD_GP_ExchangeByPuzzleResult PuzzleExchange(CMD_GP_ExchangScoreInfo kNetInfo)
        {
            List<CollectPuzzle> rows = Table().Activities.CollectPuzzleList;
            CollectPuzzle row = kNetInfo.cbItemID < rows.Count ? rows[kNetInfo.cbItemID] : null;
            CMD_GP_ExchangeByPuzzleResult kResult = new CMD_GP_ExchangeByPuzzleResult { cbResultCode = 1, cbExchangeByPuzzleIndex = kNetInfo.cbItemID };
            lock (m_Data)
            {
                ServerData.User user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                if (user == null)
                    return kResult;
                ServerData.CollectUser c = CollectUser(user.UserID);
                bool isItem = row != null && Array.IndexOf(new int[] { 3, 4, 7 }, row.AwardType) >= 0;
                List<int> owned = row == null ? null : Owned(StoreUser(user.UserID), (byte)row.AwardType);
                if (row == null || !isItem && Array.IndexOf(new int[] { 0, 1, 9 }, row.AwardType) < 0)
                    kResult.cbResultCode = 1;
                else if (c.Puzzle < row.ExchangeValue)
                    kResult.cbResultCode = 2;
                else if (isItem && owned.Contains(row.AwardNum))
                    kResult.cbResultCode = 3;
                else
                {
                    c.Puzzle -= (uint)row.ExchangeValue;
                    kResult.cbResultCode = 0;
                    kResult.cbAwardType = (byte)row.AwardType;
                    switch ((Store.StoreGoodsType)row.AwardType)
                    {
                        case Store.StoreGoodsType.Gold: kResult.lAwardResult = user.Score += row.AwardNum; break;
                        case Store.StoreGoodsType.Diamond: kResult.lAwardResult = user.Insure += row.AwardNum; break;
                        case Store.StoreGoodsType.EggCoin: kResult.lAwardResult = user.CardPack += row.AwardNum; break;
                        default:
                            owned.Add(row.AwardNum);
                            kResult.lAwardResult = row.AwardNum;
                            break;
                    }
                }
                kResult.dwPuzzle = c.Puzzle;
            }
            return kResult;
        }
    }
}
