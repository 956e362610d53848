/*
 * Logs a fresh user in through LoginScene and TestPlaza's servers, then drives the hall's panels
 * by invoking buttons, toggles and pointer events. Each test checks both the client side
 * (GlobalUserInfo, UserInfo, texts and sprites) and the server's copy of the user in
 * TestPlaza.Data. Login seeds the user, optional store and task records and an Exp statistic under
 * a lock on TestPlaza.Data, sets a scene builder for the hall's panels, and waits for GameHall.
 * Changes that travel to the server are awaited with RunUntil, and Log() clears the log text first
 * so a wait sees only the next message. The volume test needs no login and checks that the
 * settings outlive EngineHost.Reset.
 */
using System;
using System.Collections.Generic;
using GameNet;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The lobby's player panel, daily tasks, share, ads and settings, as the example's GameHall builds them,
    /// against the servers stand-in.</summary>
    public class LobbyPanelTests : EngineTest
    {
        /// <summary>
        /// Static, so user ids keep growing across tests. The first Login gives UserID 1201 and
        /// GameID 101201, and the GameID is what goes into the account field.
        /// </summary>
        static uint s_NextUser = 1200;

        /// <summary>
        /// Set by Login and added to the server's user list, so tests read the server's view of
        /// score, head and ad count through it.
        /// </summary>
        Servers.ServerData.User m_User;

        /// <summary>A new user of the servers stand-in, logged in by LoginScene, in GameHall.</summary>
        void Login(Servers.ServerData.StoreUser store = null, Servers.ServerData.TaskUser tasks = null)
        {
            // Starts the servers only on the first call; later calls return at once.
            TestPlaza.Start();
            m_User = new Servers.ServerData.User { UserID = ++s_NextUser, GameID = 100000 + s_NextUser, Password = "pw", NickName = "玩家", Level = 3, HeadPicIdx = 2, Score = 1000, Insure = 50 };
            // Each change to TestPlaza.Data in these tests, and in Dispose, is made under a lock
            // on it.
            lock (TestPlaza.Data)
            {
                TestPlaza.Data.Users.Add(m_User);
                // The 420 is what the player panel shows as Exp and what a task award adds to (420
                // + 30 = 450).
                TestPlaza.Data.Stats[m_User.UserID] = new Dictionary<string, uint> { ["Exp"] = 420 };
                if (store != null)
                    TestPlaza.Data.Store[m_User.UserID] = store;
                if (tasks != null)
                    TestPlaza.Data.Tasks[m_User.UserID] = tasks;
            }
            // Called for each scene load. It builds the hall's Canvas with CreateOrJoinRoom, the
            // shop, player panel, daily tasks and settings, plus an AdvertisementManager, and
            // answers true only for GameHall.
            EngineHost.SceneBuilder = name =>
            {
                GameObject hall = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
                new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom)).transform.SetParent(hall.transform, false);
                new GameObject("AdvertisementManager", typeof(AdvertisementManager));
                Scenes.Shop(hall);
                Scenes.PlayerPanel(hall);
                Scenes.DailyTasks(hall);
                Scenes.HelpAndSettings(hall);
                return name == "GameHall";
            };
            GameObject manager = new GameObject("GameManager", typeof(HNGameManager), typeof(AudioManager));
            // ReadJsonFile comes before the channel lookup below, which reads
            // HNGameManager.ChannelInfo[0].
            manager.GetComponent<HNGameManager>().ReadJsonFile();
            manager.GetComponent<HNGameManager>().AdWaitingUI = new GameObject("AdWaitingUI");
            VersionCheck.ThisChannel = HNGameManager.ChannelInfo[0];
            new GameObject("Loom", typeof(Loom));
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            login.AccountInput.text = m_User.GameID.ToString();
            login.PasswordInput.text = m_User.Password;
            login.Login();
            // Waits for the scene switch, then lets one more frame pass before the test acts.
            RunUntil(() => SceneManager.GetActiveScene().name == "GameHall");
            Frame();
        }

        /// <summary>The user's statistics go (the leaderboard's tests expect the seeded users only).</summary>
        public override void Dispose()
        {
            if (m_User != null)
                lock (TestPlaza.Data)
                    TestPlaza.Data.Stats.Remove(m_User.UserID);
            base.Dispose();
        }

        static GameObject Find(string path) { return EngineHost.FindExisting(path); }

        /// <summary>
        /// Invokes the button's onClick directly, with no pointer event and no interactable check.
        /// </summary>
        static void Click(string path) { Find(path).GetComponent<Button>().onClick.Invoke(); }

        static string TextOf(string path) { return Find(path).GetComponent<Text>().text; }

        static Text Log()
        {
            // Emptying the log means a later wait on log.text != "" ends only on a new message,
            // not on one left from earlier.
            Text log = GameObject.Find("Canvas/LogText").GetComponent<Text>();
            log.text = "";
            return log;
        }

        [Fact]
        public void PlayerPanelShowsTheUsersValues()
        {
            Login();
            // Each expected value comes from the user seeded in Login: level 3, Exp 420, Score
            // 1000 as Gold, Insure 50 as Diamond, and head index 2 as HeadPic_2.
            Click("Canvas/CreateOrJoinRoom/UserInfoButton");
            Assert.Equal("玩家", TextOf("Canvas/UserInfoWin/UserInfo/NickName"));
            Assert.Equal("3", TextOf("Canvas/UserInfoWin/UserInfo/Level"));
            Assert.Equal("420", TextOf("Canvas/UserInfoWin/UserInfo/Exp"));
            Assert.Equal("1000", TextOf("Canvas/UserInfoWin/UserInfo/Gold"));
            Assert.Equal("50", TextOf("Canvas/UserInfoWin/UserInfo/Diamond"));
            Assert.Equal("HeadPic_2", Find("Canvas/UserInfoWin/UserInfo/UserImage/UserFrame/UserImage").GetComponent<Image>().overrideSprite.name);
            Assert.Equal("HeadFrame_1", Find("Canvas/UserInfoWin/UserInfo/UserImage/UserFrame2").GetComponent<Image>().overrideSprite.name);
        }

        [Fact]
        public void AnOwnedHeadIsChosenAndSavedAndAnotherIsRefused()
        {
            // the school's globe (map 1, model 2, rarity 3): item 64 * 1 + 2 of the avatar kind
            Login(new Servers.ServerData.StoreUser { Owned = { [0] = new List<int> { 66 } } });
            Click("Canvas/CreateOrJoinRoom/UserInfoButton");
            const string globe = "Canvas/UserInfoWin/HeadPicContent/HideHeadPic_1_2_3";
            // The hidden heads appear some time after the panel opens, so the test waits for the
            // globe's toggle. Its frame sprite shows rarity 3, and the seeded head 2 is still the
            // one selected.
            RunUntil(() => Find(globe) != null);
            Assert.Equal("HeadFrame_3", Find(globe + "/Frame").GetComponent<Image>().sprite.name);
            Assert.True(Find("Canvas/UserInfoWin/HeadPicContent/HeadPic_2").GetComponent<Toggle>().isOn);

            Find(globe).GetComponent<Toggle>().isOn = true;
            // Turning the toggle on changes the preview at once, before anything is saved.
            Assert.Equal("HideHeadPic_1_2", Find("Canvas/UserInfoWin/UserInfo/UserImage/UserFrame/UserImage").GetComponent<Image>().overrideSprite.name);
            Click("Canvas/UserInfoWin/CloseButton");
            // 32768 + 16384 + 64 + 2 = 49218. The map 1 sits at bit 6 and the model 2 in the low
            // bits, matching the sprite name HideHeadPic_1_2.
            const int packed = 1 << 15 | 2 << 13 | 1 << 6 | 2;
            // Closing the panel saves the head. The test waits for the client's index, then checks
            // the server's user and the hall's button and frame.
            RunUntil(() => GlobalUserInfo.getHeadIndex() == packed);
            Assert.Equal(packed, m_User.HeadPicIdx);
            Assert.Equal("HideHeadPic_1_2", Find("Canvas/CreateOrJoinRoom/UserInfoButton").GetComponent<Image>().overrideSprite.name);
            Assert.Equal("HeadFrame_3", Find("Canvas/CreateOrJoinRoom/UserInfoButton/Frame").GetComponent<Image>().overrideSprite.name);

            // a hidden model not owned (map 0, model 1): the head stays
            Click("Canvas/CreateOrJoinRoom/UserInfoButton");
            // Sets an unowned hidden head, 1 << 15 | 2 << 13 | 1 = 49153, straight through Head
            // rather than through a toggle.
            Head.GetInstance.SetUserHeadImage((ushort)(1 << 15 | 2 << 13 | 1));
            Click("Canvas/UserInfoWin/CloseButton");
            // A refusal gives nothing to wait on, so the test sleeps 300 ms and lets a frame pass
            // before checking that both sides still hold 49218.
            System.Threading.Thread.Sleep(300);
            Frame();
            Assert.Equal(packed, m_User.HeadPicIdx);
            Assert.Equal(packed, GlobalUserInfo.getHeadIndex());
        }

        [Fact]
        public void AFinishedTasksAwardIsGivenOnceAndAnUnfinishedOneIsRefused()
        {
            // row 1 (five MVPs) finished today
            Login(tasks: new Servers.ServerData.TaskUser { Finished = { 1 } });
            Click("Canvas/CreateOrJoinRoom/TaskButton");
            const string row = "Canvas/Window/MovableWindow/Tasks/Scroll View/Viewport/Content/1";
            // Row 1 shows its receive button once the task list has arrived. Row 2, not finished,
            // shows NoComplete instead.
            RunUntil(() => Find(row + "/ReceiveBtn") != null && Find(row + "/ReceiveBtn").activeSelf);
            Assert.Equal("5/5", TextOf(row + "/CompleteDegree"));
            Assert.True(Find("Canvas/Window/MovableWindow/Tasks/Scroll View/Viewport/Content/2/NoComplete").activeSelf);

            Click(row + "/ReceiveBtn");
            RunUntil(() => Find(row + "/Complete").activeSelf);
            // The award moves the client's score from 1000 to 1300, the completion degree to 20
            // and the experience from 420 to 450. The server's user also goes to 1300.
            Assert.Equal(1300, GlobalUserInfo.getUserScore());
            Assert.Equal("1300", TextOf("Canvas/CreateOrJoinRoom/Gold"));
            Assert.Equal(20, GlobalUserInfo.GetInstance().GetGlobalUserData().cbCompleteDegree);
            Assert.Equal(450u, UserInfo.getInstance().getExp());
            Assert.Equal(1300, m_User.Score);

            // taken again, a task not finished (the ads) or a box not reached (degree 30): refused, nothing given
            foreach (int task in new[] { 1, 2, 14 })
            {
                // Log() is cleared before each call so each wait ends on that call's own answer,
                // which must be the failure text.
                Text log = Log();
                UserInfo.getInstance().ReceiveTaskAward(UserAwardId.Task, (byte)task);
                RunUntil(() => log.text != "");
                Assert.Equal("奖励领取失败", log.text);
            }
            Assert.Equal(1300, m_User.Score);
            Assert.Equal(1300, GlobalUserInfo.getUserScore());
        }

        [Fact]
        public void ARowFinishedByTheDaysStatisticsCanBeReceived()
        {
            Login();
            lock (TestPlaza.Data)
                TestPlaza.Data.Stats[m_User.UserID]["DailyKill"] = 3; // row 12: three catches today
            // The statistic is set before the task window opens. The test expects row 12 to be
            // receivable on it alone, with an award that raises the server's score from 1000 to
            // 1200.
            Click("Canvas/CreateOrJoinRoom/TaskButton");
            const string row = "Canvas/Window/MovableWindow/Tasks/Scroll View/Viewport/Content/12";
            RunUntil(() => Find(row + "/ReceiveBtn") != null && Find(row + "/ReceiveBtn").activeSelf);
            Click(row + "/ReceiveBtn");
            RunUntil(() => Find(row + "/Complete").activeSelf);
            Assert.Equal(1200, m_User.Score);
        }

        [Fact]
        public void AHoveredBoxShowsItsAwards()
        {
            Login();
            Click("Canvas/CreateOrJoinRoom/TaskButton");
            const string box = "Canvas/Window/MovableWindow/Tasks/ProgressBarVar/60Var/Award";
            // Waits until the box's award window is built; it starts hidden.
            RunUntil(() => Find(box + "/Window/goldObj/Text") != null);
            Assert.False(Find(box + "/Window").activeSelf);
            // Pointer enter shows the window with 300 gold, 5 diamonds and no card. Pointer exit
            // hides it again.
            ExecuteEvents.Execute(Find(box), new PointerEventData(null), ExecuteEvents.pointerEnterHandler);
            Assert.True(Find(box + "/Window").activeSelf);
            Assert.Equal("300", TextOf(box + "/Window/goldObj/Text"));
            Assert.Equal("5", TextOf(box + "/Window/diamondObj/Text"));
            Assert.False(Find(box + "/Window/cardObj").activeSelf);
            ExecuteEvents.Execute(Find(box), new PointerEventData(null), ExecuteEvents.pointerExitHandler);
            Assert.False(Find(box + "/Window").activeSelf);
        }

        [Fact]
        public void AShareGivesTheShareTasksAwardOnceADay()
        {
            Login();
            Click("Canvas/CreateOrJoinRoom/ShareButton");
            Frame();
            Text log = Log();
            // The first share gives 100 gold (1000 to 1100), shown both in the log and in the
            // hall's Gold text.
            Click("Canvas/ShareWindow/Buttons/WXBtnBackGround");
            RunUntil(() => log.text != "");
            Assert.Equal("获得金币x100", log.text);
            Assert.Equal(1100, GlobalUserInfo.getUserScore());
            Assert.Equal("1100", TextOf("Canvas/CreateOrJoinRoom/Gold"));
            // Bit 3 (value 8) of dwReceiveTask marks the share task as received, and the test
            // waits for it before the second share.
            RunUntil(() => (GlobalUserInfo.GetInstance().GetGlobalUserData().dwReceiveTask & 1u << 3) != 0);

            log = Log();
            // A second share on the same day, through the other button, is refused, and the score
            // stays 1100 on both sides.
            Click("Canvas/ShareWindow/Buttons/PYQBtnBackGround");
            RunUntil(() => log.text != "");
            Assert.Equal("奖励领取失败", log.text);
            Assert.Equal(1100, m_User.Score);
            Assert.Equal(1100, GlobalUserInfo.getUserScore());
        }

        [Fact]
        public void AdsGiveGoldUntilTheDailyCapHidesTheButton()
        {
            Login();
            // The daily cap comes from the channel chosen in Login. The network time is set to now
            // before the ads are refreshed.
            GlobalUserInfo.GetInstance().GetGlobalUserData().dwMaxADWatchNumPerDay = (uint)VersionCheck.ThisChannel.MaxADWatchNumPerDay;
            CheckTimeFromNet.NetTime = DateTime.Now;
            AdvertisementManager.Instance.RefeshAdvertisement();
            Frame();
            Click("Canvas/CreateOrJoinRoom/HelpButton");
            const string button = "Canvas/CreateOrJoinRoom/HelpWindow/Money/Scroll View/Viewport/Content/Unit6";
            // the day's first ad gives 300 gold, the others 100 (ServerData's AdvertiseAwardGold)
            long gold = 1000;
            // Five views: 1000 + 300 + 4 × 100 = 1700.
            for (int i = 0; i < 5; i++)
            {
                Assert.True(Find(button).activeInHierarchy);
                Click(button);
                gold += i == 0 ? 300 : 100;
                // gold is updated before the wait, so the lambda compares against this view's
                // expected total.
                RunUntil(() => GlobalUserInfo.getUserScore() == gold);
                Assert.Equal(gold.ToString(), TextOf("Canvas/CreateOrJoinRoom/Gold"));
            }
            // After the fifth view the server counts 5 and the button is hidden.
            RunUntil(() => m_User.DailySawADCount == 5);
            Assert.False(Find(button).activeSelf);
            Assert.Equal(1700, m_User.Score);
        }

        [Fact]
        public void VolumesAreKeptAndObeyedByTheNextSound()
        {
            // Only an AudioManager and the settings panel are built; no login or servers are used.
            GameObject manager = new GameObject("GameManager", typeof(AudioManager));
            GameObject hall = new GameObject("Canvas", typeof(RectTransform));
            new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom)).transform.SetParent(hall.transform, false);
            Scenes.HelpAndSettings(hall);
            Frame();
            Click("Canvas/CreateOrJoinRoom/SetupButton");
            Slider music = Find("Canvas/SetupWindows/Music").GetComponent<Slider>();
            // The music slider starts at 0.5, and both sliders are then set to 0.
            Assert.Equal(0.5f, music.value);
            music.value = 0f;
            Find("Canvas/SetupWindows/Effect").GetComponent<Slider>().value = 0f;

            // a new start: the saved volumes, and the next music and effect played at them
            EngineHost.Reset();
            manager = new GameObject("GameManager", typeof(AudioManager));
            Frame();
            AudioManager audio = manager.GetComponent<AudioManager>();
            audio.PlayHallBGM();
            audio.PlaySound((int)AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CLICK);
            // Both the hall music and the first effect source play at the saved 0.
            Assert.Equal(0f, audio.backGroundAudioSource.volume);
            Assert.Equal(0f, audio.soundEffectList[0].volume);
            // A volume changed after start is used by the next PlayHallBGM, here 0.8.
            audio.ChangeBackGroundVolume(0.8f);
            audio.PlayHallBGM();
            Assert.Equal(0.8f, audio.backGroundAudioSource.volume);
        }
    }
}
