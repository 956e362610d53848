/*
 * Runs the claw hall's features end to end through the game's own scenes against TestPlaza's MQTT
 * gate and TestHttp. Each test logs in through LoginScene, lets the game move to GameHall and then
 * Hall, and reads results back from UI texts and from TestPlaza's claw data.
 * EngineHost.SceneBuilder builds scenes on demand, and HallScene supplies the objects
 * HallUIHandler expects. Every Debug log line is captured so tests can wait for messages the game
 * only logs, such as connection errors or refused input. Two tests talk to the gate directly over
 * raw MqttClient connections.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MQTTNS;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using uPLibrary.Networking.M2Mqtt;
using Xunit;

namespace Tests
{
    /// <summary>The claw hall's jobs through the game's own code (GameHall's entry, MqttSingleton, Hall, HallUIHandler)
    /// against the servers stand-in's MQTT gate, back to the hall's texts; and the gate's wire rules.</summary>
    public partial class ClawHallTests : EngineTest
    {
        /// <summary>
        /// Holds each log line as "Type: text". A concurrent queue lets the log event enqueue while
        /// Logged enumerates it without a lock.
        /// </summary>
        readonly ConcurrentQueue<string> m_Log = new ConcurrentQueue<string>();

        public ClawHallTests()
        {
            // Subscribes per test instance. Dispose unsubscribes, so later tests never write into
            // this queue.
            Debug.Logged += OnLog;
        }

        /// <summary>The hall's connection ends with the test, and the game's answer to its closing (back to GameHall)
        /// runs in it too.</summary>
        public override void Dispose()
        {
            // "Enter Hall over" marks that the hall was reached. Tests that never get there, such
            // as the gate-down test, skip the disconnect.
            if (MqttSingleton.Instance() != null && Logged("Enter Hall over"))
            {
                MqttSingleton.Instance().OnDisable();
                // Waits up to 5 seconds for the game's disconnect log. The extra 0.1 s lets its
                // move back to GameHall finish before the next test starts.
                RunUntil(() => Logged("连接断开"), 5);
                Run(0.1f);
            }
            Debug.Logged -= OnLog;
            base.Dispose();
        }

        void OnLog(LogType type, string text) { m_Log.Enqueue(type + ": " + text); }

        /// <summary>
        /// Matches a substring of any captured line, so a text is found whatever its log type.
        /// </summary>
        bool Logged(string text) { return m_Log.Any(l => l.Contains(text)); }

        static Servers.ClawData.User Account
        {
            // The claw record of the first plaza user, matched by UserID and read live, so
            // assertions see what the server stored.
            get { return TestPlaza.Data.Claw.Users.Find(u => u.UserID == TestPlaza.Data.Users[0].UserID); }
        }

        /// <summary>Logs in as the first user (fresh claw data) and enters GameHall, whose claw button is pressed.</summary>
        static void LogInAndEnter()
        {
            TestPlaza.Start();
            TestHttp.Start();
            // Reloads the claw data from ServerData.json, so every test starts from the same
            // coins, dolls, notices and addresses, whatever earlier tests changed.
            TestPlaza.Data.Claw = Servers.ServerData.Load(Path.Combine(AppContext.BaseDirectory, "ServerData.json")).Claw;
            // && binds tighter than ||. GameHall is accepted with nothing built, Hall runs
            // HallScene (which returns true), and any other name yields false.
            EngineHost.SceneBuilder = name => name == "GameHall" || name == "Hall" && HallScene();
            new GameObject("Loom", typeof(Loom));
            new GameObject("GameManager", typeof(HNGameManager)).GetComponent<HNGameManager>().ReadJsonFile(); // the tables the lobby shows
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            // The account field takes the user's GameID, not the UserID.
            login.AccountInput.text = TestPlaza.Data.Users[0].GameID.ToString();
            login.PasswordInput.text = TestPlaza.Data.Users[0].Password;
            login.Login();
            // Login completes asynchronously, so the engine runs until the scene switch.
            RunUntil(() => SceneManager.GetActiveScene().name == "GameHall");
            // Calls the claw button's handler directly on a fresh CreateOrJoinRoom, starting the
            // MQTT connection and the move to Hall.
            new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom)).GetComponent<CreateOrJoinRoom>().EnterWawaji();
        }

        /// <summary>The claw hall once its machine grid is up.</summary>
        static HallUIHandler Enter()
        {
            LogInAndEnter();
            // Grid rows appear only after the hall has connected and its room list has come back,
            // so a non-empty grid marks the hall as ready.
            RunUntil(() => Machines().Count > 0);
            return UnityEngine.Object.FindObjectOfType<HallUIHandler>();
        }

        /// <summary>What the hall scene holds for these jobs: HallUIHandler's sub-windows' parent, notice button, banner,
        /// the area picker's columns (each a Content of one Text row in a vertical layout) and the scrolling notice.</summary>
        static bool HallScene()
        {
            // Everything hangs under one "Canvas" root, so Find can address it as "Canvas/" plus a
            // path.
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            HallUIHandler hall = UI(canvas, "HallUIHandler", typeof(HallUIHandler)).GetComponent<HallUIHandler>();
            hall.SubWindow = UI(canvas, "SubWindow");
            hall.TipsButton = UI(canvas, "Top/TipsButton");
            hall.AdTransform = UI(canvas, "AdTransform").transform;
            hall.CurrentGameobj = UI(canvas, "AreaSelect");
            UI(canvas, "Notice", typeof(Text), typeof(RollText_wawaji));
            string[] columns = { "State", "City", "Country" };
            for (int i = 0; i < 3; i++)
            {
                // Column i gets ItemType value i: State 0, City 1, Country 2.
                UI(hall.CurrentGameobj, "AddressSelectWindow/Select/" + columns[i], typeof(AreaSelectControl)).GetComponent<AreaSelectControl>()._itemType = (AreaSelectControl.ItemType)i;
                UI(hall.CurrentGameobj, "AddressSelectWindow/Select/" + columns[i] + "/Content", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
                // Each column's Content holds one Text "Item" as the row the picker's list is
                // built from.
                UI(hall.CurrentGameobj, "AddressSelectWindow/Select/" + columns[i] + "/Content/Item", typeof(Text));
            }
            return true;
        }

        static GameObject UI(GameObject parent, string path, params Type[] components)
        {
            // Every object gets a RectTransform first, then the requested components. It is named
            // after the last path segment.
            GameObject go = new GameObject(Path.GetFileName(path), new[] { typeof(RectTransform) }.Concat(components).ToArray());
            // For a nested path, the parent is the path's directory looked up under parent. A path
            // without '/' goes directly under parent.
            go.transform.SetParent(path.Contains('/') ? parent.transform.Find(Path.GetDirectoryName(path)) : parent.transform, false);
            return go;
        }

        static GameObject Find(string path) { return GameObject.Find("Canvas/" + path); }

        static string Text(string path) { return Find(path).GetComponent<Text>().text; }

        /// <summary>The active clones under a list's content.</summary>
        static List<Transform> Rows(string content)
        {
            // Counts only active "(Clone)" children, so the template row and hidden rows are
            // skipped.
            return Find(content).transform.Cast<Transform>().Where(t => t.name.EndsWith("(Clone)") && t.gameObject.activeSelf).ToList();
        }

        /// <summary>The machine ids of the grid, three to a row.</summary>
        static List<string> Machines()
        {
            List<string> ids = new List<string>();
            // Each grid row holds up to three machine slots. Inactive slots are skipped.
            foreach (Transform row in Rows("HallUIHandler/Scroll View/Scroll View/Viewport/Content"))
                foreach (Transform machine in row)
                    if (machine.gameObject.activeSelf)
                        ids.Add(machine.Find("Title").GetComponent<Text>().text);
            // Sorting makes comparisons independent of the grid's order.
            ids.Sort();
            return ids;
        }

        /// <summary>
        /// Invokes onClick directly, without going through the event system.
        /// </summary>
        static void Click(string path) { Find(path).GetComponent<Button>().onClick.Invoke(); }

        [Fact]
        public void EnteringConnectsAndLogsIntoTheClawLobby()
        {
            Enter();
            // The name is filled only once the lobby's login answer arrives.
            RunUntil(() => Text("HallUIHandler/User/Name") != "");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Equal(Account.Info.nick, Text("HallUIHandler/User/Name"));
            Assert.Equal(Account.Info.gold.ToString(), Text("HallUIHandler/Window/Glod/GlodCount"));
            Assert.Equal(TestPlaza.Data.Claw.Notice, Text("Notice"));
        }

        [Fact]
        public void EnteringWithTheGateDownShowsTheConnectionMessage()
        {
            TestPlaza.Start();
            // Start comes first so the gate exists to be stopped. The login and HTTP side stay up.
            TestPlaza.Gate.Stop();
            try
            {
                LogInAndEnter();
                RunUntil(() => Logged("连接失败，请稍后再试！"));
                // The half second gives any pending scene load time to happen. Staying in GameHall
                // shows that entering was given up.
                Run(0.5f);
                Assert.Equal("GameHall", SceneManager.GetActiveScene().name);
            }
            finally
            {
                TestPlaza.Gate.Start(IPAddress.Loopback, TestPlaza.GatePort);
            }
        }

        [Fact]
        public void TheMachineGridListsTheCategorysMachines()
        {
            HallUIHandler hall = Enter();
            // The first request lists every machine. GetRoomsInfo(2) narrows the grid to the two B
            // machines, which is awaited by count.
            Assert.Equal(new[] { "A01", "A02", "B01", "B02", "C01" }, Machines());
            hall.GetRoomsInfo(2);
            RunUntil(() => Machines().Count == 2);
            Assert.Equal(new[] { "B01", "B02" }, Machines());
        }

        [Fact]
        public void ReadingANoticeMarksItReadAndTakesItsReward()
        {
            HallUIHandler hall = Enter();
            // The button's Image is the unread marker. Its appearance shows the notice list has
            // loaded.
            RunUntil(() => Find("Top/TipsButton/Image").activeSelf);
            hall.ShowNotices();
            Rows("SubWindow/Tips/Scroll View/Viewport/Content")[0].GetComponent<Button>().onClick.Invoke();
            Assert.Equal("新手礼包", Text("SubWindow/Tips/Messages/Title"));
            Click("SubWindow/Tips/Messages/Button");
            RunUntil(() => !Find("Top/TipsButton/Image").activeSelf);
            Assert.True(Rows("SubWindow/Tips/Scroll View/Viewport/Content")[0].Find("State_Readed").gameObject.activeSelf);
            // The fresh data's 20 coins plus this notice's reward of 5.
            Assert.Equal(25, Account.Info.gold);
        }

        [Fact]
        public void SigningInRaisesTheCoinsOnceADay()
        {
            HallUIHandler hall = Enter();
            // The sign-in window opens on its own with day 1 once the hall has fetched the sign-in
            // info.
            RunUntil(() => Find("SubWindow/Qiandao").activeInHierarchy && Text("SubWindow/Qiandao/DayText") == "1");
            hall.SignIn();
            // Signing in raises 20 coins to 21 and closes the window.
            RunUntil(() => Text("HallUIHandler/Window/Glod/GlodCount") == "21");
            Assert.False(Find("SubWindow/Qiandao").activeSelf);
            hall.SignIn();
            // The second attempt the same day is refused by the server, which the game only logs.
            // Coins and the sign count stay put.
            RunUntil(() => Logged("获取签到信息失败今天已经签到过了"));
            Assert.Equal(21, Account.Info.gold);
            Assert.Equal(1, Account.Sign);
        }

        [Fact]
        public void TheSuccessRankingListsTheAccountsByCatches()
        {
            HallUIHandler hall = Enter();
            hall.ShowRanks(true);
            // Waits for the account's own row, which means the list has been drawn.
            RunUntil(() => Text("Rank/MyRanking/Head/Ranking") != "");
            // Ranking rows are named by rank. The other account leads with 9 catches, and ours is
            // second with 6.
            Assert.Equal("小兔子", Text("Rank/Dashen/Scroll View/Viewport/Content/1/Head/Name"));
            Assert.Equal("9", Text("Rank/Dashen/Scroll View/Viewport/Content/1/Head/Text"));
            Assert.Equal(Account.Info.nick, Text("Rank/Dashen/Scroll View/Viewport/Content/2/Head/Name"));
            Assert.Equal("2", Text("Rank/MyRanking/Head/Ranking"));
            Assert.Equal("6", Text("Rank/MyRanking/Head/Number"));
        }

        [Fact]
        public void TheSuccessRankingAfterThePayRankingHidesIt()
        {
            HallUIHandler hall = Enter();
            hall.ShowRanks(false);
            // The pay ranking is shown first, so the success ranking must hide it when it opens.
            RunUntil(() => Text("Rank/Chongzhi/Head/Rank/rank") != "");
            hall.ShowRanks(true);
            RunUntil(() => Find("Rank/Dashen").activeSelf);
            Assert.False(Find("Rank/Chongzhi").activeSelf);
        }

        /// <summary>Fills the new-address form, picks the area the picker centres and saves.</summary>
        static void AddAddress(HallUIHandler hall, string name, string tel)
        {
            // Every field below is addressed under this form path.
            const string form = "SubWindow/Set/AddresWindows/NewAddres/";
            // -1 opens the form empty, for a new address.
            hall.ShowAddAddressUI(-1);
            Find(form + "AddressesTips1/Name/InputField").GetComponent<InputField>().text = name;
            Find(form + "AddressesTips1/Tel/InputField").GetComponent<InputField>().text = tel;
            Find(form + "AddressesTips2/Detail/InputField").GetComponent<InputField>().text = "西湖路8号";
            hall.ShowAreaSelect();
            // Gives the picker a moment to lay out and centre its rows before ConfirmAreaInfo
            // reads them.
            Run(0.1f);
            hall.ConfirmAreaInfo();
            // Save runs the form's checks. A refused form logs a message and sends nothing.
            Click(form + "Save");
        }

        [Fact]
        public void AddingAnAddressSavesTheFormAndItsChecksRefuseAMissingNameOrABadPhone()
        {
            HallUIHandler hall = Enter();
            hall.ShowSetUI();
            hall.GetAddrsInfo();
            // The fresh data holds one address.
            RunUntil(() => Rows("SubWindow/Set/AddresWindows/Scroll View/Viewport/Content").Count == 1);
            // A blank name counts as empty, and a 10-digit phone number is refused. Neither call
            // adds an address.
            AddAddress(hall, " ", "13900001111");
            AddAddress(hall, "李四", "1390000111");
            Assert.True(Logged("联系人不能为空！") && Logged("联系电话必须为11位！"));
            AddAddress(hall, "李四", "13900001111");
            RunUntil(() => Rows("SubWindow/Set/AddresWindows/Scroll View/Viewport/Content").Count == 2);
            Assert.Equal(2, Account.Addresses.Count);
            // The area is the one the picker centres by default, joined with spaces.
            Assert.Equal("广东省 深圳市 福田区", Account.Addresses[1].area);
            Assert.Equal("李四 13900001111", Rows("SubWindow/Set/AddresWindows/Scroll View/Viewport/Content")[1].Find("NameAndTel").GetComponent<Text>().text);
        }

        [Fact]
        public void ExchangingADollForCoinsTakesItFromTheList()
        {
            HallUIHandler hall = Enter();
            hall.ShowWaWaList();
            RunUntil(() => Rows("SubWindow/MyDolly/Scroll View/Viewport/Content").Count == 4);
            Rows("SubWindow/MyDolly/Scroll View/Viewport/Content")[0].Find("ExchangeCoin/ModifyBtn").GetComponent<Button>().onClick.Invoke();
            // The first doll is exchanged for 8 coins, so 20 becomes 28.
            RunUntil(() => Text("HallUIHandler/Window/Glod/GlodCount") == "28");
            // the list is asked again after the exchange's answer
            RunUntil(() => Rows("SubWindow/MyDolly/Scroll View/Viewport/Content").Count == 3);
            List<Transform> rows = Rows("SubWindow/MyDolly/Scroll View/Viewport/Content");
            // The next doll moves to the top of the list.
            Assert.Equal("小熊", rows[0].Find("Name").GetComponent<Text>().text);
            Assert.Equal(3, Account.Dolls.Count);
        }

        [Fact]
        public void AskingForDeliveryOfTwoDollsSendsThemPostFree()
        {
            HallUIHandler hall = Enter();
            hall.ShowWaWaList();
            RunUntil(() => Rows("SubWindow/MyDolly/Scroll View/Viewport/Content").Count == 4);
            foreach (Transform row in Rows("SubWindow/MyDolly/Scroll View/Viewport/Content").Take(2))
                row.Find("Get").GetComponent<Toggle>().isOn = true;
            hall.AskForDelivery();
            const string send = "SubWindow/DollySend/TotalView/Viewport/Content/";
            RunUntil(() => Rows(send + "AddressView/Viewport/Content").Count == 1);
            // With two dolls picked, the postage line reads as free.
            Assert.Equal("超过两个免邮费", Text(send + "Mail/Cost"));
            // Picks the only address shown.
            Rows(send + "AddressView/Viewport/Content")[0].Find("Toggle").GetComponent<Toggle>().isOn = true;
            Click(send + "Mail/SeedBtn");
            RunUntil(() => Rows("SubWindow/MyDolly/Scroll View/Viewport/Content").Count(r => r.Find("State/Text").GetComponent<Text>().text == "待发货") == 2);
            // No postage is charged, so the coins stay at 20.
            Assert.Equal("20", Text("HallUIHandler/Window/Glod/GlodCount"));
            // The two sent dolls move to state 2, shown as "待发货", and the others keep their
            // states.
            Assert.Equal(new[] { 2, 2, 1, 3 }, Account.Dolls.Select(d => d.State));
            // The chosen address is stored on each sent doll.
            Assert.Equal("张三", Account.Dolls[0].Address.name);
        }

        [Fact]
        public void AReplyGoesToTheAskerAloneAndARequestIsNeverEchoed()
        {
            TestPlaza.Start();
            BlockingCollection<string> a = new BlockingCollection<string>(), b = new BlockingCollection<string>();
            MqttClient asker = Connect(a), other = Connect(b);
            // Publishes one request on the lobby topic from the asker alone.
            asker.Publish("Lobby/HD_Contact/1", Encoding.UTF8.GetBytes(" 1"));
            Assert.True(System.Threading.SpinWait.SpinUntil(() => a.Any(m => m.StartsWith("Lobby/")), 5000));
            // Leaves time for any stray second reply before counting. Update/pubChange broadcasts
            // are excluded as they go to everyone.
            System.Threading.Thread.Sleep(300);
            string[] replies = a.Where(m => !m.StartsWith("Update/pubChange")).ToArray();
            Assert.Single(replies);
            Assert.StartsWith("Lobby/HD_Contact/1 {\"Error\":", replies[0]);
            Assert.Contains("\"Result\":", replies[0]);
            // The other client gets nothing but broadcasts, so the reply is not sent to other
            // subscribers and the request is not echoed.
            Assert.DoesNotContain(b, m => !m.StartsWith("Update/pubChange"));
            asker.Disconnect();
            other.Disconnect();
        }

        static MqttClient Connect(BlockingCollection<string> received)
        {
            // A plain TCP connection to the gate without TLS.
            MqttClient client = new MqttClient("127.0.0.1", TestPlaza.GatePort, false, null, null, MqttSslProtocols.None);
            // Records each message as "topic payload", the form the assertions match.
            client.MqttMsgPublishReceived += (s, e) => received.Add(e.Topic + " " + Encoding.UTF8.GetString(e.Message));
            client.Connect("watherever");
            return client;
        }

        [Fact]
        public void AnsweredCallbacksAreRemovedAndTheHeartbeatIsDropped()
        {
            HallUIHandler hall = Enter();
            // Takes the room-list topic the game sent last, whose callback its first answer has
            // already used.
            string sent = m_Log.Last(l => l.Contains("发送消息:Lobby/HD_GetRoomsInfo/"));
            string topic = sent.Substring(sent.IndexOf("Lobby/"));
            // The gate numbers clients after '#', so the highest number is the newest connection,
            // the hall's.
            Servers.ClawGate.Client client = TestPlaza.Gate.Clients().OrderBy(c => int.Parse(c.Id.Split('#')[1])).Last();
            TestPlaza.Gate.Push(client, topic, "{\"Error\":\"\",\"Result\":\"{}\"}");
            TestPlaza.Gate.Push(client, "Table/HB", "beat");
            // A second answer to that topic finds no callback and is logged as unhandled. The
            // heartbeat is logged as a server message.
            RunUntil(() => Logged("没有对应处理函数！" + topic) && Logged("Table/HB服务器返回数据"));
            // Extra time lets any late exception or unhandled heartbeat reach the log before the
            // check.
            Run(0.2f);
            Assert.DoesNotContain(m_Log, l => l.StartsWith("Exception") || l.Contains("没有对应处理函数！Table/HB"));
        }
    }
}
