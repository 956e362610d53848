using System;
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
        public static readonly string SourceDir = Path.Combine(Path.GetTempPath(), "test-update-src-" + Guid.NewGuid().ToString("N"));
        public static readonly string UpdateDir = Path.Combine(Path.GetTempPath(), "test-update-" + Guid.NewGuid().ToString("N"));
        static Servers.HttpServer s_Server;

        public static void Start()
        {
            if (s_Server != null)
                return;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            WebProxy proxy = new WebProxy("http://127.0.0.1:" + port);
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
            Directory.CreateDirectory(Path.Combine(SourceDir, "jsonfile"));
            File.Copy(Path.Combine(EngineHost.ResourcesPath, "Items.json"), Path.Combine(SourceDir, "jsonfile", "Items.json"));
            Servers.UpdateFiles.Pack(SourceDir, UpdateDir);
            s_Server = new Servers.HttpServer(IPAddress.Loopback, port, UpdateDir);
            s_Server.Start();
        }

        public static void Repack() { Servers.UpdateFiles.Pack(SourceDir, UpdateDir); }
    }

    public class HotUpdateTests : EngineTest
    {
        static void RunUntil(Func<bool> done, float seconds = 30f)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed.TotalSeconds < seconds)
            {
                EngineHost.Tick(0.02f);
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(done(), "timed out");
        }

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
            string res = HotFix.LocalResPath;
            string served = File.ReadAllText(Path.Combine(TestHttp.UpdateDir, "MD5.txt"));
            foreach (string name in new[] { "Res", "jsonfile" })
                Assert.Contains("/" + name + "|" + HotFix.md5file(Path.Combine(res, name)), served);
            DateTime manifestTime = File.GetLastWriteTimeUtc(Path.Combine(res, "Res"));

            string items = Path.Combine(TestHttp.SourceDir, "jsonfile", "Items.json");
            File.WriteAllText(items, File.ReadAllText(items).Replace("小镇", "新小镇"));
            TestHttp.Repack();
            System.Threading.Thread.Sleep(20);
            Update();

            Assert.Equal(manifestTime, File.GetLastWriteTimeUtc(Path.Combine(res, "Res")));
            Assert.Contains("/jsonfile|" + HotFix.md5file(Path.Combine(res, "jsonfile")), File.ReadAllText(Path.Combine(TestHttp.UpdateDir, "MD5.txt")));

            new GameObject("Manager", typeof(HNGameManager));
            HNGameManager.GetInstance.ReadJsonFile();
            Assert.Equal("新小镇", HNGameManager.listItem[0].MapName);
        }
    }

    public class ConfigTableTests : EngineTest
    {
        [Fact]
        public void ReadJsonFileFillsTheTablesFromResources()
        {
            new GameObject("Manager", typeof(HNGameManager));
            HNGameManager.GetInstance.ReadJsonFile();
            Assert.Equal(3, HNGameManager.listTagger.Count);
            Assert.Equal("Models/Lamp", HNGameManager.listItem[0].SchemeItem.ModelNameList[1].Path);
            Assert.Contains(HNGameManager.ChannelInfo, c => c.Code == 134 && c.ChildCode == "default");
            Assert.Equal(new Color32(255, 215, 0, 255), (Color32)HNGameManager.listPersonalityColors[1].NickNameColor);
            Assert.Equal(6, HNGameManager.Activities.FirstRechargeList[0].RechargeValue);
            Assert.Equal(2, HNGameManager.listTaggerAction.Count);
        }
    }
}
