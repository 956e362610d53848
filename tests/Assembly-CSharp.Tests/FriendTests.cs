/*
 * Tests the hall's friend list, search, friend requests, likes, friend chat, world chat, chat
 * reports and play-together invites. Hall seeds TestPlaza's friendship of users 1 and 2, drops any
 * earlier lobby link, logs user 1 in through LoginScene and waits until the lobby knows it. The
 * game side is then driven by calling LobbyFriendSystem methods directly. The other user is a
 * Peer: a raw TCP lobby connection whose reader thread queues every packet by sub command, so a
 * test can block on one reply while the game keeps running frames.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameNet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The hall's friends and lobby chat: user 1 (account 100001) plays the game, against the servers stand-in's
    /// lobby; another user's lobby link (Peer) speaks the protocol raw.</summary>
    public class FriendTests : EngineTest
    {
        /// <summary>Another user's lobby link: its lobby login (sub 233), then packets sent and received.</summary>
        sealed class Peer : IDisposable
        {
            readonly TcpClient m_Client = new TcpClient();
            /// <summary>
            /// Packets read on the background thread are queued here as (sub, body) pairs; Receive
            /// takes them on the test thread.
            /// </summary>
            readonly BlockingCollection<KeyValuePair<int, byte[]>> m_Packets = new BlockingCollection<KeyValuePair<int, byte[]>>();

            public Peer(uint dwUserID)
            {
                m_Client.Connect(IPAddress.Loopback, TestPlaza.LobbyPort);
                // The reader loop ends when ReadPacket returns false or throws, as happens once
                // the socket is closed; the exception is swallowed.
                new Thread(() =>
                {
                    int main, sub;
                    byte[] data;
                    try
                    {
                        while (CSocketMission.ReadPacket(m_Client.GetStream(), out main, out sub, out data))
                            m_Packets.Add(new KeyValuePair<int, byte[]>(sub, data));
                    }
                    catch (Exception)
                    {
                    }
                }) { IsBackground = true }.Start();
                // The login body is a uint 0, a byte 3, a ushort 0, then the user id, in
                // BinaryWriter's little-endian layout.
                Send(PlazaCmd.SUB_GL_LOGIN_USER, Bytes(w => { w.Write(0u); w.Write((byte)3); w.Write((ushort)0); w.Write(dwUserID); }));
                Send(PlazaCmd.SUB_GL_GET_FRIEND_SHIP, BitConverter.GetBytes(dwUserID));
                Receive(PlazaCmd.SUB_GL_GET_FRIEND_SHIP_RESULT); // the login is done
            }

            public void Send(int sub, byte[] data)
            {
                // Every peer packet goes under the lobby main command MDM_GL_LOBBY with the given
                // sub and the whole body length.
                byte[] packet = CSocketMission.Pack(PlazaCmd.MDM_GL_LOBBY, sub, data, data.Length);
                m_Client.GetStream().Write(packet, 0, packet.Length);
            }

            /// <summary>The next packet of the sub (others are dropped).</summary>
            public byte[] Receive(int sub)
            {
                KeyValuePair<int, byte[]> packet;
                // Each take waits up to 10 s. Packets of other subs are taken and thrown away, so
                // a later Receive can no longer see them.
                while (m_Packets.TryTake(out packet, 10000))
                    if (packet.Key == sub)
                        return packet.Value;
                throw new TimeoutException("no packet " + sub);
            }

            public void Dispose()
            {
                m_Client.Close();
            }
        }

        /// <summary>
        /// Builds a packet body by writing fields in order into a MemoryStream.
        /// </summary>
        static byte[] Bytes(Action<BinaryWriter> write)
        {
            MemoryStream stream = new MemoryStream();
            write(new BinaryWriter(stream));
            return stream.ToArray();
        }

        /// <summary>
        /// The hall's friend system, found once the login has built GameHall.
        /// </summary>
        LobbyFriendSystem m_Friend;
        /// <summary>
        /// User 2's link, or another user's; disposed with the test so the server drops that user.
        /// </summary>
        Peer m_Peer;

        /// <summary>Users 1 and 2 friends (2 online unless told), no requests or likes; user 1 logged in through
        /// LoginScene into a GameHall with the friend system and the lobby chat, its friend list shown.</summary>
        void Hall(bool bPeerOnline = true)
        {
            TestPlaza.Start();
            lock (TestPlaza.Data)
            {
                // Friendship is stored per user, so each side lists the other.
                TestPlaza.Data.Friends[1] = new List<uint> { 2 };
                TestPlaza.Data.Friends[2] = new List<uint> { 1 };
                TestPlaza.Data.FriendRequests.Clear();
                TestPlaza.Data.Likes.Clear();
                // 12 is the friend's popularity that the like test starts from.
                TestPlaza.Data.Stats[2]["LoveLiness"] = 12;
            }
            // A new lobby connection for this test's login.
            NewLobbyLink(1);
            // Only GameHall builds anything: the friend system and the lobby chat. Other scene
            // names return false.
            EngineHost.SceneBuilder = name =>
            {
                if (name != "GameHall")
                    return false;
                new GameObject("LobbyFriendSystem", typeof(LobbyFriendSystem));
                new GameObject("LobbyChat", typeof(LobbyChatSystem));
                return true;
            };
            new GameObject("Loom", typeof(Loom));
            new GameObject("GameManager", typeof(HNGameManager)).GetComponent<HNGameManager>().ReadJsonFile();
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            login.AccountInput.text = "100001";
            login.PasswordInput.text = "123456";
            login.Login();
            // Waits for both the hall's friend system and the server counting user 1 as a lobby
            // user, so the peer's traffic can reach it.
            RunUntil(() => (m_Friend = UnityEngine.Object.FindObjectOfType<LobbyFriendSystem>()) != null && TestPlaza.Server.IsLobbyUser(1));
            Run(0.1f);
            // Without a peer, user 2 stays offline; the friend-request test opens its own peer for
            // user 90.
            if (bPeerOnline)
                m_Peer = new Peer(2);
            ShowFriendList();
        }

        void ShowFriendList()
        {
            m_Friend.SendGetFriendShipInfo(true);
            string before = FriendCount();
            // The count label must change and must not read 0/0, so an unchanged or empty label
            // isn't taken as the reply.
            RunUntil(() => FriendCount() != before && FriendCount() != "好友：0/0");
        }

        string FriendCount() { return m_Friend.FriendBackImage.transform.Find("FriendsNum/Text").GetComponent<Text>().text; }

        /// <summary>The texts of the active objects of that name under root (blank ones left out).</summary>
        static List<string> Shown(GameObject root, string name)
        {
            // GetComponentsInChildren without includeInactive skips inactive objects, so hidden
            // rows aren't counted.
            return new List<Text>(root.GetComponentsInChildren<Text>()).FindAll(t => t.name == name && t.text != "").ConvertAll(t => t.text);
        }

        /// <summary>The active Text of that name and text under root.</summary>
        static Text Find(GameObject root, string name, string text)
        {
            // Returns null when no active Text matches both name and text.
            return new List<Text>(root.GetComponentsInChildren<Text>()).Find(t => t.name == name && t.text == text);
        }

        static string Log() { return GameObject.Find("Canvas/LogText").GetComponent<Text>().text; }

        static Text Typed(string text)
        {
            // A throwaway InputField whose textComponent is what the friend methods read their
            // argument from.
            InputField field = new GameObject("Input", typeof(InputField)).GetComponent<InputField>();
            field.text = text;
            return field.textComponent;
        }

        public override void Dispose()
        {
            // Closing the peer's socket ends its reader thread before the engine is reset.
            if (m_Peer != null)
                m_Peer.Dispose();
            base.Dispose();
        }

        [Fact]
        public void FriendListShowsWhoIsOnline()
        {
            Hall();
            // 1/1 means one friend, and that friend is online; its state shows the green label.
            Assert.Equal("好友：1/1", FriendCount());
            Assert.Equal(new List<string> { "<color=#0cf177>空闲</color>" }, Shown(m_Friend.FriendBackImage, "GameStateText"));

            // After the peer's socket is closed, the server's drop of user 2 is awaited before the
            // list is asked for again.
            m_Peer.Dispose();
            RunUntil(() => !TestPlaza.Server.IsLobbyUser(2));
            ShowFriendList();
            Assert.Equal("好友：0/1", FriendCount());
            Assert.Equal(new List<string> { "<color=#adadad>离线</color>" }, Shown(m_Friend.FriendBackImage, "GameStateText"));
        }

        [Fact]
        public void SearchFindsUsersByIDAndByNickName()
        {
            Hall();
            // Searching by game id 100002 gives user id 2; later, part of a nickname finds the
            // full one.
            Text input = Typed("100002");
            m_Friend.SendSearchUser(input);
            // The search clears the given text at once.
            Assert.Equal("", input.text);
            RunUntil(() => Shown(m_Friend.SearchListWin, "NickName").Count == 1);
            Assert.Equal("2", Shown(m_Friend.SearchListWin, "UserID")[0]);

            m_Friend.CloseSearchUserResultWin();
            m_Friend.SendSearchUser(Typed("兔子"));
            RunUntil(() => Shown(m_Friend.SearchListWin, "NickName").Count == 1);
            Assert.Equal("小兔子", Shown(m_Friend.SearchListWin, "NickName")[0]);
        }

        [Fact]
        public void AcceptedFriendRequestMakesBothFriends()
        {
            Hall(false);
            lock (TestPlaza.Data)
            {
                // User 90 is added only if an earlier test hasn't added it, and its friend list is
                // removed so it starts with none.
                if (TestPlaza.Data.Users.Find(u => u.UserID == 90) == null)
                    TestPlaza.Data.Users.Add(new Servers.ServerData.User { UserID = 90, GameID = 100090, NickName = "游客100090", Level = 1 });
                TestPlaza.Data.Friends.Remove(90);
            }
            m_Peer = new Peer(90);
            // Both marks are hidden first, so the incoming request is what turns the red point on.
            m_Friend.RedPointOfFriendBtnInHall.SetActive(false);
            m_Friend.FriendRequestWindows.SetActive(false);
            // Request body: sender 90, target 1, then 33 zero bytes.
            m_Peer.Send(PlazaCmd.SUB_GL_FRIEND_ADD_REQUEST, Bytes(w => { w.Write(90u); w.Write(1u); w.Write(new byte[33]); }));
            // The peer's result must start with a uint 0.
            Assert.Equal(0u, BitConverter.ToUInt32(m_Peer.Receive(PlazaCmd.SUB_GL_FRIEND_ADD_REQUEST_RESULT), 0));
            RunUntil(() => Log() == "收到来自玩家90的好友请求");
            Assert.True(m_Friend.RedPointOfFriendBtnInHall.activeSelf);

            m_Friend.FriendRequestWindows.SetActive(true);
            m_Friend.SendGetFriendAddRequestList();
            RunUntil(() => Find(m_Friend.FriendRequestWindows, "UserID", "90") != null);
            m_Friend.SendAgreeFriendAddRequest(Find(m_Friend.FriendRequestWindows, "UserID", "90"));
            RunUntil(() => Shown(m_Friend.FriendBackImage, "NickName").Contains("游客100090"));
            byte[] result = m_Peer.Receive(PlazaCmd.SUB_GL_HANDLE_FRIEND_ADD_REQUEST_RESULT);
            // Offset 8 follows the result's first two uint fields.
            Assert.Equal(1, result[8]); // cbAgreed
            Assert.Contains(1u, TestPlaza.Data.Friends[90]);
            // Agreeing empties user 1's pending requests on the server.
            Assert.Empty(TestPlaza.Data.FriendRequests[1]);
        }

        [Fact]
        public void LikeRaisesTheFriendsPopularityOnce()
        {
            Hall();
            // The row is the UserID text's grandparent, passed as the clicked head.
            m_Friend.ClickFriendHeadButton(Find(m_Friend.FriendBackImage, "UserID", "2").transform.parent.parent.gameObject);
            Text love = m_Friend.UserInfoWindow.transform.Find("Love/LoveVar").GetComponent<Text>();
            Assert.Equal("12", love.text);

            Text id = m_Friend.UserInfoWindow.transform.Find("ID").GetComponent<Text>();
            m_Friend.SendDianZanFriendUp(id);
            RunUntil(() => love.text == "13");
            // A second like is refused with a log line; popularity stays 13 on screen and in the
            // server's stats.
            m_Friend.SendDianZanFriendUp(id);
            RunUntil(() => Log() == "您已经点过赞了");
            Assert.Equal("13", love.text);
            Assert.Equal(13u, TestPlaza.Data.Stats[2]["LoveLiness"]);
        }

        [Fact]
        public void RemovedFriendLeavesBothLists()
        {
            Hall();
            // Removal goes through the server, which empties both users' lists and tells the peer
            // with a first uint of 1.
            m_Friend.SendRemvoeFriend(Typed("2"));
            RunUntil(() => Shown(m_Friend.FriendBackImage, "NickName").Count == 0);
            byte[] result = m_Peer.Receive(PlazaCmd.SUB_GL_REMOVE_FRIEND_RESULT);
            Assert.Equal(1u, BitConverter.ToUInt32(result, 0));
            Assert.Empty(TestPlaza.Data.Friends[1]);
            Assert.Empty(TestPlaza.Data.Friends[2]);
        }

        [Fact]
        public void FriendChatReachesTheFriendAndBouncesWhenItIsOffline()
        {
            Hall();
            InputField input = m_Friend.m_chatInputField.GetComponent<InputField>();
            // An empty input is refused at once with a log line, before any frame runs.
            m_Friend.SendFriendChatData();
            Assert.Equal("输入信息不能为空！", Log());

            input.text = "你好";
            m_Friend.SendFriendChatData();
            CMD_GL_FriendChat chat = new CMD_GL_FriendChat();
            byte[] data = m_Peer.Receive(PlazaCmd.SUB_GL_FRIEND_CHAT);
            // The test expects UnpackData to return false while still filling the fields checked
            // below.
            Assert.False(chat.UnpackData(data, data.Length));
            Assert.Equal("你好", chat.strChatData);
            Assert.Equal("躲猫猫高手", chat.strNickName);
            // The sender's own window also shows the line.
            RunUntil(() => Shown(m_Friend.FriendWindow, "Text").Contains("你好")); // the echo

            m_Peer.Dispose();
            RunUntil(() => !TestPlaza.Server.IsLobbyUser(2));
            input.text = "在吗";
            // With user 2 gone, the server bounces the message: the offline notice appears in the
            // chat window, and the list then shows 0/1.
            m_Friend.SendFriendChatData();
            RunUntil(() => Shown(m_Friend.FriendWindow, "Text").Contains("<color=red>消息:</color> 对方不在线，无法发送信息"));
            RunUntil(() => FriendCount() == "好友：0/1");
        }

        [Fact]
        public void WorldChatReachesEveryLobbyUser()
        {
            Hall();
            HNGameManager.GetInstance.ReadJsonFile();
            LobbyChatSystem lobbyChat = UnityEngine.Object.FindObjectOfType<LobbyChatSystem>();
            lobbyChat.transform.Find("Toggle/WorldToggle").GetComponent<Toggle>().isOn = true;
            // The panel is built inactive, wired with one toggle and its views, and activated only
            // after 5.5 s. By then the 5 s phrase cooldown, reset to 0 in EngineTest, has passed.
            GameObject panel = new GameObject("ConvenientDialog");
            panel.SetActive(false);
            ExpressionAndConvenientDialog dialog = panel.AddComponent<ExpressionAndConvenientDialog>();
            dialog.ViewToggles = new Toggle[] { new GameObject("Dialog", typeof(Toggle)).GetComponent<Toggle>() };
            dialog.ViewToggles[0].isOn = true;
            dialog.Views = new GameObject[] { new GameObject("Views") };
            dialog.ConvenientDialogToggles = dialog.ViewToggles;
            dialog.ConvenientDialogViews = new GameObject[] { new GameObject("Hall", typeof(ScrollRect)), new GameObject("Friend") };
            dialog.DialogPrefabs = new GameObject("DialogPrefab", typeof(Image), typeof(Button));
            Run(5.5f); // phrases are 5 s apart
            panel.SetActive(true);
            // Presses the first phrase button created in the hall view's content.
            dialog.ConvenientDialogViews[0].transform.Find("Viewport/Content/DialogPrefab(Clone)").GetComponent<Button>().onClick.Invoke();

            CMD_GP_CHAT chat = new CMD_GP_CHAT();
            byte[] data = m_Peer.Receive(PlazaCmd.SUB_GL_CHAT);
            chat.UnpackData(data, data.Length);
            Assert.Equal("大家好！", chat.strChatData);
            // The unpacked packet is reused, with sender and text rewritten, to send a chat as
            // user 2.
            chat.dwUserID = 2;
            chat.strNickName = "小兔子";
            chat.strChatData = "你们好";
            m_Peer.Send(PlazaCmd.SUB_GL_CHAT, chat.PackToSend());
            // Both lines appear in order: user 1's own, then user 2's.
            RunUntil(() => Shown(lobbyChat.gameObject, "TextName").Count == 2);
            Assert.Equal(new List<string> { "躲猫猫高手", "小兔子" }, Shown(lobbyChat.gameObject, "TextName"));
            Assert.Contains("大家好！", Shown(lobbyChat.gameObject, "Text"));
            Assert.Contains("你们好", Shown(lobbyChat.gameObject, "Text"));
        }

        [Fact]
        public void AWorldChatBubblesReportButtonReportsItsPlayer()
        {
            Hall();
            Scenes.MatchUI(HNGameManager.GetInstance); // the manager's report window
            CMD_GP_CHAT chat = new CMD_GP_CHAT { dwUserID = 2, strNickName = "小兔子", strChatData = "你们好" };
            m_Peer.Send(PlazaCmd.SUB_GL_CHAT, chat.PackToSend());
            LobbyChatSystem lobbyChat = UnityEngine.Object.FindObjectOfType<LobbyChatSystem>();
            RunUntil(() => Shown(lobbyChat.gameObject, "TextName").Count == 1);
            // The bubble's ReportButton opens Report with the speaker as the only option.
            Array.Find(lobbyChat.GetComponentsInChildren<Button>(), b => b.name == "ReportButton").onClick.Invoke();
            Frame();
            Report report = Report.GetInstance();
            Assert.Equal(new[] { "小兔子" }, report.PlayerNameDropdown.options.ConvertAll(o => o.text));
            // Counting reports before sending lets the wait spot the new one at index sent.
            int sent = TestPlaza.Server.Reports.Count;
            report.ReportContent.text = "在世界频道里一直骂人骂人";
            report.SendReport();
            RunUntil(() => TestPlaza.Server.Reports.Count > sent);
            Assert.Equal(2u, TestPlaza.Server.Reports[sent].dwBeingReportedUserID);
        }

        [Fact]
        public void PlayTogetherRequestReachesTheFriendAndItsAnswerComesBack()
        {
            Hall();
            m_Friend.SendFriendPlayTogetherRequest(Typed("2"));
            byte[] request = m_Peer.Receive(PlazaCmd.SUB_GL_FRIEND_PLAY_TOGETHER);
            // Request body: inviter 1, then friend 2.
            Assert.Equal(Bytes(w => { w.Write(1u); w.Write(2u); }), request);

            // The answer carries the same two ids and a byte 1 to accept.
            m_Peer.Send(PlazaCmd.SUB_GL_HANDLE_FRIEND_PLAY_TOGETHER, Bytes(w => { w.Write(1u); w.Write(2u); w.Write((byte)1); }));
            RunUntil(() => Shown(m_Friend.FriendWindow, "Text").Contains("<color=red>消息:</color> 玩家 小兔子 同意了约战"));
            // The inviter's room, from the room server, goes to the friend (sub 245); then the inviter's match loads.
            RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "GameHall");
            byte[] start = m_Peer.Receive(PlazaCmd.SUB_GL_START_FRIEND_PLAY_TOGETHER);
            // The start packet begins with inviter 1, then friend 2.
            Assert.Equal(1u, BitConverter.ToUInt32(start, 0));
            Assert.Equal(2u, BitConverter.ToUInt32(start, 4));
        }
    }
}
