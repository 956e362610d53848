/*
 * Drives the lobby's shop and award windows through their UI. Each test calls Login first, which
 * seeds a user (and optionally a store record) in TestPlaza.Data, builds GameHall with the shop
 * and award windows, and logs in through LoginScene. Tests act only by clicking buttons or
 * switching tab toggles, then use RunUntil to wait for the server's answer, which shows up as a
 * LogText message or a changed balance. Assertions compare three places: the item components and
 * labels, GlobalUserInfo's cached values, and the records in TestPlaza.Data.
 */
using System.Collections.Generic;
using GameNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The lobby's shop and award windows, as the example's GameHall builds them, against the servers stand-in.</summary>
    public class StoreTests : LoggedEngineTest
    {
        /// <summary>
        /// {0} is a tab view and {1} an item name, so ("RechargeView", 1) gives
        /// Canvas/Window/StoreWindow/RechargeView/Viewport/Content/1; an empty name leaves the
        /// grid's own path with a trailing separator.
        /// </summary>
        const string Content = "Canvas/Window/StoreWindow/{0}/Viewport/Content/{1}";
        /// <summary>
        /// Static, so it is shared by every test in the class and each Login gets a new user. The
        /// first user is 801 with GameID 100801, and ChoicesOfTabsNotOpened relies on s_NextUser +
        /// 1 being the next id handed out.
        /// </summary>
        static uint s_NextUser = 800;

        /// <summary>
        /// The same object sits in TestPlaza.Data.Users, so tests read the server-side Score and
        /// Insure straight from it.
        /// </summary>
        Servers.ServerData.User m_User;

        /// <summary>A new user of the servers stand-in, logged in by LoginScene, in GameHall (the lobby, shop and awards).</summary>
        void Login(long score, long insure, byte level = 1, int ownedTagger = -1)
        {
            TestPlaza.Start();
            m_User = new Servers.ServerData.User { UserID = ++s_NextUser, GameID = 100000 + s_NextUser, Password = "pw", NickName = "买家", Level = level, Score = score, Insure = insure };
            lock (TestPlaza.Data)
            {
                TestPlaza.Data.Users.Add(m_User);
                // A negative ownedTagger leaves the user with no store record; otherwise the user
                // owns that kind-3 (RechargeView) item and has it selected.
                if (ownedTagger >= 0)
                    TestPlaza.Data.Store[m_User.UserID] = new Servers.ServerData.StoreUser { Owned = { [3] = new List<int> { ownedTagger } }, Selected = { [3] = (ushort)ownedTagger } };
            }
            // Any scene name gets the hall hierarchy, but only "GameHall" returns true.
            EngineHost.SceneBuilder = name =>
            {
                GameObject hall = new GameObject("Canvas", typeof(RectTransform));
                new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom)).transform.SetParent(hall.transform, false);
                // Created outside the Canvas; the payment log lines checked later start with its
                // name.
                new GameObject("EventHandle", typeof(EventHandle));
                Scenes.Shop(hall);
                Scenes.Awards(hall);
                return name == "GameHall";
            };
            new GameObject("GameManager", typeof(HNGameManager)).GetComponent<HNGameManager>().ReadJsonFile();
            new GameObject("Loom", typeof(Loom));
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            // The account field takes GameID, not UserID.
            login.AccountInput.text = m_User.GameID.ToString();
            login.PasswordInput.text = m_User.Password;
            login.Login();
            RunUntil(() => SceneManager.GetActiveScene().name == "GameHall");
            // After the scene switch, one more frame lets the new hall objects update before the
            // test clicks anything.
            Frame();
        }

        static void Click(string path) { EngineHost.FindExisting(path).GetComponent<Button>().onClick.Invoke(); }

        static string TextOf(string path) { return EngineHost.FindExisting(path).GetComponent<Text>().text; }

        static ShopItemStatus Item(string view, object name)
        {
            GameObject item = EngineHost.FindExisting(string.Format(Content, view, name));
            // Returns null while the item has not been created yet, so the wait conditions can
            // poll it safely.
            return item == null ? null : item.GetComponent<ShopItemStatus>();
        }

        /// <summary>Opens the shop (its taggers) and waits for the grid.</summary>
        static void OpenShop()
        {
            Click("Canvas/CreateOrJoinRoom/StoreButton");
            // Item 2 being present and active is taken as the sign that the tagger grid is filled.
            RunUntil(() => Item("RechargeView", 2) != null && Item("RechargeView", 2).gameObject.activeSelf);
            Frame(); // the items' Start
        }

        static void ShowTab(string view)
        {
            // Setting isOn runs the toggle's change handlers, which switch the view; the frame
            // lets the view update.
            EngineHost.FindExisting("Canvas/Window/StoreWindow/Tabs/" + view).GetComponent<Toggle>().isOn = true;
            Frame();
        }

        /// <summary>Presses an item's MakeSure, then the confirm window's, and waits for the purchase's answer.</summary>
        static void Buy(string view, object name)
        {
            Click(string.Format(Content, view, name) + "/MakeSure");
            Text log = GameObject.Find("Canvas/LogText").GetComponent<Text>();
            // LogText is cleared before confirming, so the wait below ends on this purchase's
            // message rather than an older one.
            log.text = "";
            Click("Canvas/Window/StoreWindow/StoreCheckWindow/MakeSure");
            RunUntil(() => log.text != "");
        }

        [Fact]
        public void GoldPurchaseMakesTheItemOwnedAndTakesTheGold()
        {
            Login(5000, 100);
            OpenShop();
            Click(string.Format(Content, "RechargeView", 1) + "/MakeSure");
            Assert.True(EngineHost.FindExisting("Canvas/Window/StoreWindow/StoreCheckWindow").activeSelf);
            Assert.Equal("侦探", TextOf("Canvas/Window/StoreWindow/StoreCheckWindow/Goods/Text"));
            // Tagger 1 costs 3000, so the 5000 score drops to 2000. The test checks this on the
            // item, the cache, the Gold label and the server record.
            Assert.Equal("3000", TextOf("Canvas/Window/StoreWindow/StoreCheckWindow/ConsumptionText/Number"));

            Buy("RechargeView", 1);
            // Item status is 0 for on sale, 1 for owned and 2 for chosen; a new purchase becomes
            // owned but not chosen.
            Assert.Equal(1, Item("RechargeView", 1).m_ItemStatus);
            Assert.True(Item("RechargeView", 1).transform.Find("MakeSure/Select").gameObject.activeSelf);
            Assert.Equal(2000, GlobalUserInfo.getUserScore());
            Assert.Equal("2000", TextOf("Canvas/CreateOrJoinRoom/Gold"));
            Assert.Equal(2000, m_User.Score);
            Assert.Contains(1, TestPlaza.Data.Store[m_User.UserID].Owned[3]);
        }

        [Fact]
        public void TabLeftAndShownAgainWhileItsGridIsBuiltShowsEachItemOnce()
        {
            Login(5000, 100);
            Click("Canvas/CreateOrJoinRoom/StoreButton");
            Frame();
            // The tab is switched away and back right after opening, while the grid may still be
            // building.
            EngineHost.FindExisting("Canvas/Window/StoreWindow/Tabs/GlodView").GetComponent<Toggle>().isOn = true;
            ShowTab("RechargeView");
            RunUntil(() => Item("RechargeView", 2) != null && Item("RechargeView", 2).gameObject.activeSelf);
            // Extra time lets any late grid building finish, so a duplicate item would have time
            // to appear.
            Run(0.5f);
            List<string> items = new List<string>();
            foreach (Transform item in EngineHost.FindExisting(string.Format(Content, "RechargeView", "")).transform)
                items.Add(item.name);
            items.Sort();
            // Each tagger and the single bar appear exactly once.
            Assert.Equal(new[] { "0", "1", "2", "Bar0" }, items);
        }

        [Fact]
        public void GoldBoughtWithDiamondsAddsTheGold()
        {
            Login(5000, 100);
            OpenShop();
            ShowTab("GlodView");
            Buy("GlodView", "Gold1");
            Assert.Equal("获得金币x2200", TextOf("Canvas/LogText"));
            // 5000 + 2200 gives 7200 score; 100 - 18 gives 82 diamonds, with the 18 being the
            // discounted price checked in the last test.
            Assert.Equal(7200, GlobalUserInfo.getUserScore());
            Assert.Equal(82, GlobalUserInfo.getUserInsure());
            Assert.Equal("82", TextOf("Canvas/CreateOrJoinRoom/Diamond"));
            Assert.Equal(82, m_User.Insure);
        }

        [Fact]
        public void PurchaseBeyondTheDiamondsIsRefusedWithItsText()
        {
            Login(5000, 100);
            OpenShop();
            ShowTab("EffectView");
            RunUntil(() => Item("EffectView", 2) != null && Item("EffectView", 2).gameObject.activeSelf);
            Frame();
            // Effect 2 costs more than the 100 diamonds held, so the purchase is refused.
            Buy("EffectView", 2);
            Assert.Equal("您的钻石余额不足", TextOf("Canvas/LogText"));
            // After the refusal nothing changes: the item stays on sale, the diamond balance stays
            // at 100 and the server records no ownership.
            Assert.Equal(0, Item("EffectView", 2).m_ItemStatus);
            Assert.Equal(100, GlobalUserInfo.getUserInsure());
            Assert.Equal(100, m_User.Insure);
            Assert.DoesNotContain(2, TestPlaza.Data.Store[m_User.UserID].Owned[4]);
        }

        [Fact]
        public void ChoosingAnOwnedModelIsSavedWhenTheShopCloses()
        {
            Login(5000, 100, ownedTagger: 1);
            // The user owns tagger 1, but the selection is reset to 0, so clicking it below is a
            // real change.
            TestPlaza.Data.Store[m_User.UserID].Selected[3] = 0;
            OpenShop();
            Click(string.Format(Content, "RechargeView", 1) + "/MakeSure");
            Assert.Equal(2, Item("RechargeView", 1).m_ItemStatus);
            Assert.True(Item("RechargeView", 1).transform.Find("HighLight").gameObject.activeSelf);
            // Item 0 reports owned here, just as in the layout test, although Owned lists only
            // tagger 1.
            Assert.Equal(1, Item("RechargeView", 0).m_ItemStatus);
            // The choice is recorded locally at once; the server record only changes after the
            // shop closes, as the wait below shows.
            Assert.Equal(1, CreateOrJoinRoom.lastChooseModelIndex);

            Click("Canvas/Window/StoreWindow/CloseButton");
            Assert.False(EngineHost.FindExisting("Canvas/Window/StoreWindow").activeSelf);
            RunUntil(() => TestPlaza.Data.Store[m_User.UserID].Selected[3] == 1);
        }

        [Fact]
        public void ChoicesOfTabsNotOpenedAreKeptWhenTheShopCloses()
        {
            // the next user owns tagger 1 and effect 1, the effect chosen
            TestPlaza.Start();
            lock (TestPlaza.Data)
                TestPlaza.Data.Store[s_NextUser + 1] = new Servers.ServerData.StoreUser { Owned = { [3] = new List<int> { 1 }, [4] = new List<int> { 1 } }, Selected = { [3] = 0, [4] = 1 } };
            Login(5000, 100);
            // the lobby's stand shows the chosen effect, known from the logon's queries
            RunUntil(() => CreateOrJoinRoom.GetInstance.EffectStand.childCount == 1 && CreateOrJoinRoom.GetInstance.EffectStand.GetChild(0).name == HNGameManager.listEffect[1].Path);
            OpenShop();
            Click(string.Format(Content, "RechargeView", 1) + "/MakeSure");
            Click("Canvas/Window/StoreWindow/CloseButton");
            RunUntil(() => TestPlaza.Data.Store[m_User.UserID].Selected[3] == 1);
            // The effect choice survives the close even though EffectView was never shown.
            Assert.Equal(1, TestPlaza.Data.Store[m_User.UserID].Selected[4]);
        }

        [Fact]
        public void MoneyItemsGoToTheBillingWhichAnswersUnpaid()
        {
            Login(5000, 100);
            OpenShop();
            ShowTab("DiamondView");
            Assert.Equal("￥6", TextOf(string.Format(Content, "DiamondView", "Diamond0") + "/Back/Button/DiamondCount"));
            // Diamond packs are paid for with money, not with the diamond balance.
            Click(string.Format(Content, "DiamondView", "Diamond0") + "/Back/Button");
            // the tab shown again: a card's button still pays once
            ShowTab("GlodView");
            // Showing the tab a second time must not attach a second pay handler to the card
            // buttons.
            ShowTab("DiamondView");
            Click(string.Format(Content, "DiamondView", "WeekCard") + "/Back/Button");
            new GameObject("SpecialFavorable", typeof(SpecialFavorable)).GetComponent<SpecialFavorable>().ClickPay();
            Run(0.5f);
            List<string> log;
            // m_Log is copied under its lock and the assertions then run on the copy.
            lock (m_Log)
                log = new List<string>(m_Log);
            Assert.Contains("EventHandle: pay Diamond 0: not paid", log);
            Assert.Contains("EventHandle: pay SpecialFavorable 0: not paid", log);
            // Assert.Single proves one click on WeekCard paid once.
            Assert.Single(log, "EventHandle: pay DiamondCard 0: not paid");
            // Every payment answers not paid, so the diamond balance is unchanged.
            Assert.Equal(100, GlobalUserInfo.getUserInsure());
            Assert.Equal(100, m_User.Insure);
        }

        [Fact]
        public void LevelUpAwardIsGivenOnceAfterItsLevel()
        {
            // At level 5 the first level-up chest can be opened; it adds 500 score, so 1000
            // becomes 1500.
            Login(1000, 100, level: 5);
            Click("Canvas/CreateOrJoinRoom/LevelUpButton");
            const string chest = "Canvas/Window/LevelUpWindow/Content/0/BackGround";
            // The chest is clicked only once its button is interactable.
            RunUntil(() => EngineHost.FindExisting(chest) != null && EngineHost.FindExisting(chest).GetComponent<Button>().interactable);
            Click(chest);
            RunUntil(() => GlobalUserInfo.getUserScore() == 1500);
            Assert.Equal("1500", TextOf("Canvas/CreateOrJoinRoom/Gold"));
            Assert.False(EngineHost.FindExisting(chest).GetComponent<Button>().interactable);
            Assert.Equal("boxOpen", EngineHost.FindExisting(chest + "/Box").GetComponent<Image>().sprite.name);
            // The server counts one receipt for the LevelUp award.
            Assert.Equal(1u, TestPlaza.Data.Store[m_User.UserID].Received[(byte)UserAwardId.LevelUp]);

            // Taken twice, or a recharge award not reached: refused, nothing given.
            Text text = GameObject.Find("Canvas/LogText").GetComponent<Text>();
            // Calling ReceiveLevelUpAward directly skips the disabled button. A second LevelUp
            // claim and a FirstRecharge claim the user has not reached must both be refused with
            // the same text.
            foreach (UserAwardId award in new[] { UserAwardId.LevelUp, UserAwardId.FirstRecharge })
            {
                text.text = "";
                UserInfo.getInstance().ReceiveLevelUpAward(award, 0);
                RunUntil(() => text.text != "");
                Assert.Equal("奖励领取失败", text.text);
            }
            // Neither refused claim changed the score, either on the server or in the cache.
            Assert.Equal(1500, m_User.Score);
            Assert.Equal(1500, GlobalUserInfo.getUserScore());
        }

        [Fact]
        public void LimitedAwardReceivedBeforeShowsReceivedAfterANewLogin()
        {
            Login(1000, 100, level: 10);
            lock (TestPlaza.Data)
                TestPlaza.Data.Store[m_User.UserID] = new Servers.ServerData.StoreUser { Received = { [(byte)UserAwardId.LimitToLevelUp] = 1 } };
            Click("Canvas/CreateOrJoinRoom/LimitToLevelUpButton");
            const string row = "Canvas/Window/LimitToLevelUpWindow/Content/0/BackGround";
            RunUntil(() => EngineHost.FindExisting(row + "/Complete") != null && EngineHost.FindExisting(row + "/Complete").activeSelf);
            // A received row shows Complete and hides its receive button.
            Assert.False(EngineHost.FindExisting(row + "/ReceiveBtn").activeSelf);
        }

        [Fact]
        public void ItemsShowTheirStateFromOwnedAndChosenAndTheirDiscountedPrice()
        {
            Login(5000, 100, ownedTagger: 2);
            OpenShop();
            // chosen first, then owned, then on sale
            Assert.Equal(2, Item("RechargeView", 2).m_ItemStatus);
            Assert.True(Item("RechargeView", 2).transform.Find("MakeSure/True").gameObject.activeSelf);
            Assert.Equal(1, Item("RechargeView", 0).m_ItemStatus);
            Assert.True(Item("RechargeView", 0).transform.Find("MakeSure/Select").gameObject.activeSelf);
            Assert.Equal(0, Item("RechargeView", 1).m_ItemStatus);
            Assert.Equal("3000", TextOf(string.Format(Content, "RechargeView", 1) + "/MakeSure/Gold/Count"));
            // Sibling order follows status: chosen tagger 2, then owned tagger 0, then tagger 1 on
            // sale.
            Assert.True(Item("RechargeView", 2).transform.GetSiblingIndex() < Item("RechargeView", 0).transform.GetSiblingIndex());
            Assert.True(Item("RechargeView", 0).transform.GetSiblingIndex() < Item("RechargeView", 1).transform.GetSiblingIndex());

            // 2200 gold for 20 diamonds at 9折: 18 diamonds
            ShowTab("GlodView");
            string gold = string.Format(Content, "GlodView", "Gold1");
            Assert.Equal("18", TextOf(gold + "/MakeSure/Diamond/Count"));
            Assert.Equal("9.0", TextOf(gold + "/Discount/Num"));
            Assert.Equal("再送200金币", TextOf(gold + "/Glods/Add"));
            // Gold0 has no discount, so its Discount badge is hidden.
            Assert.False(EngineHost.FindExisting(string.Format(Content, "GlodView", "Gold0") + "/Discount").activeSelf);
        }
    }
}
