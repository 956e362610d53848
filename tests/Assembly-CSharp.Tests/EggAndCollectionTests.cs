/*
 * Drives the lobby's egg draws, collection browser and puzzle exchange end to end. Each test seeds
 * a fresh user into TestPlaza.Data, logs in through LoginScene and waits for the GameHall scene
 * that SceneBuilder assembles from the shop and egg/collection windows. Tests then press buttons
 * by hierarchy path and feed touches frame by frame. They check both what the UI shows and what
 * TestPlaza's user, store and collection records hold afterwards. Owned hide models are coded as
 * 64 * map + model throughout, so each map's models are the bits of one long in LHideModelIndexs.
 */
using System.Collections.Generic;
using GameNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The lobby's egg gacha, collection and puzzle exchange, as the example's GameHall builds them, against the
    /// servers stand-in.</summary>
    public class EggAndCollectionTests : EngineTest
    {
        /// <summary>
        /// Prefixes joined to child names to reach the egg window's and collection window's
        /// objects, as in Egg + "CardPackNum".
        /// </summary>
        const string Egg = "Canvas/Window/EggSweepstake/";
        const string Coll = "Canvas/CollectionWindow/";
        /// <summary>
        /// Login increments this before use, so the first user here gets id 901 and game id 100901,
        /// and each later test gets a new user because tests in this assembly don't run in
        /// parallel.
        /// </summary>
        static uint s_NextUser = 900;

        /// <summary>
        /// The user seeded by Login. Tests read back its CardPack (egg coins), Insure (diamonds)
        /// and Score after the server has changed them.
        /// </summary>
        Servers.ServerData.User m_User;

        /// <summary>A new user (egg coins, diamonds, owned hide models as 64 * map + model, carbon, puzzle pieces), logged in
        /// by LoginScene, in GameHall.</summary>
        void Login(long eggCoins, long diamonds, int[] models, uint carbon = 0, uint puzzle = 0)
        {
            TestPlaza.Start();
            m_User = new Servers.ServerData.User { UserID = ++s_NextUser, GameID = 100000 + s_NextUser, Password = "pw", NickName = "蛋蛋", Level = 1, Score = 1000, Insure = diamonds, CardPack = eggCoins };
            // The server's threads read and change the same data while answering, so seeding holds
            // the same lock.
            lock (TestPlaza.Data)
            {
                TestPlaza.Data.Users.Add(m_User);
                // Only store list 0 is seeded with the coded items; draws and fuses add to it,
                // while the tagger exchange is checked in Owned[3].
                TestPlaza.Data.Store[m_User.UserID] = new Servers.ServerData.StoreUser { Owned = { [0] = new List<int>(models) } };
                TestPlaza.Data.Collect[m_User.UserID] = new Servers.ServerData.CollectUser { Carbon = carbon, Puzzle = puzzle };
            }
            // Every scene name builds the same objects: a main camera and a Canvas holding
            // CreateOrJoinRoom, the shop and the egg/collection windows. True is returned only for
            // "GameHall", the scene the login is awaited into.
            EngineHost.SceneBuilder = name =>
            {
                GameObject cam = new GameObject("Main Camera", typeof(Camera));
                cam.tag = "MainCamera";
                GameObject hall = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
                new GameObject("CreateOrJoinRoom", typeof(CreateOrJoinRoom)).transform.SetParent(hall.transform, false);
                Scenes.Shop(hall);
                Scenes.EggAndCollection(hall);
                return name == "GameHall";
            };
            // ReadJsonFile loads HNGameManager.listItem, which ModelOf and the expected map and
            // model names depend on.
            new GameObject("GameManager", typeof(HNGameManager), typeof(NewGuideMgr)).GetComponent<HNGameManager>().ReadJsonFile();
            // Loom carries replies from network threads onto the main thread during frames.
            new GameObject("Loom", typeof(Loom));
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            login.AccountInput.text = m_User.GameID.ToString();
            login.PasswordInput.text = m_User.Password;
            login.Login();
            // RunUntil runs real-time frames so the login's server round trips can finish; one
            // more frame then runs in the hall.
            RunUntil(() => SceneManager.GetActiveScene().name == "GameHall");
            Frame();
            // not the last test's user's models and taggers
            tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
            // Sixteen longs give sixteen maps of up to 64 model bits each, matching the 64 * map +
            // model coding.
            userdata.LHideModelIndexs = new long[16];
            userdata.IsGetUserHideModel = new bool[16];
            userdata.dwTaggerModelIndexs = new uint[8];
        }

        static GameObject Find(string path) { return EngineHost.FindExisting(path); }

        /// <summary>
        /// Invokes the onClick listeners directly, with no raycast and no interactable check.
        /// </summary>
        static void Click(string path) { Find(path).GetComponent<Button>().onClick.Invoke(); }

        static string TextOf(string path) { return Find(path).GetComponent<Text>().text; }

        /// <summary>A finger down and up (a tap) or moved across the screen in ten frames.</summary>
        static void Touch(Vector2 at, Vector2 move = default(Vector2))
        {
            // A tap (move zero) is Began, then Ended at the same point, then no touch. A swipe
            // inserts ten Moved frames at at + move * i / 10, so a 500-pixel upward swipe steps 50
            // pixels a frame.
            Input.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
            for (int i = 1; i <= 10 && move != Vector2.zero; i++)
            {
                Frame();
                Input.SetTouches(new Touch { position = at + move * (i / 10f), phase = TouchPhase.Moved });
            }
            Frame();
            Input.SetTouches(new Touch { position = at + move, phase = TouchPhase.Ended });
            Frame();
            // Clearing the touches and running one more frame leaves no finger down for the next
            // input.
            Input.SetTouches();
            Frame();
        }

        /// <summary>
        /// Decodes a coded item. For example, 65 is map 1 (65 / 64) and model 1 (65 % 64) of that
        /// map's scheme.
        /// </summary>
        static Model ModelOf(int item) { return HNGameManager.listItem[item / 64].SchemeItem.ModelNameList[item % 64]; }

        /// <summary>Waits for the egg to come to the screen's centre, opens it with a swipe up and taps through its
        /// prizes; each prize's shown name, then the egg's end.</summary>
        static List<string> OpenTheEgg(int prizes)
        {
            List<string> shown = new List<string>();
            // Four seconds let the egg reach the centre before the upward swipe from (960, 300)
            // opens it. Each prize gets half a second to show, its name is read only if ModelName
            // is active (else null), and a tap moves on.
            Run(4f);
            Touch(new Vector2(960, 300), new Vector2(0, 500));
            for (int i = 0; i < prizes; i++)
            {
                Run(0.5f);
                shown.Add(Find(Egg + "ModelName").activeSelf ? TextOf(Egg + "ModelName") : null);
                Touch(new Vector2(960, 300));
            }
            Run(0.5f);
            return shown;
        }

        [Fact]
        public void OneGoldEggShowsTheDrawnModelAndTakesAnEggCoin()
        {
            // Three egg coins and no models, so a single gold draw must cost one coin and add
            // exactly one item, which Assert.Single picks out below.
            Login(3, 0, new int[0]);
            Click("Canvas/CreateOrJoinRoom/EggButton");
            Frame();
            Assert.Equal("3", TextOf(Egg + "CardPackNum"));
            Click(Egg + "GoldOnce");
            // The label is awaited because the draw's reply arrives over the network.
            RunUntil(() => TextOf(Egg + "CardPackNum") == "2");
            int item = Assert.Single(TestPlaza.Data.Store[m_User.UserID].Owned[0]);
            // The new coin count must also agree in the client's global data and the server's user
            // record.
            Assert.Equal(2, GlobalUserInfo.getUserCardPack());
            Assert.Equal(2, m_User.CardPack);
            // A single draw adds two record rows: row 0 names the model's map and model, and row 1
            // holds the date line ending with the egg kind and draw count.
            Transform record = Find(Egg + "Record/Viewport/Content").transform;
            Assert.Equal(HNGameManager.listItem[item / 64].MapName, record.GetChild(0).Find("Map").GetComponent<Text>().text);
            Assert.Equal(ModelOf(item).Name, record.GetChild(0).Find("ObjName").GetComponent<Text>().text);
            Assert.EndsWith(" 金币扭蛋 扭1次", record.GetChild(1).Find("Date").GetComponent<Text>().text);
            Assert.True(record.GetChild(0).gameObject.activeInHierarchy && record.GetChild(1).gameObject.activeInHierarchy);
            // The drawn item is queued in the collection's new-model list.
            Assert.Contains(item, Collection.NewHiderObjectList);

            // opened by a swipe up; a swipe sideways turns the egg, a tap ends it
            Run(4f);
            Touch(new Vector2(960, 300), new Vector2(0, 500));
            Run(0.5f);
            // Substring(2) drops the two-character rarity prefix of the shown name (the prefix the
            // five-draw test sorts by), leaving a space and the model's name.
            Assert.Equal(" " + ModelOf(item).Name, TextOf(Egg + "ModelName").Substring(2));
            // A 400-pixel sideways swipe turns the egg rather than ending it.
            Touch(new Vector2(600, 300), new Vector2(400, 0));
            Run(1.1f);
            // With precision 1, this only requires that the y angle has moved away from 0.
            Assert.NotEqual(0f, Find("WorldEgg").transform.localEulerAngles.y, 1);
            Assert.True(Find("WorldEgg").transform.localEulerAngles.y < 160f, "the last step's turn (200 degrees) ends: a finger lifted where it stood is no move");
            Touch(new Vector2(960, 300));
            Run(0.5f);
            // Ending the egg records the model as bit item % 64 of the long for map item / 64;
            // item 3, for example, gives 8 in slot 0.
            Assert.Equal(1L << (item % 64), GlobalUserInfo.GetInstance().GetGlobalUserData().LHideModelIndexs[item / 64]);
            Assert.False(Find(Egg + "ModelName").activeSelf);
            Assert.False(Find("WorldEgg").activeSelf);
        }

        [Fact]
        public void FiveDiamondDrawsOfOwnedModelsGiveBackCarbon()
        {
            // Models 0 to 4 of map 0 and 0 to 2 of map 1. The owned list is checked unchanged at
            // the end, so no diamond draw here adds a model.
            int[] all = { 0, 1, 2, 3, 4, 64, 65, 66 };
            Login(0, 200, all);
            Click("Canvas/CreateOrJoinRoom/EggButton");
            Frame();
            // Turning on the diamond toggle switches the window to its diamond buttons.
            Find(Egg + "EggType/DiamondEgg").GetComponent<Toggle>().isOn = true;
            Click(Egg + "DiamondFive");
            // 200 diamonds down to 65: the five-draw costs 135 here.
            RunUntil(() => GlobalUserInfo.getUserInsure() == 65);
            Assert.Equal("65", TextOf("Canvas/CreateOrJoinRoom/Diamond"));
            Assert.Equal(65, m_User.Insure);
            Transform record = Find(Egg + "Record/Viewport/Content").transform;
            // Six rows: one per prize (five), then the single date row at index 5.
            Assert.Equal(6, record.childCount);
            Assert.EndsWith(" 钻石扭蛋 扭5次", record.GetChild(5).Find("Date").GetComponent<Text>().text);
            uint carbon = TestPlaza.Data.Collect[m_User.UserID].Carbon;
            Assert.True(carbon >= 5 * 5, "half of the cheapest fuse price, five times");

            List<string> shown = OpenTheEgg(5);
            Assert.All(shown, Assert.NotNull);
            // highest rarity first
            List<string> sorted = new List<string>(shown);
            // Each name's first two characters are looked up in the rarity array, which runs
            // legendary, epic, rare, common. The shown order must already match this sort.
            sorted.Sort((a, b) => System.Array.IndexOf(new[] { "传说", "史诗", "稀有", "普通" }, a.Substring(0, 2)).CompareTo(System.Array.IndexOf(new[] { "传说", "史诗", "稀有", "普通" }, b.Substring(0, 2))));
            Assert.Equal(sorted, shown);
            // Once the egg ends, the client's carbon equals the server's stored value.
            Assert.Equal(carbon, GlobalUserInfo.getUserCarbon());
            Assert.Equal(all, TestPlaza.Data.Store[m_User.UserID].Owned[0]);
        }

        [Fact]
        public void DrawsBeyondTheEggCoinsOrDiamondsAreRefused()
        {
            // No egg coins, and 20 diamonds, which is too few for one diamond draw.
            Login(0, 20, new int[0]);
            Click("Canvas/CreateOrJoinRoom/EggButton");
            Frame();
            Click(Egg + "GoldOnce");
            // A balance refusal shows the prompt with a Yes button, not OK.
            RunUntil(() => Find(Egg + "TipWindows").activeSelf);
            Assert.Equal("您的金币余额不足，是否前往充值？", TextOf(Egg + "TipWindows/PromptText"));
            Assert.True(Find(Egg + "TipWindows/ButtonYes").activeSelf);
            Assert.False(Find(Egg + "TipWindows/ButtonOK").activeSelf);
            Click(Egg + "TipWindows/ButtonNo");

            Find(Egg + "EggType/DiamondEgg").GetComponent<Toggle>().isOn = true;
            Click(Egg + "DiamondOnce");
            RunUntil(() => Find(Egg + "TipWindows").activeSelf);
            Assert.Equal("您的钻石余额不足，是否前往充值？", TextOf(Egg + "TipWindows/PromptText"));
            // Neither balance nor owned list changes, and the lottery's front image stays hidden.
            Assert.Equal(20, m_User.Insure);
            Assert.Equal(20, GlobalUserInfo.getUserInsure());
            Assert.Empty(TestPlaza.Data.Store[m_User.UserID].Owned[0]);
            Assert.False(Object.FindObjectOfType<Lottery>().FrontImage.activeSelf);
        }

        [Theory]
        [InlineData(1, "抱歉，您想抽取的包不存在！")]
        [InlineData(2, "抱歉，您的用户信息不存在或者密码不正确！")]
        [InlineData(5, "抱歉，扭蛋价格未设置！")]
        [InlineData(9, "出现未知错误，请联系管理员！")]
        public void FailureCodesShowTheirText(byte code, string text)
        {
            Login(0, 0, new int[0]);
            Click("Canvas/CreateOrJoinRoom/EggButton");
            Frame();
            // The result handler is called directly with a built reply, so each failure code is
            // checked without a server round trip. Codes 1, 2 and 5 have their own text, and 9
            // gets the unknown-error text.
            Object.FindObjectOfType<Lottery>().OpenPackResult(new CMD_GP_RequestOpenPackResult { bSuccessed = code });
            Assert.Equal(text, TextOf(Egg + "TipWindows/PromptText"));
            // Failure prompts offer only OK, unlike the Yes of the balance prompts.
            Assert.True(Find(Egg + "TipWindows/ButtonOK").activeSelf);
            Assert.False(Find(Egg + "TipWindows/ButtonYes").activeSelf);
        }

        /// <summary>Opens the collection and waits for its cards.</summary>
        static void OpenCollection()
        {
            Click("Canvas/CreateOrJoinRoom/CollectionButton");
            // The collection counts as ready once its Wait cover is gone and card 0 exists and is
            // active.
            RunUntil(() => !Find(Coll + "Wait").activeSelf && Find("Collection/0") != null && Find("Collection/0").activeSelf);
        }

        /// <summary>
        /// Card names are TextMesh objects under Collection, seen through CollectionCamera, not UI
        /// Text.
        /// </summary>
        static string CardName(int index) { return Find("Collection/" + index + "/Card/Name").GetComponent<TextMesh>().text; }

        [Fact]
        public void CollectionListsTheOwnedModelsByMapAndRarity()
        {
            // a new model of map 1 (64 + 1) marks that map's toggle until the map is shown
            System.IO.File.WriteAllText(System.IO.Path.Combine(DataPath, (s_NextUser + 1) + "NewHiderObject.txt"), "65 ");
            Login(0, 0, new[] { 0, 3, 64 + 2 });
            OpenCollection();
            // 2/5: models 0 and 3 of map 0's five models.
            Assert.Equal("已搜集：2/5", TextOf(Coll + "CollectNum"));
            // Map 0 per rarity, owned/total: model 3 is the only epic and is owned, and model 4 is
            // the unowned legendary; these match the fuse test's costs.
            Assert.Equal(new[] { "1/2", "0/1", "1/1", "0/1" }, System.Array.ConvertAll(new[] { "Normal", "Unusual", "Epic", "Legend" }, r => TextOf(Coll + "Rarity/" + r + "/Num")));
            Assert.Equal("椅子", CardName(0));
            Assert.Equal("钢琴", CardName(3));
            // Unowned cards show "??" in place of a name.
            Assert.Equal("??", CardName(4));
            // Only map 1 gets the New mark, from item 65 in the file.
            Assert.True(Find(Coll + "Maps/Viewport/Content/Toggle1/Background/New").activeSelf);
            Assert.False(Find(Coll + "Maps/Viewport/Content/Toggle0/Background/New").activeSelf);

            Find(Coll + "Rarity/Epic").GetComponent<Toggle>().isOn = true;
            // Filtering to Epic hides card 0. The toggle turning interactable again marks the end
            // of the refilter.
            RunUntil(() => !Find("Collection/0").activeSelf && Find(Coll + "Rarity/Epic").GetComponent<Toggle>().interactable);
            Assert.True(Find("Collection/3").activeSelf);
            // one card, one row's background
            Assert.True(Find("Collection/PointCardBg_0").activeSelf);
            Assert.False(Find("Collection/PointCardBg_1").activeSelf);

            Find(Coll + "Rarity/All").GetComponent<Toggle>().isOn = true;
            RunUntil(() => Find(Coll + "Rarity/All").GetComponent<Toggle>().interactable);
            Run(0.1f);
            // Map 1 counts 1/3: item 66 (model 2) of its three models.
            Find(Coll + "Maps/Viewport/Content/Toggle1").GetComponent<Toggle>().isOn = true;
            RunUntil(() => TextOf(Coll + "CollectNum") == "已搜集：1/3" && Find(Coll + "Rarity/All").GetComponent<Toggle>().interactable);
            Run(0.1f);
            Assert.Equal("地球仪", CardName(2));
            Assert.Equal("??", CardName(1));
            // Card 1 is item 65: unowned, yet marked new from the file.
            Assert.True(Find("Collection/1/New").activeSelf);
            // 0b100 is bit 2, for owned model 2 of map 1 (item 66).
            Assert.Equal(0b100, GlobalUserInfo.GetInstance().GetGlobalUserData().LHideModelIndexs[1]);
            // Showing map 1 uses up its new marks, and the file is rewritten empty.
            Assert.Equal("", System.IO.File.ReadAllText(System.IO.Path.Combine(DataPath, m_User.UserID + "NewHiderObject.txt")));
        }

        [Fact]
        public void CollectionOpenedTwiceInARowPlacesEachCardOnce()
        {
            Login(0, 0, new[] { 0 });
            // Clicked here and again inside OpenCollection, so the collection loads twice in a
            // row.
            Click("Canvas/CreateOrJoinRoom/CollectionButton");
            OpenCollection();
            Run(0.5f);
            // five cards in three columns: two rows (not the first load's list doubled by the second's)
            for (int i = 0; i < 5; i++)
                Assert.True(Find("Collection/" + i).transform.localPosition.y > 1.5f - 3f - 0.01f);
        }

        /// <summary>Taps the collection's card of the model.</summary>
        static void TapCard(int index)
        {
            // After 0.6 s, the card's world position is turned into screen pixels through
            // CollectionCamera and tapped.
            Camera cam = Find("CollectionCamera").GetComponent<Camera>();
            Run(0.6f);
            Touch(cam.WorldToScreenPoint(Find("Collection/" + index).transform.position));
        }

        [Fact]
        public void FuseMakesAnUnownedModelOwnedForItsCarbon()
        {
            // 30 carbon covers the rare fuse at 20 but not the legendary at 80.
            Login(0, 0, new[] { 0, 1 }, carbon: 30);
            OpenCollection();
            TapCard(4); // 雕像, legendary: 80 carbon
            Assert.True(Find(Coll + "Fuse").activeSelf);
            Assert.Equal("-80", TextOf(Coll + "Fuse/Cost/Num"));
            Click(Coll + "Fuse/Fuse");
            // The shortfall appears in LogText at once, with no frame run, and the window stays
            // open until Background is clicked.
            Assert.Equal("您的魔块不足", TextOf("Canvas/LogText"));
            Click(Coll + "Fuse/Background");
            Run(0.1f);
            Assert.False(Find(Coll + "Fuse").activeSelf);

            TapCard(2); // 沙发, rare: 20 carbon
            Assert.Equal("??", TextOf(Coll + "Fuse/ModelName"));
            Assert.Equal("-20", TextOf(Coll + "Fuse/Cost/Num"));
            Click(Coll + "Fuse/Fuse");
            // 30 - 20 = 10 once the server replies; three more seconds pass before the revealed
            // name is checked.
            RunUntil(() => GlobalUserInfo.getUserCarbon() == 10);
            Run(3f);
            Assert.Equal("沙发", TextOf(Coll + "Fuse/ModelName"));
            Assert.Equal("沙发", CardName(2));
            Assert.Equal("已搜集：3/5", TextOf(Coll + "CollectNum"));
            // Background becomes clickable again, so the fuse window can be closed.
            Assert.True(Find(Coll + "Fuse/Background").GetComponent<Button>().interactable);
            Assert.Equal(10u, TestPlaza.Data.Collect[m_User.UserID].Carbon);
            Assert.Contains(2, TestPlaza.Data.Store[m_User.UserID].Owned[0]);
        }

        [Fact]
        public void PuzzleExchangeTradesAFullSetForItsAward()
        {
            // 40 puzzle pieces: enough for row 3 at 30, then row 0 at 10.
            Login(0, 0, new int[0], puzzle: 40);
            Click("Canvas/CreateOrJoinRoom/PuzzleButton");
            Frame();
            const string row = "Canvas/Window/CollectPuzzleWindow/Scroll View/Viewport/Content/{0}/ExchangeButton";
            Assert.Equal("拥有   :40", TextOf("Canvas/Window/CollectPuzzleWindow/ActivityIntroduction/PuzzleCount"));
            Assert.Equal("兑换", TextOf(string.Format(row, 3) + "/Text"));
            Assert.Equal("30", TextOf("Canvas/Window/CollectPuzzleWindow/Scroll View/Viewport/Content/3/Puzzle/Text"));
            Assert.Equal("忍者", TextOf("Canvas/Window/CollectPuzzleWindow/Scroll View/Viewport/Content/3/BackGround/TaggerModelObj/Text"));

            // the tagger of row 3 for 30 pieces, then row 0's 500 gold for 10
            Click(string.Format(row, 3));
            // Row 3 costs 30, leaving 10 pieces. Row 1 then reads as short with its button
            // disabled, while row 0's 10-piece award stays affordable.
            RunUntil(() => TextOf(string.Format(row, 3) + "/Text") == "已拥有");
            // Bit 2 (value 4) of tagger slot 0 is set for the tagger just exchanged; the server's
            // Owned[3] gets 2, checked at the end.
            Assert.Equal(4u, GlobalUserInfo.GetInstance().GetGlobalUserData().dwTaggerModelIndexs[0] & 4u);
            Assert.Equal("碎片不足", TextOf(string.Format(row, 1) + "/Text"));
            Assert.False(Find(string.Format(row, 1)).GetComponent<Button>().enabled);
            Click(string.Format(row, 0));
            // 500 gold for 10 pieces: score 1000 + 500 = 1500, pieces 10 - 10 = 0.
            RunUntil(() => GlobalUserInfo.getUserScore() == 1500);
            Assert.Equal("拥有   :0", TextOf("Canvas/Window/CollectPuzzleWindow/ActivityIntroduction/PuzzleCount"));
            Assert.Equal("1500", TextOf("Canvas/CreateOrJoinRoom/Gold"));
            Assert.Equal(0u, TestPlaza.Data.Collect[m_User.UserID].Puzzle);
            Assert.Equal(1500, m_User.Score);
            Assert.Contains(2, TestPlaza.Data.Store[m_User.UserID].Owned[3]);
        }
    }
}
