// A plain stand-in of the game's servers: the match's part of the plaza and the lobby. The plaza takes the
// reports (kept in Reports and logged); the lobby hands a team-up's room number (sub 245) to the friend.
using System;
using System.Collections.Generic;
using System.IO;
using GameNet;

namespace Servers
{
    public partial class PlazaServer
    {
        /// <summary>The reports taken, in order.</summary>
        public readonly List<CMD_GP_UploadReport> Reports = new List<CMD_GP_UploadReport>();

        void UploadReport(byte[] data)
        {
            CMD_GP_UploadReport kNetInfo = (CMD_GP_UploadReport)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_UploadReport));
            lock (Reports)
                Reports.Add(kNetInfo);
            Console.WriteLine("Plaza: user " + kNetInfo.dwReporterUserID + " reports user " + kNetInfo.dwBeingReportedUserID + " (type " + kNetInfo.cbReportType + "): " + GlobalUserInfo.GBToUtf8(kNetInfo.szReportContent));
        }

        /// <summary>Sub 245 goes on to its receiver, when that user's lobby link is there.</summary>
        void StartFriendPlayTogether(byte[] data)
        {
            CMD_GL_StartFriendPlayTogether kNetInfo = (CMD_GL_StartFriendPlayTogether)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GL_StartFriendPlayTogether));
            Stream receiver;
            lock (m_LobbyUsers)
                if (!m_LobbyUsers.TryGetValue(kNetInfo.dwReceiveUserID, out receiver))
                    return;
            Send(receiver, PlazaCmd.MDM_GL_LOBBY, 245, data);
        }
    }
}
