/*
 * Drives the tutorial run by NewGuideMgr, from the offer after login through its hider and seeker
 * steps to the award and the saved flag that stops a second offer. StartGame builds the persistent
 * manager with the tutorial's message boxes, each inactive under its own root, and a scene builder
 * that gives every map the tutorial's markers. Login signs in as a new visitor or by game ID, and
 * Ok waits out a box's 2-second delay before pressing its button. The current step lives in the
 * static NewGuideMgr.m_eGuideStep, so the test that sets it by hand puts it back to GuideUnknow.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GameNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Step = NewGuideMgr.GuideStep;

namespace Tests
{
    public class NewGuideTests : LoggedEngineTest
    {
        /// <summary>The game as it starts: Loom and the persistent manager with the tutorial (its boxes, each in a root)
        /// and the play HUD (ControlManager, the tutorial's in-room buttons); GameHall has CreateOrJoinRoom, a map's scene
        /// the match with the tutorial's targets (a trigger each), its easel and the ground.</summary>
        static NewGuideMgr StartGame()
        {
            // Only the first two markers, the hide and seeker move targets, get a NewGuideTrigger
            // and a trigger collider, so the human walking into them moves the tutorial on. The
            // others are bare positions. Every marker starts inactive at z 20.
            EngineHost.SceneBuilder = name =>
            {
                if (name == "GameHall")
                    new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom));
                else if (HNGameManager.listItem.Exists(map => map.SceneFileName == name))
                {
                    new GameObject("Match", typeof(GameManager));
                    new GameObject("Ground", typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
                    Transform objs = new GameObject("NewGuideObjs").transform;
                    string[] names = { "NewGuide_HideMoveTarget", "NewGuide_TaggerMoveTarget", "NewGuide_PickWrongPos", "NewGuide_AIMoveFrom", "NewGuide_PickRightPos" };
                    int[] x = { 10, -10, -12, -6, -2 };
                    for (int i = 0; i < names.Length; i++)
                    {
                        GameObject go = i < 2 ? new GameObject(names[i], typeof(NewGuideTrigger), typeof(BoxCollider)) : new GameObject(names[i]);
                        go.transform.SetParent(objs, false);
                        go.transform.position = new Vector3(x[i], 0, 20);
                        if (i < 2)
                            go.GetComponent<BoxCollider>().isTrigger = true;
                        go.SetActive(false);
                    }
                    // The easel under RandomFurnitureObjs is the furniture the seeker picks as the
                    // wrong object.
                    new GameObject("easel006_p0063_72").transform.SetParent(new GameObject("RandomFurnitureObjs").transform, false);
                }
                else
                    return false;
                return true;
            };
            new GameObject("Loom", typeof(Loom));
            GameObject manager = new GameObject("GameManager", typeof(HNGameManager), typeof(AudioManager), typeof(NewGuideMgr));
            NewGuideMgr guide = manager.GetComponent<NewGuideMgr>();
            // Each box is inactive and parented to its own "Root" object, and the roots are then
            // moved under the manager.
            Func<string, GameObject> box = path =>
            {
                GameObject go = new GameObject(path);
                go.transform.SetParent(new GameObject(path + "Root").transform, false);
                go.SetActive(false);
                return go;
            };
            guide.m_MessageBoxYesNoInHall = box("YesNoInHall");
            guide.m_MessageBoxNothingInHall = box("InHall");
            guide.m_MessageBoxNothingInRoom = box("InRoom");
            guide.m_MessageBoxNothingInEgg = box("InEgg");
            // A single ControlManager object serves as both the tutorial's button object and the
            // manager's gamePlayUI_HT.
            guide.m_BtnObj = manager.GetComponent<HNGameManager>().gamePlayUI_HT = new GameObject("GamePlayUI_HT", typeof(ControlManager));
            foreach (Transform t in new[] { guide.m_MessageBoxYesNoInHall.transform.parent, guide.m_MessageBoxNothingInHall.transform.parent, guide.m_MessageBoxNothingInRoom.transform.parent, guide.m_MessageBoxNothingInEgg.transform.parent, guide.m_BtnObj.transform })
                t.SetParent(manager.transform, false);
            manager.GetComponent<HNGameManager>().ReadJsonFile();
            NewLobbyLink(0); // a visitor's login makes the lobby link anew
            return guide;
        }

        /// <summary>A login (a new visitor, or the account of that game ID with an empty password), into GameHall.</summary>
        static void Login(uint dwGameID = 0)
        {
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            // A game ID of 0 means a visitor login. Otherwise only the account is filled in,
            // leaving the password empty.
            if (dwGameID == 0)
                login.YouKeLogin();
            else
            {
                login.AccountInput.text = dwGameID.ToString();
                login.Login();
            }
            RunUntil(() => SceneManager.GetActiveScene().name == "GameHall");
            // One more frame after GameHall is active lets the hall's objects run before the test
            // reads any state.
            Frame();
        }

        static void Click(GameObject box, string button)
        {
            box.transform.Find(button).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>The box's OK, which answers once the box has shown for 2 seconds.</summary>
        static void Ok(GameObject box)
        {
            // 2.1 seconds is just past the 2-second wait before the box's OK answers.
            Run(2.1f);
            Click(box, "Button");
        }

        static string Text(GameObject box, NewGuideMgr.GuideWindowDir dir = NewGuideMgr.GuideWindowDir.LeftUp)
        {
            // The box's text sits under a child named after the window direction, LeftUp by
            // default.
            return box.transform.Find(dir + "/Text").GetComponent<Text>().text;
        }

        static Servers.ServerData.User ServerUser()
        {
            // The servers' record of the logged-in user, read for its GameID and CardPack.
            return TestPlaza.Data.Users.Find(u => u.UserID == GlobalUserInfo.getUserID());
        }

        [Fact]
        public void ANewUserIsOfferedTheTutorialWhereTheHallStartsAndCancelLeavesItThere()
        {
            NewGuideMgr guide = StartGame();
            Login();
            Assert.Equal(Step.GuideCheck, NewGuideMgr.m_eGuideStep);
            Assert.True(guide.m_MessageBoxYesNoInHall.activeSelf);
            Assert.Equal("欢迎来到开心躲猫猫！\n让我们开始<color=red>新手引导</color>吧～", guide.m_MessageBoxYesNoInHall.transform.Find("Text").GetComponent<Text>().text);

            // Cancelling sets the step back to GuideUnknow and starts no match.
            Click(guide.m_MessageBoxYesNoInHall, "Cancel");
            Run(1f);
            Assert.Equal(Step.GuideUnknow, NewGuideMgr.m_eGuideStep);
            Assert.False(guide.m_MessageBoxYesNoInHall.activeSelf);
            Assert.Equal("GameHall", SceneManager.GetActiveScene().name);
            Assert.Null(GameObjectsManager.GetInstance().GetLocalHuman());
        }

        [Fact]
        public void TheTutorialLeadsThroughTheHiderAndTheSeekerToItsAwardAndBackToTheHallAndIsNotOfferedAgain()
        {
            NewGuideMgr guide = StartGame();
            Login();
            uint dwGameID = (uint)ServerUser().GameID;
            GameObject room = guide.m_MessageBoxNothingInRoom;
            ControlManager control = guide.m_BtnObj.GetComponent<ControlManager>();

            // The start: a single game on the first map, and the hall's box over it.
            Click(guide.m_MessageBoxYesNoInHall, "MakeSure");
            RunUntil(() => GameObjectsManager.GetInstance().GetLocalHuman() != null);
            Assert.Equal(HNGameManager.listItem[0].SceneFileName, SceneManager.GetActiveScene().name);
            Assert.Equal(GameSingleMultiType.SingleGame, GameManager.s_gameSingleMultiType);
            Assert.StartsWith("游戏分两个阵营", Text(guide.m_MessageBoxNothingInHall));
            Click(guide.m_MessageBoxNothingInHall, "Button"); // too early: the box stays
            Assert.Equal(Step.HideBegin, NewGuideMgr.m_eGuideStep);
            Ok(guide.m_MessageBoxNothingInHall);
            Run(0.2f);

            // The hider: only the highlighted button leads on, then the target circle, then the lock.
            Human human = GameObjectsManager.GetInstance().GetLocalHuman();
            // The lock is pressed out of turn, and the step is still HideObjSwitch afterwards.
            control.OnGuideButton("LockButton");
            Assert.Equal(Step.HideObjSwitch, NewGuideMgr.m_eGuideStep);
            control.OnGuideButton("ObjectSwitch");
            Run(0.2f);
            // Placing the human on the hide target enters its trigger, and by the next frame the
            // step has passed HideMove to HideLock.
            human.transform.position = GameObject.Find("NewGuideObjs/NewGuide_HideMoveTarget").transform.position;
            Frame();
            Assert.Equal(Step.HideLock, NewGuideMgr.m_eGuideStep);
            control.OnGuideButton("LockButton");
            Run(1.1f);
            Assert.StartsWith("躲藏者教学完成", Text(room));
            Ok(room);

            // The seeker, in the same match: the hider to pick waits where it comes from, the others away.
            Run(1.5f);
            // After 1.5 seconds the AI on chair 0 waits at the AIMoveFrom marker, and the AI on
            // chair 1 is sent away to (-36, 0, 93).
            PlayerBase ai = GameObjectsManager.GetInstance().GetPlayerByChairID(PlayerTeam.PlayerTeamType.HideTeam, 0, 0);
            Assert.Equal(GameObject.Find("NewGuideObjs/NewGuide_AIMoveFrom").transform.position, ai.transform.position);
            Assert.Equal(new Vector3(-36, 0, 93), GameObjectsManager.GetInstance().GetPlayerByChairID(PlayerTeam.PlayerTeamType.HideTeam, 0, 1).transform.position);
            human.transform.position = GameObject.Find("NewGuideObjs/NewGuide_TaggerMoveTarget").transform.position;
            Run(0.1f);
            control.PickObject(ai.gameObject); // a hider is no wrong pick
            Assert.Equal(Step.TaggerPickWrong, NewGuideMgr.m_eGuideStep);
            // Picking the easel is the wrong pick that the step expects.
            control.PickObject(GameObject.Find("RandomFurnitureObjs/easel006_p0063_72"));
            Run(1.1f);
            Ok(room);
            // After 2.5 seconds the step is TaggerAfterSawAIMoving, and the AI has moved to within
            // 0.4 units of PickRightPos.
            Run(2.5f);
            Assert.Equal(Step.TaggerAfterSawAIMoving, NewGuideMgr.m_eGuideStep);
            Assert.InRange(Vector3.Distance(GameObject.Find("NewGuideObjs/NewGuide_PickRightPos").transform.position, ai.transform.position), 0f, 0.4f);
            // Picking the AI's Model child counts as picking that hider.
            control.PickObject(ai.transform.Find("Model").gameObject);
            Run(1.1f);
            Ok(room);

            // The award (one egg coin, from the servers), then back in the hall, the tutorial marked done.
            RunUntil(() => Logged("ShowLog: 获得扭蛋币x1"));
            Assert.Equal(1, ServerUser().CardPack);
            Run(1.1f);
            Ok(room);
            RunUntil(() => SceneManager.GetActiveScene().name == "GameHall" && NewGuideMgr.m_eGuideStep == Step.GuideNiuDan);
            Assert.False(guide.m_BtnObj.activeSelf);
            // The saved flag is keyed by the user's ID, and it is what keeps the offer away on the
            // next login below.
            Assert.Equal(1, PlayerPrefs.GetInt("NewGuide" + GlobalUserInfo.getUserID()));
            List<string> steps;
            lock (m_Log)
                steps = m_Log.FindAll(l => l.StartsWith("------------SetGuideStep:")).ConvertAll(l => l.Substring(25));
            Assert.Equal(new[] { "GuideCheck", "GuideStart", "HideBegin", "HideObjSwitch", "HideMove", "HideLock", "HideAfterLock", "HideEnd",
                "TaggerChangePersonView", "TaggerMove", "TaggerPickWrong", "TaggerAfterPickWrong", "TaggerSawAIMoving", "TaggerAfterSawAIMoving",
                "TaggerAfterPickRight", "TaggerBeforeEnd", "TaggerEnd", "GuideNiuDan" }, steps);

            // The game again on this device, the same user: no tutorial.
            EngineHost.Reset();
            // The reset engine is pointed at the same DataPath, so the second start sees the data
            // saved by the first.
            Application.persistentDataPath = DataPath;
            guide = StartGame();
            // The user logs in again with the game ID saved above, so it is the same account.
            Login(dwGameID);
            Assert.Equal(Step.GuideUnknow, NewGuideMgr.m_eGuideStep);
            Assert.False(guide.m_MessageBoxYesNoInHall.activeSelf);
        }

        [Fact]
        public void TheEggWindowOpenedAtTheHallsEggStepLeadsToItsSpin()
        {
            StartGame();
            GameObject hall = new GameObject("Canvas", typeof(RectTransform));
            new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom)).transform.SetParent(hall.transform, false);
            // Builds the hall's egg and collection UI under the canvas, including the egg button
            // under CreateOrJoinRoom.
            Scenes.EggAndCollection(hall);
            GameManager.s_gameSingleMultiType = GameSingleMultiType.SingleGame;
            NewGuideMgr.m_eGuideStep = Step.GuideNiuDan;
            // At GuideNiuDan, pressing the egg button moves the step to GuideClickNiuDanBtn.
            EngineHost.FindExisting("Canvas/CreateOrJoinRoom/EggButton").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(Step.GuideClickNiuDanBtn, NewGuideMgr.m_eGuideStep);
            // The step is static, so it is set back for later tests.
            NewGuideMgr.m_eGuideStep = Step.GuideUnknow;
        }

        [Fact]
        public void TheTutorialsAwardIsOneEggCoinGivenOnce()
        {
            StartGame();
            Login();
            UserInfo.getInstance().PerformUserAward(UserAwardId.CompleteNewGuide, 0);
            RunUntil(() => Logged("ShowLog: 获得扭蛋币x1"));
            // A second claim of the same award gets the failure message. Both the server's and the
            // client's card pack stay at 1.
            UserInfo.getInstance().PerformUserAward(UserAwardId.CompleteNewGuide, 0);
            RunUntil(() => Logged("ShowLog: 奖励领取失败"));
            Assert.Equal(1, ServerUser().CardPack);
            Assert.Equal(1, GlobalUserInfo.getUserCardPack());
        }
    }
}
