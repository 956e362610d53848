// A plain stand-in of the game's servers: the plaza's exchange of diamonds (ServerData.User.Insure) for the claw
// machine's coins (the user's claw account, ClawHall.cs), at the rate of ServerData.json's Claw.DiamondsPerCoin
// (user service sub 60). Too few diamonds are refused.
using System.IO;
using GameNet;

namespace Servers
{
    public partial class PlazaServer
    {
        void ExchangeWaWaBi(Stream stream, byte[] data)
        {
            CMD_GP_ExchangeWaWaBi kNetInfo = (CMD_GP_ExchangeWaWaBi)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ExchangeWaWaBi));
            CMD_GP_ExchangeWaWaBiFinalResult kResult = new CMD_GP_ExchangeWaWaBiFinalResult();
            lock (m_Data)
            {
                ServerData.User user = m_Data.Users.Find(u => u.UserID == kNetInfo.dwUserID);
                if (user == null)
                    return;
                ClawData.User account = ClawHall.Account(m_Data, user);
                if (kNetInfo.dwDiamond > 0 && kNetInfo.dwDiamond <= user.Insure)
                {
                    user.Insure -= kNetInfo.dwDiamond;
                    account.Info.gold += kNetInfo.dwDiamond / m_Data.Claw.DiamondsPerCoin;
                    kResult.cbSuccess = 1;
                }
                kResult.dwWaWaBi = (uint)account.Info.gold;
                kResult.dwGold = (uint)user.Score;
                kResult.dwDiamond = (uint)user.Insure;
            }
            Send(stream, PlazaCmd.MDM_GP_USER_SERVICE, PlazaCmd.SUB_GP_EXCHANGE_WAWABI, StructConverterByteArray.StructToBytes(kResult));
        }
    }
}
