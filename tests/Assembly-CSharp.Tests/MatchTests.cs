/*
 * Drives the match flow end to end through the test engine host. A scene builder fills GameHall
 * and each map's scene with the components they need, and Hall sets up the persistent manager,
 * optionally logging a user in through the test servers. Each test then starts a single or public
 * game and waits, through RunUntilMatch, until a local human exists. The network tests open raw
 * TCP links to the room and lobby ports and exchange packed packets through Send and Receive,
 * acting as another player's client. Statics such as GameManager.s_gameSingleMultiType, the
 * GameObjectsManager instance and TestPlaza's data carry state between the game code and the
 * assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using GameNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Frame, Run, RunUntil, Logged and NewLobbyLink are called unqualified, so they come from the
    /// base test class; each test builds its own scenes and manager through the helpers below.
    /// </summary>
    public class MatchTests : LoggedEngineTest
    {
        /// <summary>GameHall with CreateOrJoinRoom, and the game's manager with its tables and sounds; a map's scene is the match
        /// (GameManager, the team chat, the ground). With a user, the login (with a fresh lobby link) loads GameHall.</summary>
        static HNGameManager Hall(Servers.ServerData.User user = null)
        {
            if (user != null)
                NewLobbyLink(user.UserID);
            // The builder answers true only for names it knows. A map is recognised by its
            // SceneFileName in HNGameManager.listItem, and ReadJsonFile fills that list below, so
            // it must run before any map scene is loaded.
            EngineHost.SceneBuilder = name =>
            {
                if (name == "GameHall")
                    new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom));
                else if (HNGameManager.listItem.Exists(map => map.SceneFileName == name))
                {
                    new GameObject("Match", typeof(GameManager), typeof(ChatSystem));
                    // A box one unit high centred at y -0.5 has its top face at y 0, so anything
                    // dropped on the ground comes to rest at about y 0.
                    BoxCollider ground = new GameObject("Ground", typeof(BoxCollider)).GetComponent<BoxCollider>();
                    ground.center = new Vector3(0, -0.5f, 0);
                    ground.size = new Vector3(100, 1, 100);
                }
                else
                    return false;
                return true;
            };
            new GameObject("Loom", typeof(Loom));
            HNGameManager manager = new GameObject("GameManager", typeof(HNGameManager), typeof(AudioManager)).GetComponent<HNGameManager>();
            // Loads the map table, which the scene builder, the tests and MapScene all read.
            manager.ReadJsonFile();
            if (user != null)
            {
                TestPlaza.Start();
                LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
                login.AccountInput.text = user.GameID.ToString();
                login.PasswordInput.text = user.Password;
                login.Login();
                // With a login, the switch to GameHall comes from the servers' replies, so frames
                // run until it happens. Without a user the hall is loaded directly, and one frame
                // lets its objects start.
                RunUntil(() => SceneManager.GetActiveScene().name == "GameHall");
                return manager;
            }
            SceneManager.LoadScene("GameHall");
            Frame();
            return manager;
        }

        /// <summary>
        /// A match counts as ready once GameObjectsManager has a local human, whether the game is
        /// single or multi.
        /// </summary>
        static void RunUntilMatch()
        {
            RunUntil(() => GameObjectsManager.GetInstance().GetLocalHuman() != null);
        }

        [Fact]
        public void SingleGameLoadsAMapWithTheLocalSeekerAndTheAIHidersOfItsChair()
        {
            Hall();
            CreateOrJoinRoom.GetInstance.CreateSingleGame();
            RunUntilMatch();

            GameObjectsManager players = GameObjectsManager.GetInstance();
            // Finding the active scene in the map table confirms that the scene loaded is one of
            // the table's maps.
            Item map = HNGameManager.listItem.Find(i => i.SceneFileName == SceneManager.GetActiveScene().name);
            Assert.NotNull(map);
            Assert.Equal(GameSingleMultiType.SingleGame, GameManager.s_gameSingleMultiType);
            Human human = players.GetLocalHuman();
            Assert.Equal(PlayerTeam.PlayerTeamType.TaggerTeam, human.TeamType);
            Assert.True(human.IsLocalHuman());
            Assert.Same(human, players.GetPlayer(PlayerTeam.PlayerTeamType.TaggerTeam, 0));
            // Hide team 0 holds the four AI and hide team 1 none. With four AI on chairs 0 to 3,
            // chair 1 is an AI and chair 4 is empty.
            Assert.Equal(4, players.GetAINum(PlayerTeam.PlayerTeamType.HideTeam, 0));
            Assert.Equal(0, players.GetAINum(PlayerTeam.PlayerTeamType.HideTeam, 1));
            PlayerBase ai = players.GetPlayerByChairID(PlayerTeam.PlayerTeamType.HideTeam, 0, 1);
            Assert.IsType<AI>(ai);
            Assert.False(ai.IsLocalHuman());
            Assert.Null(players.GetPlayerByChairID(PlayerTeam.PlayerTeamType.HideTeam, 0, 4));

            // The tutorial's kill: the local player is dead and its model hidden.
            human.MakeDead(false, null);
            Assert.True(human.m_bIsDead);
            Assert.False(human.transform.Find("Model").GetComponent<MeshRenderer>().enabled);

            // Back in the hall the match's players are gone.
            SceneManager.LoadScene("GameHall");
            // Two frames let the scene switch finish before the manager instance held from the
            // match is checked for players.
            Frame();
            Frame();
            Assert.Null(players.GetLocalHuman());
            Assert.Equal(0, players.GetPlayerTeam(PlayerTeam.PlayerTeamType.HideTeam).GetPlayerNum());
        }

        [Fact]
        public void AThrownObjectLandsOnItsFirstHitPastTheLocalPlayerAndGoesAfterItsLifetime()
        {
            Hall();
            CreateOrJoinRoom.GetInstance.CreateSingleGame();
            RunUntilMatch();
            // A ControlManager is made by hand under the HUD's name, and its ThrowObject spawns
            // the object; one frame later the object can be found.
            new GameObject("GamePlayUI_HT", typeof(ControlManager)).GetComponent<ControlManager>().ThrowObject();
            Frame();
            HiderThrowObject thrown = UnityEngine.Object.FindObjectOfType<HiderThrowObject>();
            Rigidbody body = thrown.GetComponent<Rigidbody>();

            // Still inside the local player's collider: that contact does not count.
            Assert.False(body.IsSleeping());
            // One second is enough for the object to fall and sleep. Its y between -0.5 and 0 puts
            // it on the ground's top face.
            Run(1f);
            Assert.True(body.IsSleeping());
            Assert.InRange(body.position.y, -0.5f, 0f);
            Vector3 landed = body.position;
            Run(1f);
            // Another second without movement shows that it stays where it landed rather than
            // rolling or falling on.
            Assert.Equal(landed, body.position);
            // The time since the throw is one frame plus 1 + 1 + (lifetime − 2) seconds, about the
            // lifetime. The object still exists then and is gone one second later.
            float lifetime = GlobalUserInfo.GetInstance().m_fHSParameters[19];
            Run(lifetime - 2f);
            // UnityEngine.Object converts to false once destroyed, so these asserts check whether
            // the object is alive, not whether it is null.
            Assert.True(thrown);
            Run(1f);
            Assert.False(thrown);
        }

        static string LogText()
        {
            // The game writes its on-screen messages to this Text, and the report and room tests
            // read them from here.
            return GameObject.Find("Canvas/LogText").GetComponent<Text>().text;
        }

        /// <summary>User 100001 in a single game, its action ring opened by a finger on the button, once it has the owned actions.</summary>
        static ActionMenu OpenActionRing(out Vector2 button)
        {
            TestPlaza.Start();
            HNGameManager manager = Hall(TestPlaza.Data.Users[0]);
            GlobalUserInfo.GetInstance().GetGlobalUserData().bIsGetActionIndexs = false;
            CreateOrJoinRoom.GetInstance.CreateSingleGame();
            RunUntilMatch();
            // The ring reads the manager's m_cameraStoreAndEgg camera, and the same camera turns
            // the button's position into the screen point used by the touch.
            manager.m_cameraStoreAndEgg = new GameObject("CameraStoreAndEgg", typeof(Camera));
            GameObject window = new GameObject("ActionMenu");
            // The window stays inactive while its references are assigned, so the ActionMenu only
            // starts when SetActive(true) runs with every field set.
            window.SetActive(false);
            ActionMenu ring = window.AddComponent<ActionMenu>();
            ring.ActionButton = new GameObject("ActionButton");
            ring.ActionButton.transform.position = new Vector3(1, -1, 5);
            ring.TempContent = new GameObject("TempContent");
            ring.ItemPrefabs = new GameObject("ItemPrefabs", typeof(Image));
            ring.CurrentActionIcon = new GameObject("CurrentActionIcon", typeof(RectTransform), typeof(Image)).transform;
            button = manager.m_cameraStoreAndEgg.GetComponent<Camera>().WorldToScreenPoint(ring.ActionButton.transform.position);
            // Finger 3 is already down on the button before the window activates, so the ring
            // starts with a touch in progress.
            Input.SetTouches(new Touch { fingerId = 3, position = button, phase = TouchPhase.Began });
            window.SetActive(true);
            RunUntil(() => ring.isInitSuccess);
            Frame(); // the finger still on the button: the close area
            return ring;
        }

        [Fact]
        public void TheActionRingHoldsTheOwnedActionsAndTheLiftedSliceMakesTheLocalSeekerPlayIt()
        {
            // The ring asks for the owned actions: 2 (the servers' data) and 1.
            Vector2 button;
            ActionMenu ring = OpenActionRing(out button);
            GameObject window = ring.gameObject;
            Transform content = window.transform.GetChild(0);
            // The close area comes first, then one child per owned action in the order 2, 1.
            Assert.Equal(new[] { "Close", "2", "1" }, new[] { content.GetChild(0).name, content.GetChild(1).name, content.GetChild(2).name });

            // Down and left is the first slice (action 2), shown as it is reached; the finger lifts there.
            Input.SetTouches(new Touch { fingerId = 3, position = button + new Vector2(-150, -150), phase = TouchPhase.Moved });
            Frame();
            Assert.Equal("鼓掌", ring.CurrentActionIcon.Find("Text").GetComponent<Text>().text);
            Input.SetTouches(new Touch { fingerId = 3, position = button + new Vector2(-150, -150), phase = TouchPhase.Ended });
            Frame();
            Human human = GameObjectsManager.GetInstance().GetLocalHuman();
            // The model's Animation_int is set to the chosen action's number.
            Assert.Equal(2, human.transform.Find("Model").GetComponent<Animator>().GetInteger("Animation_int"));
            // Exactly one player event is recorded, carrying the action number and the local
            // seeker's team.
            PlayerEventItem played = Assert.Single(GameObjectsManager.GetInstance().PlayerEventList);
            Assert.Equal(2, played.nCustomData0);
            Assert.Equal((byte)PlayerTeam.PlayerTeamType.TaggerTeam, played.cbTeamType);
            Assert.False(window.activeSelf);
        }

        [Fact]
        public void AnOwnedActionPastTheActionTableShowsItsSliceWithNoNameAndPlays()
        {
            TestPlaza.Start();
            // This edits the servers' shared data, so the finally block removes the added action
            // for the other tests.
            List<int> owned = TestPlaza.Data.Store[1].Owned[1];
            owned.Add(3); // an action that the server knows and the client's table (0 to 2) does not
            try
            {
                Vector2 button;
                ActionMenu ring = OpenActionRing(out button);
                Text name = ring.CurrentActionIcon.Find("Text").GetComponent<Text>();
                // Straight left is the middle slice (action 2), down and left the first (action 3).
                Input.SetTouches(new Touch { fingerId = 3, position = button + new Vector2(-150, 0), phase = TouchPhase.Moved });
                Frame();
                Assert.Equal("鼓掌", name.text);
                Input.SetTouches(new Touch { fingerId = 3, position = button + new Vector2(-150, -150), phase = TouchPhase.Moved });
                Frame();
                // Action 3 has no row in the client's table, so its slice shows an empty name.
                Assert.Equal("", name.text);
                Input.SetTouches(new Touch { fingerId = 3, position = button + new Vector2(-150, -150), phase = TouchPhase.Ended });
                Frame();
                // Even with no name, lifting on the slice plays action 3.
                Assert.Equal(3, GameObjectsManager.GetInstance().GetLocalHuman().transform.Find("Model").GetComponent<Animator>().GetInteger("Animation_int"));
            }
            finally
            {
                owned.Remove(3);
            }
        }

        /// <summary>The report window, opened (its Start has run).</summary>
        static Report ReportWindow()
        {
            GameObject window = new GameObject("Report");
            // The window stays inactive until every field is set, so Report's startup sees all of
            // them.
            window.SetActive(false);
            Report report = window.AddComponent<Report>();
            report.PlayerNameDropdown = new GameObject("PlayerNameDropdown", typeof(Dropdown)).GetComponent<Dropdown>();
            report.ReportTypeDropdown = new GameObject("ReportTypeDropdown", typeof(Dropdown)).GetComponent<Dropdown>();
            // Added by hand so that setting ReportTypeDropdown.value calls
            // OnReportTypeSelectChange, which the bug-report step below relies on.
            report.ReportTypeDropdown.onValueChanged.AddListener(report.OnReportTypeSelectChange);
            report.ReportContent = new GameObject("ReportContent", typeof(InputField)).GetComponent<InputField>();
            window.SetActive(true);
            Frame();
            return report;
        }

        [Fact]
        public void TheReportWantsAPlayerForAnAbuseAndTenToAHundredCharactersThenUploadsIt()
        {
            TestPlaza.Start();
            Servers.ServerData.User user = TestPlaza.Data.Users[0];
            Hall(user);
            CreateOrJoinRoom.GetInstance.CreateSingleGame();
            RunUntilMatch();
            Report report = ReportWindow();

            // The other players (the four AI) and "无".
            Assert.Equal(new[] { "电脑1", "电脑2", "电脑3", "电脑4", "无" }, report.PlayerNameDropdown.options.ConvertAll(o => o.text));
            // Option 4 is the last entry, the no-player choice.
            report.PlayerNameDropdown.value = 4;
            report.ReportContent.text = "一直在骂人骂人骂人";
            // Each rejected SendReport only writes its message to the log text. The checks come in
            // order: no player, then 9 characters (fewer than 10), then 101 (more than 100).
            report.SendReport();
            Assert.Equal("请选择玩家名!", LogText());
            report.PlayerNameDropdown.value = 1;
            report.SendReport();
            Assert.Equal("至少输入10个字!", LogText());
            report.ReportContent.text = new string('骂', 101);
            report.SendReport();
            Assert.Equal("字数过长!", LogText());
            // A bug report needs no player: the choice moves to "无".
            report.ReportTypeDropdown.value = 3;
            Assert.Equal(4, report.PlayerNameDropdown.value);

            // The count is taken before sending, so the new report is the one at that index even
            // if earlier tests left reports.
            int sent = TestPlaza.Server.Reports.Count;
            report.ReportTypeDropdown.value = 0;
            report.PlayerNameDropdown.value = 1;
            report.ReportContent.text = "一直在骂人骂人骂人骂";
            report.SendReport();
            RunUntil(() => TestPlaza.Server.Reports.Count > sent);
            CMD_GP_UploadReport upload = TestPlaza.Server.Reports[sent];
            Assert.Equal(user.UserID, upload.dwReporterUserID);
            // The target was an AI, and the upload carries user ID 0 for it.
            Assert.Equal(0u, upload.dwBeingReportedUserID);
            Assert.Equal(0, upload.cbReportType);
            // The content is sent GB-encoded and converted back with GBToUtf8 for the comparison.
            Assert.Equal("一直在骂人骂人骂人骂", GlobalUserInfo.GBToUtf8(upload.szReportContent));
        }

        [Fact]
        public void TheHallsFeedbackListsNoPlayerAndNeedsNone()
        {
            TestPlaza.Start();
            Hall(TestPlaza.Data.Users[0]);
            Report report = ReportWindow();
            // SendReportInHall sets the window up for hall feedback. The only choice is no player,
            // and the report goes out as type 5.
            report.SendReportInHall();
            Assert.Equal(new[] { "无" }, report.PlayerNameDropdown.options.ConvertAll(o => o.text));
            int sent = TestPlaza.Server.Reports.Count;
            // 13 characters, inside the 10 to 100 range.
            report.ReportContent.text = "大厅的按钮有点小，希望调大";
            report.SendReport();
            RunUntil(() => TestPlaza.Server.Reports.Count > sent);
            Assert.Equal(5, TestPlaza.Server.Reports[sent].cbReportType);
            Assert.Equal(0u, TestPlaza.Server.Reports[sent].dwBeingReportedUserID);
        }

        /// <summary>A raw link of the servers stand-in (another player's game).</summary>
        static Stream Link(int port)
        {
            TcpClient client = new TcpClient();
            client.Connect("127.0.0.1", port);
            // With a 10-second read timeout, a Receive that never gets its sub fails the test
            // instead of hanging it.
            client.GetStream().ReadTimeout = 10000;
            return client.GetStream();
        }

        static void Send(Stream link, int main, int sub, byte[] data)
        {
            // Pack puts the main and sub command header in front of the payload, in the same form
            // the game's own socket code sends.
            byte[] packet = CSocketMission.Pack(main, sub, data, data.Length);
            link.Write(packet, 0, packet.Length);
        }

        /// <summary>The next packet of that sub, the others skipped.</summary>
        static byte[] Receive(Stream link, int sub)
        {
            int main, s;
            byte[] data;
            // Packets of other subs are read and dropped. A failed read, such as a closed link,
            // fails the assertion.
            do
                Assert.True(CSocketMission.ReadPacket(link, out main, out s, out data));
            while (s != sub);
            return data;
        }

        static string MapScene(uint dwRoomNum)
        {
            // The room number modulo the map count picks the map. With 3 maps, room 7 gives index
            // 1.
            return HNGameManager.listItem[(int)(dwRoomNum % HNGameManager.listItem.Count)].SceneFileName;
        }

        [Fact]
        public void APublicMatchSeatsThePlayersInOneRoomWhoseTeamChatReachesEachOther()
        {
            TestPlaza.Start();
            Hall(TestPlaza.Data.Users[0]);
            // A public join makes a multi game, and the room server seats the local player first.
            CreateOrJoinRoom.GetInstance.OnJoinPublic_MJ();
            RunUntilMatch();
            Assert.Equal(GameSingleMultiType.MultiGame, GameManager.s_gameSingleMultiType);

            // Another player of the public match gets the same room, as its second player.
            Stream other = Link(TestPlaza.RoomPort);
            // An empty create request on the other link makes the room server answer with the
            // room's number and then a logon success.
            Send(other, RoomCmd.MDM_GR_PRIVATE, RoomCmd.SUB_GR_CREATE_PRIVATE, StructConverterByteArray.StructToBytes(new CMD_GR_Create_Private()));
            CMD_GR_Create_Private_Sucess room = (CMD_GR_Create_Private_Sucess)StructConverterByteArray.BytesToStruct(Receive(other, RoomCmd.SUB_GR_CREATE_PRIVATE_SUCESS), typeof(CMD_GR_Create_Private_Sucess));
            CMD_GR_LogonSuccess seated = (CMD_GR_LogonSuccess)StructConverterByteArray.BytesToStruct(Receive(other, RoomCmd.SUB_GR_LOGON_SUCCESS), typeof(CMD_GR_LogonSuccess));
            // An online count of 2 means the other link was seated in the local player's room as
            // its second player.
            Assert.Equal(2u, seated.dwOnLineCount);
            Assert.Equal(MapScene(room.dwRoomNum), SceneManager.GetActiveScene().name);

            // The local chat goes through the room server and arrives on the other link as a team
            // chat packet carrying the local user's nickname.
            ChatSystem.GetInstance.SendChatData("我藏好了");
            CMD_GP_CHAT chat = new CMD_GP_CHAT();
            byte[] data = Receive(other, RoomCmd.SUB_GR_TEAM_CHAT);
            chat.UnpackData(data, data.Length);
            Assert.Equal("我藏好了", chat.strChatData);
            Assert.Equal(TestPlaza.Data.Users[0].NickName, chat.strNickName);
            // The same struct is reused with a new nickname and text and sent back. It arrives as
            // a log line in the form "ChatSystem: nick: text".
            chat.strNickName = "路人";
            chat.strChatData = "来找我呀";
            data = chat.PackToSend();
            Send(other, RoomCmd.MDM_GR_TEAM_CHAT, RoomCmd.SUB_GR_TEAM_CHAT, data);
            RunUntil(() => Logged("ChatSystem: 路人: 来找我呀"));
            other.Close();
        }

        [Fact]
        public void ARoomPhraseOfTheQuickChatPanelReachesTheTeammate()
        {
            TestPlaza.Start();
            Hall(TestPlaza.Data.Users[0]);
            CreateOrJoinRoom.GetInstance.OnJoinPublic_MJ();
            RunUntilMatch();
            Stream other = Link(TestPlaza.RoomPort);
            Send(other, RoomCmd.MDM_GR_PRIVATE, RoomCmd.SUB_GR_CREATE_PRIVATE, StructConverterByteArray.StructToBytes(new CMD_GR_Create_Private()));
            Receive(other, RoomCmd.SUB_GR_LOGON_SUCCESS);
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            // Builds the quick chat panel with its button under the given canvas, with one list
            // for hiders and one for seekers.
            Scenes.ConvenientDialog(canvas, canvas, "Hider", "Tagger");
            Run(5.5f); // phrases are 5 s apart
            EngineHost.FindExisting("Canvas/ExpressionButton").GetComponent<Button>().onClick.Invoke();
            // the local seeker's phrases
            EngineHost.FindExisting("Canvas/ConvenientDialog/Views/Dialog/Tagger/Viewport/Content/DialogPrefab(Clone)").GetComponent<Button>().onClick.Invoke();
            CMD_GP_CHAT chat = new CMD_GP_CHAT();
            byte[] data = Receive(other, RoomCmd.SUB_GR_TEAM_CHAT);
            chat.UnpackData(data, data.Length);
            // The first seeker phrase button sends the text of the first entry of
            // listTaggerConvenientDialog.
            Assert.Equal(HNGameManager.listTaggerConvenientDialog[0].Text, chat.strChatData);
            other.Close();
        }

        [Fact]
        public void AWalkingPlayersStepsPlayAndPauseWhenItStops()
        {
            Hall();
            CreateOrJoinRoom.GetInstance.CreateSingleGame();
            RunUntilMatch();
            Human human = GameObjectsManager.GetInstance().GetLocalHuman();
            Frame();
            AudioSource steps = human.transform.Find("Model").GetComponent<AudioSource>();
            // Moving 0.1 units a frame for five frames keeps the steps playing. Two frames without
            // movement pause them.
            for (int i = 0; i < 5; i++)
            {
                human.transform.position += new Vector3(0.1f, 0, 0);
                Frame();
            }
            Assert.True(steps.isPlaying);
            Frame();
            Frame();
            Assert.False(steps.isPlaying);
        }

        [Fact]
        public void PlayTogetherHandsTheRoomNumberToTheFriendWhoJoinsTheInvitersRoom()
        {
            TestPlaza.Start();
            Servers.ServerData.User inviter = TestPlaza.Data.Users[0], friend = TestPlaza.Data.Users[1];
            HNGameManager manager = Hall(inviter);
            Stream friendLobby = Link(TestPlaza.LobbyPort);
            // An 11-byte lobby login with the friend's UserID at offset 7. The test waits until
            // the server lists the friend as a lobby user.
            byte[] login = new byte[11];
            BitConverter.GetBytes(friend.UserID).CopyTo(login, 7);
            Send(friendLobby, PlazaCmd.MDM_GL_LOBBY, PlazaCmd.SUB_GL_LOGIN_USER, login);
            RunUntil(() => TestPlaza.Server.IsLobbyUser(friend.UserID));

            // As when the friend agreed (CGPLobbyMission, sub 244).
            manager.JoinPublic_MJ(friend.UserID);
            RunUntilMatch();
            // The start packet, sub 245, holds the inviter's ID at offset 0, the friend's at 4 and
            // the room number at 8.
            byte[] start = Receive(friendLobby, 245);
            Assert.Equal(inviter.UserID, BitConverter.ToUInt32(start, 0));
            Assert.Equal(friend.UserID, BitConverter.ToUInt32(start, 4));
            uint dwRoomNum = BitConverter.ToUInt32(start, 8);
            Assert.Equal(MapScene(dwRoomNum), SceneManager.GetActiveScene().name);

            Stream friendRoom = Link(TestPlaza.RoomPort);
            // The friend joins by room number, naming the inviter. The log line confirms that the
            // inviter's client learned of the join.
            CMD_GR_Join_Private join = new CMD_GR_Join_Private { dwRoomNum = dwRoomNum, dwSendUserIDOfStartPlayTogether = inviter.UserID };
            Send(friendRoom, RoomCmd.MDM_GR_PRIVATE, RoomCmd.SUB_GR_JOIN_PRIVATE, StructConverterByteArray.StructToBytes(join));
            CMD_GR_LogonSuccess seated = (CMD_GR_LogonSuccess)StructConverterByteArray.BytesToStruct(Receive(friendRoom, RoomCmd.SUB_GR_LOGON_SUCCESS), typeof(CMD_GR_LogonSuccess));
            Assert.Equal(2u, seated.dwOnLineCount);
            RunUntil(() => Logged("CGRRoomMission: friend " + friend.UserID + " joined room " + dwRoomNum));
            friendRoom.Close();
            friendLobby.Close();
        }

        [Fact]
        public void JoiningARoomThatIsNotThereShowsTheRoomServersText()
        {
            TestPlaza.Start();
            HNGameManager manager = Hall(TestPlaza.Data.Users[0]);
            // No room has number 999. The room server's refusal text appears in the log text, and
            // the client stays in GameHall.
            manager.JoinRoom(999, TestPlaza.Data.Users[1].UserID);
            RunUntil(() => GameObject.Find("Canvas/LogText").GetComponent<Text>().text != "");
            Assert.Equal("房间不存在", LogText());
            Assert.Equal("GameHall", SceneManager.GetActiveScene().name);
        }
    }
}
