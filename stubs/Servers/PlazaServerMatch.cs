// A plain stand-in of the game's servers: the match's part of the plaza, which takes the reports (kept in Reports
// and logged).
using System;
using System.Collections.Generic;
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
    }
}
