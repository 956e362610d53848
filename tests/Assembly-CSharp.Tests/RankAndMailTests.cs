/*
 * Drives the game hall's leaderboard window (MatchScore) and mailbox (Mailbox) end to end against
 * the in-process TestPlaza servers, asserting on the UI text they draw. Each test first calls
 * LogIn, which starts the plaza, waits for a version check result, logs in and waits for the
 * GameHall scene. ShowBoard and OpenMailbox then create their window and run the engine loop until
 * the first answer is drawn. TestPlaza.Data is shared with the server side, so it is changed only
 * under its lock. Tests that change it either restore it in finally or reload it, as OpenMailbox
 * does with the mails from ServerData.json.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>GameHall's leaderboard (MatchScore) and mailbox (Mailbox) against the servers stand-in.</summary>
    public class RankAndMailTests : EngineTest
    {
        /// <summary>Logs in through GameLand's LoginScene (the account of Users[index], or a visitor) and enters GameHall.</summary>
        static void LogIn(int index)
        {
            TestPlaza.Start();
            HNGameManager.s_ePlazaVersionCheckResult = HotUpdate.PlazaVersionCheckResul.NotAvailable; // this login's check, not an earlier one's
            // Only GameHall can be built; every other scene name is reported as absent.
            EngineHost.SceneBuilder = name => name == "GameHall";
            new GameObject("Loom", typeof(Loom));
            HNGameManager manager = new GameObject("GameManager", typeof(HNGameManager)).GetComponent<HNGameManager>();
            // The manager's AwardUI starts inactive under it; AttachmentIsTakenOnce later waits
            // for it to turn active.
            manager.AwardUI = new GameObject("AwardUI");
            manager.AwardUI.transform.SetParent(manager.transform);
            manager.AwardUI.SetActive(false);
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            // Login must not start before HNGameManager has a result, and the reset above makes
            // NotAvailable mean the check is still pending.
            RunUntil(() => HNGameManager.s_ePlazaVersionCheckResult != HotUpdate.PlazaVersionCheckResul.NotAvailable);
            // A negative index logs in as a visitor through YouKeLogin. Otherwise the account
            // field gets Users[index].GameID and the password field that user's password.
            if (index < 0)
            {
                login.YouKeLogin();
            }
            else
            {
                login.AccountInput.text = TestPlaza.Data.Users[index].GameID.ToString();
                login.PasswordInput.text = TestPlaza.Data.Users[index].Password;
                login.Login();
            }
            // Returns only once GameHall is the active scene, which every caller treats as logged
            // in.
            RunUntil(() => SceneManager.GetActiveScene().name == "GameHall");
        }

        /// <summary>The leaderboard window, opened (its Start has run), showing the board once the answer is drawn.</summary>
        static MatchScore ShowBoard(MatchScore.RankBoardType board)
        {
            MatchScore ms = new GameObject("MatchScore", typeof(RectTransform), typeof(MatchScore)).GetComponent<MatchScore>();
            Frame();
            ms.CheckDate(board);
            // An empty UpdateTime text means the board's answer has not been drawn yet; RunUntil
            // keeps ticking the engine until it fills.
            RunUntil(() => ms.transform.Find("UpdateTime").GetComponent<Text>().text != "");
            return ms;
        }

        /// <summary>
        /// Find returns null for a missing path, so a renamed child makes the lookup throw and
        /// fails the test right there.
        /// </summary>
        static string Text(Component root, string path) { return root.transform.Find(path).GetComponent<Text>().text; }

        [Fact]
        public void BoardListsTheRankedUsersInOrder()
        {
            LogIn(0);
            MatchScore ms = ShowBoard(MatchScore.RankBoardType.DailyKill);
            Transform content = ms.transform.Find("Scroll View/Viewport/Content");
            List<string> rows = new List<string>();
            // Places 1 to 3 use the fixed rows Infos1 to Infos3, which have no number text. Later
            // places are cloned rows carrying NumInfo, and only active clones count, so hidden
            // leftover rows are left out.
            for (int i = 1; i <= 3; i++)
                rows.Add(Text(content, "Infos" + i + "/NameInfo") + " " + Text(content, "Infos" + i + "/ValueInfo"));
            foreach (Transform row in content)
                if (row.gameObject.activeSelf && row.name.EndsWith("(Clone)"))
                    rows.Add(Text(row, "NumInfo") + " " + Text(row, "NameInfo") + " " + Text(row, "ValueInfo"));
            // Three fixed rows, then places 4 and 5, in falling value order: 9, 7, 5, 3, 1.
            Assert.Equal(new[] { "捉迷藏达人 9人", "小猫咪 7人", "小兔子 5人", "4 躲猫猫高手 3人", "5 隐身侠 1人" }, rows);
        }

        [Fact]
        public void OwnLineShowsTheLoginsValueUntilTheAnswerBringsANewOne()
        {
            LogIn(0);
            Assert.Equal(12u, UserInfo.getInstance().getThisWeekKillCount());
            Dictionary<string, uint> stats = TestPlaza.Data.Stats[TestPlaza.Data.Users[0].UserID];
            // The server threads read these stats too, so writes take TestPlaza.Data's lock; the
            // finally block puts the login's 12 back for later tests.
            lock (TestPlaza.Data)
                stats["WeeklyKill"] = 50;
            try
            {
                // The WeeklyKill board is asked for after the change, so only its answer can bring
                // 50, and UserInfo's count then follows that answer.
                MatchScore ms = ShowBoard(MatchScore.RankBoardType.WeeklyKill);
                Assert.Equal(50u, UserInfo.getInstance().getThisWeekKillCount());
                Assert.Equal("50人", Text(ms, "Infos_me/ValueInfo"));
                Assert.Equal("Rank0", ms.transform.Find("Infos_me/RankingBack").GetComponent<Image>().sprite.name);
                Assert.False(ms.transform.Find("Infos_me/NumInfo").gameObject.activeSelf);
                Assert.False(ms.transform.Find("Infos_me/Out").gameObject.activeSelf);
            }
            finally
            {
                lock (TestPlaza.Data)
                    stats["WeeklyKill"] = 12;
            }
        }

        [Fact]
        public void BoardKeptFromHoursEarlierTodayIsAskedAgain()
        {
            LogIn(0);
            MatchScore ms = ShowBoard(MatchScore.RankBoardType.DailyKill);
            // kept three hours away from now, the same day, at minute 59 (past the present minute)
            DateTime now = DateTime.Now;
            // The hour is now.Hour - 3 when that stays within today (hour 3 or later) and now.Hour
            // + 3 otherwise. For example, 14:20 keeps 11:59 and 01:10 keeps 04:59; either way it
            // is the same day, hours away.
            systemtime then = new systemtime { wYear = (ushort)now.Year, wMonth = (ushort)now.Month, wDay = (ushort)now.Day, wHour = (ushort)(now.Hour >= 3 ? now.Hour - 3 : now.Hour + 3), wMinute = 59 };
            // Stores an empty DailyKill board under that time as if the server had sent it; the
            // UpdateTime text it draws becomes the baseline.
            ms.SaveTopPlayerInfo(new CMD_GP_TopPlayersInfoResult { cbRankBoardType = (byte)MatchScore.RankBoardType.DailyKill, UpdateTime = then, TopPlayersInfoItems = new TopPlayersInfoItem[0] });
            string kept = Text(ms, "UpdateTime");
            ms.CheckDate(MatchScore.RankBoardType.DailyKill);
            // Passes once the board asked for again replaces the kept time's text, within 5
            // seconds.
            RunUntil(() => Text(ms, "UpdateTime") != kept, 5f);
        }

        [Fact]
        public void OwnLineOfAnUnrankedUserShowsOut()
        {
            // Visitor login: the LoveLiness board shows a zero value for them, with Out shown and
            // no place number.
            LogIn(-1);
            MatchScore ms = ShowBoard(MatchScore.RankBoardType.LoveLiness);
            Assert.Equal("0点", Text(ms, "Infos_me/ValueInfo"));
            Assert.True(ms.transform.Find("Infos_me/Out").gameObject.activeSelf);
            Assert.False(ms.transform.Find("Infos_me/NumInfo").gameObject.activeSelf);
        }

        /// <summary>The mailbox opened as the lobby's button does (a new window, as after a new login), on the servers
        /// stand-in's seeded mails or on those it kept.</summary>
        static Mailbox OpenMailbox(bool seeded = true)
        {
            // Reloading the mails from ServerData.json undoes what earlier tests read, claimed or
            // deleted. Passing false keeps the server's current list, which the reopen after
            // deletion needs.
            if (seeded)
                lock (TestPlaza.Data)
                    TestPlaza.Data.Mails = Servers.ServerData.Load(Path.Combine(AppContext.BaseDirectory, "ServerData.json")).Mails;
            Mailbox mailbox = new GameObject("Mailbox", typeof(RectTransform), typeof(Mailbox)).GetComponent<Mailbox>();
            mailbox.RequestMail();
            // Window/Num stays empty until the list's answer is drawn, so it serves as the ready
            // signal.
            RunUntil(() => Text(mailbox, "Window/Num") != "");
            return mailbox;
        }

        /// <summary>The list's rows, once the frame has ended (the rows of an earlier refresh are gone then).</summary>
        static List<string> Rows(Mailbox mailbox)
        {
            Frame();
            List<string> rows = new List<string>();
            foreach (Transform row in mailbox.MailContent.transform)
                if (row.name != "MailItem")
                    rows.Add(row.name + " " + Text(row, "MailTitle"));
            return rows;
        }

        static Transform Detail(Mailbox mailbox) { return mailbox.MailboxContentWindow.transform.Find("Windows/Scroll View/Viewport/Content"); }

        [Fact]
        public void MailListShowsTheUsersMailsAndReadingOneMarksItRead()
        {
            LogIn(0);
            Mailbox mailbox = OpenMailbox();
            Assert.Equal("您共有3份邮件", Text(mailbox, "Window/Num"));
            // Rows follow the list's order (102, 101, 103), not RecordID order.
            Assert.Equal(new[] { "102 维护公告", "101 新手礼包", "103 谢谢你" }, Rows(mailbox));

            // Clicking row 102 opens its detail; the server then marks that mail read and
            // received, which the RunUntil below waits for.
            mailbox.MailContent.transform.Find("102").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(" 维护公告", Text(Detail(mailbox), "Title"));
            Assert.Equal("发件人:  系统", Text(Detail(mailbox), "From"));
            Servers.ServerData.Mail mail = TestPlaza.Data.Mails.Find(m => m.RecordID == 102);
            RunUntil(() => mail.IsRead && mail.IsReceived);
        }

        [Fact]
        public void AttachmentIsTakenOnce()
        {
            LogIn(0);
            // The lobby window is created so its GoldText shows the gold after the claim.
            CreateOrJoinRoom lobby = new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom)).GetComponent<CreateOrJoinRoom>();
            long gold = GlobalUserInfo.getUserScore();
            Mailbox mailbox = OpenMailbox();
            mailbox.MailContent.transform.Find("101").GetComponent<Button>().onClick.Invoke();
            Run(1.1f); // the mailbox takes no second claim within a second
            Button receive = Detail(mailbox).Find("Content/Award/ButtonObj/ReceiveButton").GetComponent<Button>();
            receive.onClick.Invoke();
            GameObject award = HNGameManager.GetInstance.AwardUI;
            // The AwardUI made in LogIn turns active once the claim is answered; mail 101 grants
            // 500 gold and 10 diamonds.
            RunUntil(() => award.activeSelf);
            Assert.Equal((gold + 500).ToString(), lobby.GoldText.text);
            Assert.Equal("x500", Text(award.transform, "Gold/Num"));
            Assert.Equal("x10", Text(award.transform, "Diamond/Num"));
            Assert.False(receive.gameObject.activeSelf);

            // A second claim of mail 101, sent straight through UserInfo. The server replies with
            // a log message instead, and the gold stays at the one +500.
            UserInfo.getInstance().operateMail(101, 2);
            Text log = GameObject.Find("Canvas/LogText").GetComponent<Text>();
            RunUntil(() => log.text == "邮件不存在");
            Assert.Equal(gold + 500, GlobalUserInfo.getUserScore());
        }

        [Fact]
        public void DeletedMailsAreGoneFromTheNextList()
        {
            LogIn(0);
            Mailbox mailbox = OpenMailbox();
            // Of the three mails only 103 goes; 102 and 101 remain, and the count text drops to 2.
            mailbox.DeleteAllMail();
            Assert.Equal("您共有2份邮件", Text(mailbox, "Window/Num"));
            Assert.Equal(new[] { "102 维护公告", "101 新手礼包" }, Rows(mailbox));

            // A new window over the list as the server kept it shows the deletion reached the
            // server, not just the first window.
            UnityEngine.Object.Destroy(mailbox.gameObject);
            mailbox = OpenMailbox(false);
            Assert.Equal(new[] { "102 维护公告", "101 新手礼包" }, Rows(mailbox));
        }
    }
}
