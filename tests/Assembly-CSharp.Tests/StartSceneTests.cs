/*
 * Exercises the start-up path: hot-update downloads from a local HTTP server, the config tables
 * HNGameManager reads, the network time fetch, the daily special offer, and the version check that
 * chooses between login and the update window. TestHttp starts one HttpServer per process on a
 * free loopback port and sets it as the default proxy, so the game's requests reach it. The server
 * serves update files packed from a temporary source folder. HotUpdateTests repack that folder to
 * change what is served, and can swap in a listener that cuts a download short. The remaining
 * tests set static state on CheckTimeFromNet, PlayerPrefs and HNGameManager before creating their
 * component and running frames.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The servers stand-in's HTTP side, once for the test run, reached through the proxy as the game does.</summary>
    static class TestHttp
    {
        /// <summary>
        /// Both folders carry a fresh GUID, so each process packs into its own temporary
        /// directories.
        /// </summary>
        public static readonly string SourceDir = Path.Combine(Path.GetTempPath(), "test-update-src-" + Guid.NewGuid().ToString("N"));
        public static readonly string UpdateDir = Path.Combine(Path.GetTempPath(), "test-update-" + Guid.NewGuid().ToString("N"));
        static Servers.HttpServer s_Server;

        public static void Start()
        {
            // Several test classes call Start; only the first call sets anything up.
            if (s_Server != null)
                return;
            // Listening on port 0 makes the system pick a free port; the probe is stopped so the
            // HttpServer can bind that same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Both HttpClient and WebRequest use this proxy, so the game's requests are sent to
            // the local server whatever host they name.
            WebProxy proxy = new WebProxy("http://127.0.0.1:" + port);
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
            Directory.CreateDirectory(Path.Combine(SourceDir, "jsonfile"));
            // Only Items.json goes into the source folder. Pack turns the folder into the served
            // files, including the MD5.txt the tests read.
            File.Copy(Path.Combine(EngineHost.ResourcesPath, "Items.json"), Path.Combine(SourceDir, "jsonfile", "Items.json"));
            Servers.UpdateFiles.Pack(SourceDir, UpdateDir);
            s_Server = new Servers.HttpServer(IPAddress.Loopback, port, UpdateDir);
            s_Server.Start();
        }

        /// <summary>
        /// Repacks after the source folder is edited; the running server keeps serving from the
        /// same UpdateDir.
        /// </summary>
        public static void Repack() { Servers.UpdateFiles.Pack(SourceDir, UpdateDir); }
    }

    public class HotUpdateTests : EngineTest
    {
        /// <summary>
        /// Runs one full hot update: the HotFix object must reach UpdateComplete and have
        /// deactivated itself. The extra tick lets the Destroy take effect before the next update
        /// starts.
        /// </summary>
        static void Update()
        {
            GameObject go = new GameObject("HotFix", typeof(HotFix));
            RunUntil(() => HotFix.State == HotFix.HotFixState.UpdateComplete);
            Assert.False(go.activeSelf);
            UnityEngine.Object.Destroy(go);
            EngineHost.Tick(0.02f);
        }

        [Fact]
        public void FetchesOnlyChangedFilesAndChecksTheirMd5()
        {
            TestHttp.Start();
            Update();
            // Each MD5.txt line has the form "/name|md5", and the downloaded Res and jsonfile must
            // hash to their lines.
            string res = HotFix.LocalResPath;
            string served = File.ReadAllText(Path.Combine(TestHttp.UpdateDir, "MD5.txt"));
            foreach (string name in new[] { "Res", "jsonfile" })
                Assert.Contains("/" + name + "|" + HotFix.md5file(Path.Combine(res, name)), served);
            // Res's write time is kept to show that the second update leaves an unchanged file
            // alone.
            DateTime manifestTime = File.GetLastWriteTimeUtc(Path.Combine(res, "Res"));

            string items = Path.Combine(TestHttp.SourceDir, "jsonfile", "Items.json");
            // The edit changes only Items.json, so after repacking only jsonfile's md5 differs and
            // only jsonfile should be fetched again.
            File.WriteAllText(items, File.ReadAllText(items).Replace("小镇", "新小镇"));
            TestHttp.Repack();
            // A short pause so that any rewrite of Res would show a later write time.
            System.Threading.Thread.Sleep(20);
            Update();

            Assert.Equal(manifestTime, File.GetLastWriteTimeUtc(Path.Combine(res, "Res")));
            Assert.Contains("/jsonfile|" + HotFix.md5file(Path.Combine(res, "jsonfile")), File.ReadAllText(Path.Combine(TestHttp.UpdateDir, "MD5.txt")));

            new GameObject("Manager", typeof(HNGameManager));
            // Reading the tables from the fetched files shows the edited map name.
            HNGameManager.GetInstance.ReadJsonFile();
            Assert.Equal("新小镇", HNGameManager.listItem[0].MapName);
        }

        [Fact]
        public void ADownloadCutOffMidwayIsFetchedAgain()
        {
            TestHttp.Start();
            // served is the proxy TestHttp set; the cutter's port takes its place until the first
            // download begins.
            IWebProxy served = WebRequest.DefaultWebProxy;
            TcpListener cutter = new TcpListener(IPAddress.Loopback, 0);
            cutter.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)cutter.LocalEndpoint).Port);
            // The sizes' and the first download's link: the download's body ends before its length, then the link is back.
            new System.Threading.Thread(() =>
            {
                // Each connection's request line and headers are read, then answered with a 200
                // that promises 10 bytes and sends none before closing. Non-GET requests keep the
                // loop going; the first GET ends it and puts the real proxy back, so the retry
                // reaches the server.
                for (bool cut = false; !cut; )
                    using (TcpClient client = cutter.AcceptTcpClient())
                    {
                        StreamReader reader = new StreamReader(client.GetStream());
                        cut = reader.ReadLine().StartsWith("GET");
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        if (cut)
                            WebRequest.DefaultWebProxy = served;
                        byte[] head = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 10\r\nConnection: close\r\n\r\n");
                        client.GetStream().Write(head, 0, head.Length);
                    }
                cutter.Stop();
            }) { IsBackground = true }.Start();
            try
            {
                Update();
            }
            finally
            {
                // Restored in finally as well, in case the update finished without the cutter ever
                // seeing a GET.
                WebRequest.DefaultWebProxy = served;
            }
            // Passes only if the cut-off file was fetched again in full, so its md5 matches the
            // served one.
            Assert.Contains("/jsonfile|" + HotFix.md5file(Path.Combine(HotFix.LocalResPath, "jsonfile")), File.ReadAllText(Path.Combine(TestHttp.UpdateDir, "MD5.txt")));
        }
    }

    public class ConfigTableTests : EngineTest
    {
        [Fact]
        public void ReadJsonFileFillsTheTablesFromResources()
        {
            new GameObject("Manager", typeof(HNGameManager));
            HNGameManager.GetInstance.ReadJsonFile();
            // Each assert pins one table to a known entry of the bundled JSON resources.
            Assert.Equal(3, HNGameManager.listTagger.Count);
            Assert.Equal("Models/Lamp", HNGameManager.listItem[0].SchemeItem.ModelNameList[1].Path);
            Assert.Contains(HNGameManager.ChannelInfo, c => c.Code == 134 && c.ChildCode == "default");
            // Casting to Color32 compares exact byte values instead of float components.
            Assert.Equal(new Color32(255, 215, 0, 255), (Color32)HNGameManager.listPersonalityColors[1].NickNameColor);
            Assert.Equal(6, HNGameManager.Activities.FirstRechargeList[0].RechargeValue);
            Assert.Equal(3, HNGameManager.listTaggerAction.Count);
        }
    }
}

namespace Tests
{
    using GameNet;
    using HotUpdate;
    using UnityEngine.UI;

    public class NetworkTimeTests : EngineTest
    {
        [Fact]
        public void ReadsTheServedTimeIntoItsFields()
        {
            TestHttp.Start();
            // A year of 0 means no time has arrived yet; the loop runs until the fetch sets it.
            CheckTimeFromNet.year = 0;
            new GameObject("Loom", typeof(Loom));
            new GameObject("CheckTimeFromNet", typeof(CheckTimeFromNet));
            RunUntil(() => CheckTimeFromNet.year != 0);
            DateTime now = DateTime.Now;
            Assert.Equal(now.Year, CheckTimeFromNet.year);
            Assert.Equal(now.Day, CheckTimeFromNet.day);
            // The served time must be within 5 seconds of local time, and LoginTime gets the same
            // value.
            Assert.True(Math.Abs((now - CheckTimeFromNet.NetTime).TotalSeconds) < 5);
            Assert.Equal(CheckTimeFromNet.NetTime, CheckTimeFromNet.LoginTime);
            // Rebuilding NetTime exactly from the split fields shows it carries no part below a
            // second.
            Assert.Equal(new DateTime(CheckTimeFromNet.year, CheckTimeFromNet.mouth, CheckTimeFromNet.day, CheckTimeFromNet.hour, CheckTimeFromNet.min, CheckTimeFromNet.sec), CheckTimeFromNet.NetTime);
        }
    }

    public class SpecialFavorableTests : EngineTest
    {
        static SpecialFavorable Offer()
        {
            // SpecialFavorable.Destroy runs first so the new offer is created on a clean slate.
            SpecialFavorable.Destroy();
            SpecialFavorable offer = new GameObject("SpecialFavorable", typeof(SpecialFavorable)).GetComponent<SpecialFavorable>();
            List<serverSpecialFavorableInfo> list = GlobalUserInfo.GetInstance().m_SpecialFavorableDetailInfoList;
            list.Clear();
            // One offer with Diamond 0, Gold 5000 and EggCoin 2: the diamond slot hides and gold
            // moves to the first place.
            list.Add(new serverSpecialFavorableInfo { Diamond = 0, Gold = 5000, EggCoin = 2 });
            CheckTimeFromNet.day = 18;
            // LoginTime is 10:20 on day 18 and LocalTime five minutes back, so the offer's clock
            // reads about 10:25.
            CheckTimeFromNet.LoginTime = new DateTime(2026, 12, 18, 10, 20, 0);
            CheckTimeFromNet.LocalTime = DateTime.Now.AddMinutes(-5);
            return offer;
        }

        [Fact]
        public void CountsDownTheHourFromTheDaysFirstLogin()
        {
            PlayerPrefs.SetInt("DaySpecialFavorable", 18);
            // The day's first login is stored as 10:00 on day 18, so the hour runs to 11:00. At
            // about 10:25 that leaves 34 or 35 minutes, hence "00:3" and the range check on the
            // minute digits.
            PlayerPrefs.SetString("FirstLoginOfToday", new DateTime(2026, 12, 18, 10, 0, 0).ToString());
            SpecialFavorable offer = Offer();
            offer.ShowSpecialFavorable();
            Frame();
            Assert.True(offer.SpecialFavorableButton.activeSelf);
            Assert.StartsWith("00:3", offer.SpecialFavorableButton.transform.Find("RemainTime").GetComponent<Text>().text);
            Assert.InRange(int.Parse(offer.SpecialFavorableButton.transform.Find("RemainTime").GetComponent<Text>().text.Substring(3, 2)), 34, 35);
            Transform content = offer.SpecialFavorableWindows.transform.Find("Content");
            Assert.False(content.Find("DiamondObj").gameObject.activeSelf);
            Assert.Equal("x5000", content.Find("GoldObj/ObjImage/Var").GetComponent<Text>().text);
            Assert.Equal(0, content.Find("GoldObj").GetSiblingIndex());
            Assert.Equal(2, content.Find("EggObj").GetSiblingIndex());
        }

        [Fact]
        public void ANewDayStartsTheHourAndABoughtOfferStaysHidden()
        {
            // The stored day 17 differs from day 18, so this counts as a new day. The stored day
            // becomes 18 and the hour restarts from the 10:20 login, leaving about 55 minutes at
            // 10:25, hence "00:5".
            PlayerPrefs.SetInt("DaySpecialFavorable", 17);
            PlayerPrefs.SetInt("isBuy", 1);
            SpecialFavorable offer = Offer();
            offer.ShowSpecialFavorable();
            Frame();
            Assert.Equal(18, PlayerPrefs.GetInt("DaySpecialFavorable"));
            Assert.StartsWith("00:5", offer.SpecialFavorableButton.transform.Find("RemainTime").GetComponent<Text>().text);

            // A second offer on day 18, which is now stored, with its button hidden must stay
            // hidden after ShowSpecialFavorable.
            offer.HideSpecialFavorable();
            SpecialFavorable again = Offer();
            again.SpecialFavorableButton.SetActive(false);
            again.ShowSpecialFavorable();
            Frame();
            Assert.False(again.SpecialFavorableButton.activeSelf);
        }
    }

    public class VersionCheckTests : EngineTest
    {
        [Theory]
        [InlineData(PlazaVersionCheckResul.Equal, true)]
        [InlineData(PlazaVersionCheckResul.AdviceUpdate, true)]
        [InlineData(PlazaVersionCheckResul.MustUpdate, false)]
        public void ShowsLoginOrTheUpdateWindow(PlazaVersionCheckResul result, bool login)
        {
            // These statics are set as though the update had finished and no version result had
            // arrived yet.
            HotFix.State = HotFix.HotFixState.UpdateComplete;
            HNGameManager.s_ePlazaVersionCheckResult = PlazaVersionCheckResul.NotAvailable;
            new GameObject("GameManager", typeof(HNGameManager));
            new GameObject("EventHandle", typeof(EventHandle));
            VersionCheck version = new GameObject("Version", typeof(Text), typeof(VersionCheck)).GetComponent<VersionCheck>();
            // During the first half second the version text and channel are filled while the
            // result is still NotAvailable, and the login button stays hidden.
            Run(0.5f);
            Assert.Equal("1.0.3.1", version.GetComponent<Text>().text);
            Assert.False(version.LoginButton.activeSelf);
            Assert.Equal(134, VersionCheck.ThisChannel.Code);
            Assert.Equal(5u, GlobalUserInfo.GetInstance().GetGlobalUserData().dwMaxADWatchNumPerDay);

            // Equal and AdviceUpdate show the login button; MustUpdate shows the update window
            // instead. The visitor button stays hidden in all three cases.
            HNGameManager.s_ePlazaVersionCheckResult = result;
            Run(0.5f);
            Assert.Equal(login, version.LoginButton.activeSelf);
            Assert.Equal(!login, version.UpdateWindow.activeSelf);
            Assert.False(version.YouKeLoginButton.activeSelf);
        }

        [Fact]
        public void ShowsLoginWithoutAnEventHandle()
        {
            HotFix.State = HotFix.HotFixState.UpdateComplete;
            HNGameManager.s_ePlazaVersionCheckResult = PlazaVersionCheckResul.Equal;
            // With ThisChannel cleared and no EventHandle created, the channel must still resolve
            // to 134 and login must still show.
            VersionCheck.ThisChannel = null;
            new GameObject("GameManager", typeof(HNGameManager));
            VersionCheck version = new GameObject("Version", typeof(Text), typeof(VersionCheck)).GetComponent<VersionCheck>();
            Run(0.5f);
            Assert.True(version.LoginButton.activeSelf);
            Assert.Equal(134, VersionCheck.ThisChannel.Code);
        }
    }
}
