/*
 * Starts one set of local servers for all tests through TestPlaza, then checks the plaza's version
 * answer, account and visitor logins, a failed login, and CSocketMission's reassembly of packets
 * split across TCP reads. TestPlaza.Start loads ServerData.json, picks free loopback ports,
 * rewrites the port entries of a copied ServerSettings.txt and points EngineHost at the copy. It
 * then starts the plaza, lobby, room and claw servers. Scene() sets the plaza's versions, resets
 * the static check result and waits for a new answer, so every login test begins after the version
 * check.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using GameNet;
using HotUpdate;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The servers stand-in's plaza and lobby, once for the test run, on free ports: the game reads them from
    /// a copy of its Resources whose ServerSettings names those ports.</summary>
    static class TestPlaza
    {
        public static Servers.ServerData Data;
        public static Servers.PlazaServer Server;
        public static int LobbyPort, RoomPort;
        public static readonly Servers.ClawGate Gate = new Servers.ClawGate();
        public static int GatePort;

        public static void Start()
        {
            // Data doubles as the started flag, so servers and ports are set up once per test run.
            if (Data != null)
                return;
            Data = Servers.ServerData.Load(Path.Combine(AppContext.BaseDirectory, "ServerData.json"));
            // Each port comes from FreePort. RoomPort keeps its value for other tests, and
            // GatePort is taken further down.
            int plazaPort = FreePort(), lobbyPort = FreePort(), roomPort = RoomPort = FreePort();
            // A unique temp folder leaves the original Resources untouched while
            // ServerSettings.txt is rewritten.
            string dir = Path.Combine(Path.GetTempPath(), "test-resources-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(EngineHost.ResourcesPath, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(dir, Path.GetRelativePath(EngineHost.ResourcesPath, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string settings = Path.Combine(dir, "ServerSettings.txt");
            // Each entry keeps its name and gets the chosen port; an entry absent from the file is
            // left as it is.
            string text = Regex.Replace(File.ReadAllText(settings), @"PlazaPort=\d+", "PlazaPort=" + plazaPort);
            text = Regex.Replace(text, @"RoomPort=\d+", "RoomPort=" + roomPort);
            text = Regex.Replace(text, @"WawajiPort=\d+", "WawajiPort=" + (GatePort = FreePort()));
            File.WriteAllText(settings, Regex.Replace(text, @"LobbyPort=\d+", "LobbyPort=" + lobbyPort));
            // From here on the game reads the copy with the new ports.
            EngineHost.ResourcesPath = dir;
            Server = new Servers.PlazaServer(Data);
            Server.Start(IPAddress.Loopback, plazaPort, lobbyPort);
            LobbyPort = lobbyPort;
            new Servers.RoomServer().Start(IPAddress.Loopback, roomPort);
            new Servers.ClawRoom(Data, Gate, new Servers.ClawHall(Data, Gate));
            // LoggedOn is wired to the gate before the gate starts listening.
            Server.LoggedOn += Gate.LoggedOn;
            Gate.Start(IPAddress.Loopback, GatePort);
        }

        static int FreePort()
        {
            // Port 0 lets the OS pick a free port, which is read back and released for a server to
            // bind.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }

    public class LoginTests : EngineTest
    {
        /// <summary>GameLand's login against the plaza: Loom and the LoginScene (its Start sends the version check).</summary>
        static LoginScene Scene(string plazaVersion = "", string requiredVersion = "")
        {
            TestPlaza.Start();
            TestPlaza.Data.PlazaVersion = plazaVersion;
            TestPlaza.Data.RequiredPlazaVersion = requiredVersion;
            // Resetting to NotAvailable means the wait below ends on this test's answer, not on
            // one left by an earlier test.
            HNGameManager.s_ePlazaVersionCheckResult = PlazaVersionCheckResul.NotAvailable;
            EngineHost.SceneBuilder = name => name == "GameHall";
            new GameObject("Loom", typeof(Loom));
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            RunUntil(() => HNGameManager.s_ePlazaVersionCheckResult != PlazaVersionCheckResul.NotAvailable);
            return login;
        }


        /// <summary>
        /// An empty plaza version gives Equal, a plaza version alone gives AdviceUpdate, and the
        /// same version also required gives MustUpdate.
        /// </summary>
        [Theory]
        [InlineData("", "", PlazaVersionCheckResul.Equal)]
        [InlineData("1.0.4.0", "", PlazaVersionCheckResul.AdviceUpdate)]
        [InlineData("1.0.4.0", "1.0.4.0", PlazaVersionCheckResul.MustUpdate)]
        public void VersionCheckSetsTheServersAnswer(string plazaVersion, string requiredVersion, PlazaVersionCheckResul expected)
        {
            Scene(plazaVersion, requiredVersion);
            Assert.Equal(expected, HNGameManager.s_ePlazaVersionCheckResult);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LoginFillsGlobalUserInfoAndLoadsGameHall(bool visitor)
        {
            LoginScene login = Scene();
            // Users[1] is the account used. A visitor login makes a new user instead, looked up
            // later by the id the client received.
            Servers.ServerData.User user = TestPlaza.Data.Users[1];
            if (visitor)
            {
                login.YouKeLogin();
            }
            else
            {
                login.AccountInput.text = user.GameID.ToString();
                login.PasswordInput.text = user.Password;
                login.Login();
            }
            RunUntil(() => SceneManager.GetActiveScene().name == "GameHall");
            if (visitor)
                user = TestPlaza.Data.Users.Find(u => u.UserID == GlobalUserInfo.getUserID());
            Assert.Equal(user.NickName, GlobalUserInfo.getNickName());
            Assert.Equal(user.Score, GlobalUserInfo.getUserScore());
            Assert.Equal(user.Insure, GlobalUserInfo.getUserInsure());
            // Only the visitor's nickname starts with the visitor prefix.
            Assert.Equal(visitor, user.NickName.StartsWith("游客"));
            // The public notice arrives after the hall loads, so it is awaited rather than
            // asserted at once.
            RunUntil(() => GlobalUserInfo.GetInstance().GetGlobalUserData().szPublicNotice == TestPlaza.Data.Notices["PublicNotice"]);
        }

        [Fact]
        public void LoginFailureShowsItsText()
        {
            LoginScene login = Scene();
            login.AccountInput.text = TestPlaza.Data.Users[0].GameID.ToString();
            // A wrong password for an existing GameID: the log shows the server's failure text and
            // the scene never becomes GameHall.
            login.PasswordInput.text = "wrong";
            login.Login();
            Text log = GameObject.Find("Canvas/LogText").GetComponent<Text>();
            RunUntil(() => log.text != "");
            Assert.Equal("帐号不存在或者密码输入有误，请查证后再次尝试登录！", log.text);
            Assert.NotEqual("GameHall", SceneManager.GetActiveScene().name);
        }
    }

    public class SocketMissionTests
    {
        class Recorder : CSocketMission
        {
            public readonly BlockingCollection<string> Packets = new BlockingCollection<string>();

            /// <summary>
            /// The address is given as NUL-padded ASCII bytes, together with the listener's port.
            /// </summary>
            public Recorder(int port) : base(Encoding.ASCII.GetBytes("127.0.0.1\0\0"), port) { }

            public override bool onEventTCPSocketRead(int main, int sub, byte[] data, int dataSize)
            {
                // Records each packet as main/sub:payload, reading only dataSize bytes of data.
                Packets.Add(main + "/" + sub + ":" + Encoding.ASCII.GetString(data, 0, dataSize));
                return true;
            }
        }

        [Fact]
        public void PacketsSplitAcrossReadsArriveWhole()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Recorder mission = new Recorder(((IPEndPoint)listener.LocalEndpoint).Port);
            mission.start();
            using (TcpClient server = listener.AcceptTcpClient())
            {
                // size 5, main 10, sub 256, "hello"; then size 2, main 1, sub 100, "ok" (little-endian header)
                byte[] bytes = { 5, 0, 0, 0, 10, 0, 0, 1, (byte)'h', (byte)'e', (byte)'l', (byte)'l', (byte)'o', 2, 0, 0, 0, 1, 0, 100, 0, (byte)'o', (byte)'k' };
                // Writes of 3, 4, 3 and 13 bytes. Two cuts fall inside the first 8-byte header and
                // one after 2 payload bytes, and the last write holds the rest of hello plus the
                // whole second packet.
                int[] cuts = { 0, 3, 7, 10, bytes.Length };
                for (int i = 0; i + 1 < cuts.Length; i++)
                {
                    server.GetStream().Write(bytes, cuts[i], cuts[i + 1] - cuts[i]);
                    // The 50 ms pause gives each piece time to arrive as its own read.
                    System.Threading.Thread.Sleep(50);
                }
                string packet;
                // TryTake waits up to 5 seconds for each packet, and both must come whole and in
                // order.
                Assert.True(mission.Packets.TryTake(out packet, 5000));
                Assert.Equal("10/256:hello", packet);
                Assert.True(mission.Packets.TryTake(out packet, 5000));
                Assert.Equal("1/100:ok", packet);
            }
            listener.Stop();
        }
    }
}
