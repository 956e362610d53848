/*
 * Carries the hall tests into the claw machine room. EnterRoom reaches the hall, swaps in a scene
 * builder that makes the "Game" scene, and joins machine A01 from the grid. Peer connects a raw
 * MqttClient as the second user and joins table 1, so the tests can check both what the gate sends
 * to other room members and how the room shows them. Play outcomes are steered through the
 * server's table data, and results are read from the room's UI and the claw account. The diamond
 * shop and command queue tests reuse the same engine helpers outside the room.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using uPLibrary.Networking.M2Mqtt;
using Xunit;

namespace Tests
{
    /// <summary>The claw machine's room through the game's own code (the hall's grid, Game, WaWaCoinAndControl in the
    /// example's "Game" scene) against the gate, where another user's game speaks MQTT raw; the claw coins bought with
    /// diamonds over the plaza; the command queue.</summary>
    public partial class ClawHallTests
    {
        /// <summary>
        /// The room's recent-catches list.
        /// </summary>
        const string Recent = "Side/Viewport/Content/SameList/Zuijin/Scroll View/Viewport/Content";

        /// <summary>
        /// The server's first table, the one machine A01 and table 1 refer to.
        /// </summary>
        static Hall.SCTableInfoRet Table { get { return TestPlaza.Data.Claw.Tables[0]; } }

        static void NewCommandQueue()
        {
            // Clears CommandController's static instance through reflection, so the next
            // Instance() call starts an empty queue free of an earlier test's pending commands.
            typeof(CommandController).GetField("m_pInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>The hall, then its first machine (A01, table 1) joined from the grid: the room with its recent catches
        /// (and no video player in the scene, without video).</summary>
        static void EnterRoom(bool video = true)
        {
            NewCommandQueue();
            Enter();
            // Deactivating the video player gives the room a scene without video.
            UnityEngine.Object.FindObjectOfType<Game>().VideoPlayerCtrl.gameObject.SetActive(video);
            Func<string, bool> hall = EngineHost.SceneBuilder;
            // Keeps the hall's builder and delegates to it for every name but "Game". Capturing it
            // first prevents the new lambda from calling itself.
            EngineHost.SceneBuilder = name => name == "Game" ? Scenes.Build(name) : hall(name);
            // The first grid row's first slot is A01.
            Rows("HallUIHandler/Scroll View/Scroll View/Viewport/Content")[0].Find("Wawaji_0").GetComponent<Button>().onClick.Invoke();
            // Waiting for recent rows as well means the room's data has arrived, not just the
            // scene.
            RunUntil(() => SceneManager.GetActiveScene().name == "Game" && Rows(Recent).Count > 0);
        }

        /// <summary>Another game's connection, the second user's, joined to table 1.</summary>
        static MqttClient Peer(BlockingCollection<string> received)
        {
            MqttClient peer = Connect(received);
            // Marks the newest gate client, this peer, as the second user so the gate treats its
            // messages as that user's.
            TestPlaza.Gate.Clients().OrderBy(c => int.Parse(c.Id.Split('#')[1])).Last().UserID = TestPlaza.Data.Users[1].UserID;
            peer.Publish("MatchRoom/HD_Join/1", Encoding.UTF8.GetBytes(" 1"));
            // The join is complete once the gate answers on the join topic.
            Assert.True(SpinWait.SpinUntil(() => received.Any(m => m.StartsWith("MatchRoom/HD_Join/1 ")), 5000));
            return peer;
        }

        [Fact]
        public void JoiningAMachineLoadsItsRoomWithTheRecentCatches()
        {
            EnterRoom();
            // The fresh data holds one recent catch, by the first account.
            Assert.Equal(new[] { "躲猫猫高手" }, Rows(Recent).Select(r => r.Find("ID").GetComponent<Text>().text));
            Assert.Equal("2026-11-28 20:15", Rows(Recent)[0].Find("Time").GetComponent<Text>().text);
            // The same-model count reads 1.
            Assert.Equal("1", Text("Side/Viewport/Content/SameList/TongkuanTS/Text"));
            Assert.Equal("开始游戏", Text("Room/Star/Coin/Text"));
            Assert.Equal(4, Table.num);
        }

        [Fact]
        public void TheRoomWithoutAVideoPlayerShowsTheCoins()
        {
            EnterRoom(false);
            // Without video the room shows the account's 20 coins and hides the player panel.
            Assert.Equal("20", Text("Room/Star/Gold/Text"));
            Assert.False(Find("Room/PlayUser").activeSelf);
        }

        [Fact]
        public void ACoinIsTakenForAPlayOrRefusedWhenTheCoinsAreTooFew()
        {
            EnterRoom();
            Account.Info.gold = 5; // spent elsewhere meanwhile: the room still shows 20
            Click("Room/Star/Coin");
            // The server refuses 5 coins. The start panel stays, the controls stay hidden, and
            // nothing is taken.
            RunUntil(() => Logged("娃娃币不足"));
            Run(0.1f);
            Assert.True(Find("Room/Star").activeSelf);
            Assert.False(Find("Room/ControllerPanel").activeSelf);
            Assert.Equal(5, Account.Info.gold);
            Account.Info.gold = 20;
            Click("Room/Star/Coin");
            // The coin's answer (the remote control, the coins left), then the room's news of its player (game/opUser).
            RunUntil(() => Find("Room/ControllerPanel").activeSelf && Text("Room/Star/Gold/Text") == "10" && Text("Room/PlayUser/PlayerUser/Name") != "");
            // A play costs 10 coins, so 20 becomes 10.
            Assert.Equal(10, Account.Info.gold);
            Assert.Equal(Account.Info.nick, Text("Room/PlayUser/PlayerUser/Name"));
            Assert.False(Find("Room/Star").activeSelf);
        }

        /// <summary>Won: grabbed with "Go"; lost: grabbed at the countdown's end.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void APlayEndsInTheMachinesVerdict(bool won)
        {
            EnterRoom();
            // The device force and play length steer the verdict. Two seconds keep the losing case
            // short.
            Table.dev.force = won ? 100 : 0;
            TestPlaza.Data.Claw.PlaySeconds = won ? 30 : 2;
            Click("Room/Star/Coin");
            RunUntil(() => Find("Room/ControllerPanel").activeSelf);
            if (won)
                ExecuteEvents.Execute(Find("Room/ControllerPanel/Go"), new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            else
                RunUntil(() => Text("Room/Tips") == "倒计时：1");
            RunUntil(() => Find("Room/HoldGetResult").activeSelf);
            Assert.False(Find("Room/ControllerPanel").activeSelf);
            RunUntil(() => Find("Room/Result").activeSelf);
            Assert.Equal(won, Find("Room/Result/Win").activeSelf);
            Assert.Equal(!won, Find("Room/Result/Lose").activeSelf);
            // A win adds a fifth doll and raises the catches from 6 to 7. A loss changes neither.
            Assert.Equal(won ? 5 : 4, Account.Dolls.Count);
            Assert.Equal(won ? 7 : 6, Account.Caught);
            if (won)
            {
                Assert.Equal("恭喜你抓到皮卡丘一个！", Text("Room/Result/Win/Effect/back_box/Prompt/Text"));
                // The win joins the recent catches, taking the list from 1 to 2 rows.
                RunUntil(() => Rows(Recent).Count == 2);
            }
            Assert.True(Find("Room/Star").activeSelf);
        }

        [Fact]
        public void AnotherUserInTheRoomSeesThePlayerAndTheChat()
        {
            EnterRoom();
            BlockingCollection<string> got = new BlockingCollection<string>();
            MqttClient peer = Peer(got);
            // The peer's head shows in the first last-players frame, and the count reads 7.
            RunUntil(() => Find("Room/LastPlayers/Frame_1/Head_1").GetComponent<Image>().sprite.name == "HeadPic_7");
            Assert.Equal("7 人", Text("Room/LastPlayers/PlayerNum"));
            Click("Room/Star/Coin");
            UnityEngine.Object.FindObjectOfType<WaWaCoinAndControl>().SendChat("你好");
            // The peer receives the gate's player news, with id 1, and the chat under the
            // account's nick.
            Assert.True(SpinWait.SpinUntil(() => got.Any(m => m.StartsWith("game/opUser {\"id\":1,")) && got.Contains("game/RoomChat {\"user\":\"躲猫猫高手\",\"chat\":\"你好\"}"), 5000));
            // The peer's chat on machine A01 shows in the room under the second user's nick.
            peer.Publish("MatchRoom/HD_RoomChat", Encoding.UTF8.GetBytes(" {\"id\":\"A01\",\"chat\":\"hi\"}"));
            RunUntil(() => Rows("Room/Talk").Any(r => r.GetComponent<Text>().text == "小兔子 : hi"));
            peer.Disconnect();
        }

        [Fact]
        public void LeavingTheRoomEndsThePlaceAndGoesBackToTheHall()
        {
            EnterRoom();
            BlockingCollection<string> got = new BlockingCollection<string>();
            MqttClient peer = Peer(got);
            Click("Room/Back");
            RunUntil(() => SceneManager.GetActiveScene().name == "Hall" && Machines().Count > 0);
            // Leaving tells the rest of the room that user 1 exited, and the table's count stays
            // at 4.
            Assert.True(SpinWait.SpinUntil(() => got.Contains("game/UserExit 1"), 5000));
            Assert.Equal(4, Table.num);
            peer.Disconnect();
        }

        [Fact]
        public void DiamondsBuyClawCoinsUntilTooFewAreLeft()
        {
            TestPlaza.Start();
            // 360 diamonds for the purchase.
            TestPlaza.Data.Users[0].Insure = 360;
            Enter();
            // Adds the shop windows under the hall's canvas.
            Scenes.ClawShop(GameObject.Find("Canvas"));
            Click("HallUIHandler/Window/Glod");
            const string view = "Window/StoreWindow/WawabiView/";
            Click(view + "Content/No5/Back/Button");
            Click(view + "SureExChangeWindow/MakeSure");
            // The No5 package costs 300 diamonds, so 360 becomes 60.
            RunUntil(() => Text("HallUIHandler/Window/Stone/GlodCount") == "60");
            Assert.Equal(60, TestPlaza.Data.Users[0].Insure);
            // The package brings the claw coins from 20 to 50. Up to 10 seconds are allowed for
            // the coins to arrive.
            RunUntil(() => Text("HallUIHandler/Window/Glod/GlodCount") == "50", 10);
            Click(view + "Content/No5/Back/Button");
            Click(view + "SureExChangeWindow/MakeSure");
            // 60 diamonds are too few for a second package, so the not-enough window opens and
            // nothing is spent.
            Assert.True(Find(view + "NotEnoughDiamWindow").activeSelf);
            Run(0.2f);
            Assert.Equal(60, TestPlaza.Data.Users[0].Insure);
        }

        [Fact]
        public void QueuedCommandsRunOneAtATimeInOrder()
        {
            NewCommandQueue();
            // The queue runs while the engine runs, with these objects present.
            new GameObject("Loom", typeof(Loom));
            new GameObject("GameController", typeof(GameController));
            List<string> ran = new List<string>();
            CommandController.Instance().AddQueueCmd(() => ran.Add("a"));
            CommandController.Instance().AddQueueCmd(() => { ran.Add("b"); CommandController.Instance().CmdDone(); });
            CommandController.Instance().AddQueueCmd(() => ran.Add("c"));
            Run(0.1f);
            // "a" never calls CmdDone, so "b" and "c" wait behind it.
            Assert.Equal(new[] { "a" }, ran);
            // CmdDone releases "b". Since "b" calls CmdDone itself, "c" follows in the same run.
            CommandController.Instance().CmdDone();
            Run(0.1f);
            Assert.Equal(new[] { "a", "b", "c" }, ran);
        }
    }
}
