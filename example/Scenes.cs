// The host's scene list: for each scene, the objects at the root and the game's scripts on them, with only the
// values a scene would set and a job needs. No game logic here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Scenes
{
    public static readonly List<string> Names = new List<string> { "GameLand", "GameHall", "Hall", "Game" };

    public static bool Build(string name)
    {
        switch (name)
        {
            case "GameLand":
                Camera();
                GameObject canvas = Canvas();
                Manager();
                AwardWindow();
                Root("Loom", typeof(Loom));
                Root("EventHandle", typeof(EventHandle));
                StartScreen(canvas, Login());
                return true;
            case "GameHall":
                Camera().AddComponent<CameraAdaptation>();
                GameObject hall = Canvas();
                Child(hall, "CreateOrJoinRoom", typeof(CreateOrJoinRoom)).GetComponent<CreateOrJoinRoom>().SpecialFavorableButton =
                    Child(hall, "CreateOrJoinRoom/SpecialFavorableButton", typeof(Button));
                Root("CheckTimeFromNet", typeof(CheckTimeFromNet));
                Root("AdvertisementManager", typeof(AdvertisementManager));
                LeaderboardAndMailbox(hall);
                Root("EventHandle", typeof(EventHandle));
                Shop(hall);
                Awards(hall);
                Friends(hall);
                LobbyChat(hall);
                EggAndCollection(hall);
                PlayerPanel(hall);
                DailyTasks(hall);
                HelpAndSettings(hall);
                HallFeedback(hall);
                ClawEntry(hall);
                Notice(hall);
                return true;
            case "Hall":
                ClawHall();
                ClawShop(GameObject.Find("Canvas"));
                return true;
            case "Game":
                ClawRoom();
                return true;
        }
        if (HNGameManager.listItem.Exists(map => map.SceneFileName == name))
        {
            Match();
            return true;
        }
        return false;
    }

    static GameObject Root(string name, params Type[] components) { return new GameObject(name, components); }

    static GameObject Camera()
    {
        GameObject cam = Root("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        return cam;
    }

    static GameObject Canvas(params Type[] scripts)
    {
        GameObject canvas = Root("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(CanvasAdaption));
        foreach (Type t in scripts)
            canvas.AddComponent(t);
        return canvas;
    }

    /// <summary>The game's manager, kept across scenes, with its menu's special offer (SpecialFavorable), the match's HUD
    /// and the new-player guide (NewGuideMgr, that the egg window asks too).</summary>
    static GameObject Manager()
    {
        GameObject manager = Root("GameManager", typeof(HNGameManager), typeof(AudioManager));
        manager.GetComponent<HNGameManager>().AdWaitingUI = Child(manager, "AdWaitingUI");
        manager.GetComponent<HNGameManager>().AdWaitingUI.SetActive(false);
        SpecialFavorable offer = Child(manager, "SpecialFavorable", typeof(SpecialFavorable)).GetComponent<SpecialFavorable>();
        offer.SpecialFavorableButton = Child(manager, "Menu/Btn/SpecialFavorableButton", typeof(Button));
        offer.SpecialFavorableWindows = Child(manager, "Menu/SpecialFavorableWindows");
        offer.SpecialFavorableButton.SetActive(false);
        offer.SpecialFavorableWindows.SetActive(false);
        offer.SpecialFavorableButton.GetComponent<Button>().onClick.AddListener(() => offer.SpecialFavorableWindows.SetActive(true));
        Child(offer.SpecialFavorableWindows, "PayButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(offer.ClickPay);
        MatchUI(manager.GetComponent<HNGameManager>());
        NewGuide(manager.GetComponent<HNGameManager>());
        return manager;
    }

    /// <summary>The tutorial (NewGuideMgr) on the manager: its yes/no box and its hall, room and egg message boxes, each in a
    /// root that it moves; its in-room buttons are the play HUD's, where those that the hider's steps highlight (变身
    /// ObjectSwitch, 锁定 LockButton, the throw) lead it on (ControlManager.OnGuideButton).</summary>
    static void NewGuide(HNGameManager manager)
    {
        NewGuideMgr guide = manager.gameObject.AddComponent<NewGuideMgr>();
        GameObject ui = Child(manager.gameObject, "NewGuide", typeof(RectTransform));
        guide.m_MessageBoxYesNoInHall = Hidden(Child(ui, "MessageBoxYesNoInHall"));
        guide.m_MessageBoxNothingInHall = Hidden(Child(ui, "HallBoxRoot/MessageBoxNothing"));
        guide.m_MessageBoxNothingInRoom = Hidden(Child(ui, "RoomBoxRoot/MessageBoxNothing"));
        guide.m_MessageBoxNothingInEgg = Hidden(Child(ui, "EggBoxRoot/MessageBoxNothing"));
        guide.m_BtnObj = manager.gamePlayUI_HT;
        ControlManager control = manager.gamePlayUI_HT.GetComponent<ControlManager>();
        Child(manager.gamePlayUI_HT, "ObjectSwitch", typeof(Button));
        Child(manager.gamePlayUI_HT, "LockButton", typeof(Button));
        foreach (string name in new[] { "ObjectSwitch", "LockButton", "HiderThrowObjectButton" })
            manager.gamePlayUI_HT.transform.Find(name).GetComponent<Button>().onClick.AddListener(() => control.OnGuideButton(name));
    }

    /// <summary>The match's play HUD (ControlManager: the throw; the report button) and the report window, on the manager.</summary>
    internal static void MatchUI(HNGameManager manager)
    {
        manager.gamePlayUI_HT = Child(manager.gameObject, "GamePlayUI_HT", typeof(RectTransform), typeof(ControlManager));
        Child(manager.gamePlayUI_HT, "HiderThrowObjectButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(manager.gamePlayUI_HT.GetComponent<ControlManager>().ThrowObject);
        Child(manager.gamePlayUI_HT, "ReportButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => manager.Report.SetActive(true));
        ActionRing(manager);
        manager.gamePlayUI_HT.SetActive(false);
        manager.Report = Child(manager.gameObject, "Report", typeof(RectTransform), typeof(Report));
        Report report = manager.Report.GetComponent<Report>();
        report.PlayerNameDropdown = Child(manager.Report, "PlayerNameDropdown", typeof(Dropdown)).GetComponent<Dropdown>();
        report.ReportTypeDropdown = Child(manager.Report, "ReportTypeDropdown", typeof(Dropdown)).GetComponent<Dropdown>();
        report.ReportTypeDropdown.onValueChanged.AddListener(report.OnReportTypeSelectChange);
        report.ReportContent = Child(manager.Report, "ReportContent", typeof(InputField)).GetComponent<InputField>();
        Child(manager.Report, "SendButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(report.SendReport);
        Child(manager.Report, "CloseButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(report.HideThisWindows);
        manager.Report.SetActive(false);
    }

    /// <summary>The tagger's action ring (ActionMenu), opened by the HUD's ActionButton while a finger holds it; the UI
    /// camera (m_cameraStoreAndEgg) shows the HUD with a pixel a unit, the screen's centre at the origin.</summary>
    static void ActionRing(HNGameManager manager)
    {
        manager.m_cameraStoreAndEgg = Child(manager.gameObject, "CameraStoreAndEgg", typeof(Camera));
        Camera camera = manager.m_cameraStoreAndEgg.GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = Screen.height / 2;
        camera.transform.position = new Vector3(0, 0, -10);
        ActionMenu ring = Child(manager.gamePlayUI_HT, "ActionMenu", typeof(RectTransform), typeof(ActionMenu)).GetComponent<ActionMenu>();
        ring.ActionButton = Child(manager.gamePlayUI_HT, "ActionButton", typeof(Button));
        ring.ActionButton.transform.position = new Vector3(Screen.width / 2 - 200, 200 - Screen.height / 2, 0);
        ring.ActionButton.GetComponent<Button>().onClick.AddListener(() => ring.gameObject.SetActive(true));
        ring.TempContent = Child(ring.gameObject, "TempContent", typeof(RectTransform));
        Child(ring.TempContent, "Close", typeof(Image));
        ring.ItemPrefabs = Child(ring.gameObject, "ItemPrefabs", typeof(Image));
        Child(ring.ItemPrefabs, "Icon", typeof(Image));
        ring.CurrentActionIcon = Child(manager.gamePlayUI_HT, "CurrentActionIcon", typeof(Image)).transform;
        Child(ring.CurrentActionIcon.gameObject, "Text", typeof(Text));
        ring.TempContent.SetActive(false);
        ring.ItemPrefabs.SetActive(false);
        ring.CurrentActionIcon.gameObject.SetActive(false);
        ring.gameObject.SetActive(false);
    }

    /// <summary>GameHall's feedback button: it opens the manager's report window and presets it with the hall's type
    /// (Report.SendReportInHall, once the window's start has filled the types).</summary>
    static void HallFeedback(GameObject hall)
    {
        HNGameManager manager = UnityEngine.Object.FindObjectOfType<HNGameManager>();
        Child(hall, "CreateOrJoinRoom/FeedbackButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() =>
        {
            manager.Report.SetActive(true);
            Loom.QueueOnMainThread(manager.Report.GetComponent<Report>().SendReportInHall);
        });
    }

    /// <summary>A match on a map of the map table: its manager and team chat, the ground, the lights, the loading
    /// overlay and the ping.</summary>
    static void Match()
    {
        Camera().AddComponent<CameraFieldofView>();
        Root("SceneCheck", typeof(SceneCheck));
        Root("Match", typeof(GameManager), typeof(ChatSystem));
        NewGuideObjects();
        BoxCollider ground = Root("Ground", typeof(BoxCollider)).GetComponent<BoxCollider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(100, 1, 100);
        Root("LightControl", typeof(LightControl)).GetComponent<LightControl>().ObjectToController = new[] { Root("Lights") };
        GameObject canvas = Canvas();
        Child(canvas, "Loading", typeof(Loading)).GetComponent<Loading>().AnimTime = 2;
        PingDisplay ping = Child(canvas, "Ping", typeof(Text), typeof(PingDisplay)).GetComponent<PingDisplay>();
        ping.Signal = ping.GetComponent<Text>();
        ConvenientDialog(canvas, canvas, "Hider", "Tagger"); // the room's quick chat, to the team (ChatSystem)
        Child(canvas, "LogText", typeof(Text)).SetActive(false);
    }

    /// <summary>The tutorial's things in the match, hidden until its steps show them: the hider's and the seeker's target
    /// circles (NewGuideTrigger on a trigger), the seeker's wrong pick (the easel of RandomFurnitureObjs) and the way
    /// that the hider to pick comes.</summary>
    static void NewGuideObjects()
    {
        GameObject objs = Root("NewGuideObjs");
        string[] names = { "NewGuide_HideMoveTarget", "NewGuide_TaggerMoveTarget", "NewGuide_PickWrongPos", "NewGuide_AIMoveFrom", "NewGuide_PickRightPos" };
        Vector3[] places = { new Vector3(10, 0, 10), new Vector3(-10, 0, 10), new Vector3(-12, 0, 14), new Vector3(-6, 0, 20), new Vector3(-2, 0, 20) };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject go = Hidden(Child(objs, names[i]));
            go.transform.position = places[i];
            if (i < 2)
            {
                go.AddComponent<BoxCollider>().isTrigger = true;
                go.AddComponent<NewGuideTrigger>();
            }
        }
        GameObject easel = Child(Root("RandomFurnitureObjs"), "easel006_p0063_72", typeof(MeshRenderer));
        easel.transform.position = places[2];
        easel.tag = "RandomFurniture"; // the furniture that SceneCheck checks
    }

    /// <summary>The manager's award window (HNGameManager.ShowAward), hidden until an award.</summary>
    static void AwardWindow()
    {
        HNGameManager manager = UnityEngine.Object.FindObjectOfType<HNGameManager>();
        manager.AwardUI = Child(manager.gameObject, "AwardUI", typeof(RectTransform));
        manager.AwardUI.SetActive(false);
    }

    /// <summary>GameHall's leaderboard (MatchScore, its period and kind toggles) and mailbox (Mailbox), hidden until the
    /// lobby's buttons open them; the mailbox's button also asks for the mails.</summary>
    static void LeaderboardAndMailbox(GameObject hall)
    {
        MatchScore rank = Child(hall, "MatchScore", typeof(RectTransform), typeof(MatchScore)).GetComponent<MatchScore>();
        ToggleGroup time = Child(rank.gameObject, "Time", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        ToggleGroup kind = Child(rank.gameObject, "Kind", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        Func<string, ToggleGroup, Toggle> toggle = (path, group) =>
        {
            Toggle t = Child(rank.gameObject, path, typeof(Toggle)).GetComponent<Toggle>();
            t.group = group;
            t.onValueChanged.AddListener(rank.ClickToggle);
            return t;
        };
        rank.TimeDailyToggle = toggle("Time/Daily", time);
        rank.TimeWeeklyToggle = toggle("Time/Weekly", time);
        rank.TimeTotalToggle = toggle("Time/Total", time);
        rank.TypeExpToggle = toggle("Kind/Exp", kind);
        rank.TypeKillToggle = toggle("Kind/Kill", kind);
        rank.TypeSurviveToggle = toggle("Kind/Survive", kind);
        rank.TypeLoveLinessToggle = toggle("Kind/LoveLiness", kind);
        rank.Type = Child(rank.gameObject, "Type", typeof(Text)).GetComponent<Text>();
        Child(rank.gameObject, "Scroll View/Viewport/Content/Infos_C", typeof(RectTransform)).SetActive(false);
        rank.gameObject.SetActive(false);
        Child(hall, "CreateOrJoinRoom/RankButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => rank.gameObject.SetActive(true));

        Mailbox mailbox = Child(hall, "Mailbox", typeof(RectTransform), typeof(Mailbox)).GetComponent<Mailbox>();
        mailbox.MailContent = Child(mailbox.gameObject, "Window/Scroll View/Viewport/Content", typeof(RectTransform));
        Child(mailbox.MailContent, "MailItem", typeof(Button), typeof(Image)).SetActive(false);
        Child(mailbox.gameObject, "Window/DeleteAllButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(mailbox.DeleteAllMail);
        mailbox.MailboxContentWindow = Child(mailbox.gameObject, "ContentWindow", typeof(RectTransform));
        Child(mailbox.MailboxContentWindow, "Windows", typeof(RectTransform)).SetActive(false);
        mailbox.gameObject.SetActive(false);
        Button mailButton = Child(hall, "CreateOrJoinRoom/MailButton", typeof(Button)).GetComponent<Button>();
        mailButton.onClick.AddListener(() => mailbox.gameObject.SetActive(true));
        mailButton.onClick.AddListener(mailbox.RequestMail);
    }

    /// <summary>GameLand's start screen: the version text (VersionCheck), the hot update (HotFix) and its windows.</summary>
    static void StartScreen(GameObject canvas, GameObject login)
    {
        VersionCheck version = Child(canvas, "Version", typeof(Text), typeof(VersionCheck)).GetComponent<VersionCheck>();
        version.LoginButton = login.transform.Find("LoginButton").gameObject;
        version.YouKeLoginButton = login.transform.Find("YouKeLoginButton").gameObject;
        version.UpdateWindow = Child(canvas, "UpdateWindow");
        Child(version.UpdateWindow, "DownloadButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(version.RedirectToDownloadPage);
        version.MessageBox_OK = Child(canvas, "MessageBox_OK");
        Child(version.MessageBox_OK, "Text", typeof(Text));
        version.MessageBox_OK.SetActive(false);
        HotFix hotFix = Child(canvas, "HotFix", typeof(HotFix)).GetComponent<HotFix>();
        hotFix.Info = Child(canvas, "UpdatePanel/Info", typeof(Text)).GetComponent<Text>();
        hotFix.UpdateProgress = Child(canvas, "UpdatePanel/UpdateProgress", typeof(Image));
        hotFix.RequestWindows = Child(canvas, "RequestWindows");
        Child(hotFix.RequestWindows, "OKButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(hotFix.StartUpdate);
        hotFix.RequestWindows.SetActive(false);
        Child(canvas, "LogText", typeof(Text)).SetActive(false);
    }

    /// <summary>GameLand's login: LoginScene, its account and password inputs, and the two buttons wired to it.</summary>
    static GameObject Login()
    {
        GameObject root = Root("LoginScene", typeof(RectTransform), typeof(LoginScene));
        LoginScene login = root.GetComponent<LoginScene>();
        login.AccountInput = Child(root, "AccountInput", typeof(InputField)).GetComponent<InputField>();
        login.PasswordInput = Child(root, "PasswordInput", typeof(InputField)).GetComponent<InputField>();
        Child(root, "LoginButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(login.Login);
        Child(root, "YouKeLoginButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(login.YouKeLogin);
        return root;
    }

    /// <summary>GameHall's lobby texts and its shop: Store on Canvas/Window/StoreWindow (opened by the lobby's store
    /// button, closed by its own), its tabs and views, and the confirm window.</summary>
    internal static void Shop(GameObject hall)
    {
        CreateOrJoinRoom lobby = hall.transform.Find("CreateOrJoinRoom").GetComponent<CreateOrJoinRoom>();
        lobby.NickNameText = Child(hall, "CreateOrJoinRoom/NickName", typeof(Text)).GetComponent<Text>();
        lobby.GoldText = Child(hall, "CreateOrJoinRoom/Gold", typeof(Text)).GetComponent<Text>();
        lobby.DiamondText = Child(hall, "CreateOrJoinRoom/Diamond", typeof(Text)).GetComponent<Text>();
        Button open = Child(hall, "CreateOrJoinRoom/StoreButton", typeof(Button)).GetComponent<Button>();
        lobby.StoreRedPoint = Child(hall, "CreateOrJoinRoom/StoreButton/RedPoint");

        GameObject window = Child(hall, "Window/StoreWindow");
        window.SetActive(false);
        Store store = window.AddComponent<Store>();
        store.m_Canvas = hall;
        Child(window, "StoreCheckWindow").SetActive(false);
        store.StoreToggles = Tabs(window, "Tabs", store, "RechargeView", "GlodView", "DiamondView", "SelfdomView", "EffectView");
        store.StoreViews = Array.ConvertAll(store.StoreToggles, t => Child(window, t.name));
        store.SelfdomsToggles = Tabs(window, "SelfdomView/Tabs", store, "NameView", "GhostView", "HiderThrowObjectView");
        store.SelfdomsViews = Array.ConvertAll(store.SelfdomsToggles, t => Child(window, "SelfdomView/" + t.name));
        store.SelfdomsToggles[0].SetIsOnWithoutNotify(true);
        open.onClick.AddListener(() => { window.SetActive(true); store.ShowWinForModel(); });
        Child(window, "CloseButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => { store.ClickCloseStore(); window.SetActive(false); });
        // The item prefabs' hidden discount badge holds a number (Store sorts the items by it).
        foreach (string item in new[] { "Purchase", "NameColorItem", "HiderThrowObjectItem", "GhostItem", "Effect" })
            for (int i = 0; i < Store.MaxColumnNum; i++)
                Resources.Load<GameObject>("UI/Store/Prefabs/" + item + i).transform.Find("Discount/Num").GetComponent<Text>().text = "10.0";
    }

    /// <summary>One toggle a view (named after it) in a group, each calling the shop's ToggleValueChange.</summary>
    static Toggle[] Tabs(GameObject window, string path, Store store, params string[] views)
    {
        GameObject tabs = Child(window, path, typeof(ToggleGroup));
        return Array.ConvertAll(views, v =>
        {
            Toggle t = Child(tabs, v, typeof(Toggle)).GetComponent<Toggle>();
            t.group = tabs.GetComponent<ToggleGroup>();
            t.onValueChanged.AddListener(store.ToggleValueChange);
            return t;
        });
    }

    /// <summary>GameHall's level-up, limited level-up and first-recharge award windows, each opened by a lobby button.</summary>
    internal static void Awards(GameObject hall)
    {
        LeveLUpAward levelUp = AwardWindow(hall, "LevelUpWindow", typeof(LeveLUpAward)).GetComponent<LeveLUpAward>();
        levelUp.Content = Child(levelUp.gameObject, "Content");
        levelUp.BackGround = Child(levelUp.gameObject, "BackGround");
        LimitToLevelUpAward limit = AwardWindow(hall, "LimitToLevelUpWindow", typeof(LimitToLevelUpAward)).GetComponent<LimitToLevelUpAward>();
        limit.Content = Child(limit.gameObject, "Content");
        limit.LimitTime = Child(limit.gameObject, "LimitTime");
        FirstRechargeAward recharge = AwardWindow(hall, "FirstRechargeWindow", typeof(FirstRechargeAward)).GetComponent<FirstRechargeAward>();
        recharge.Content = Child(recharge.gameObject, "Content");
        foreach (GameObject content in new[] { levelUp.Content, limit.Content, recharge.Content })
            EngineHost.NoBlankChildren(content); // the rows are copied from the windows' templates
    }

    static GameObject AwardWindow(GameObject hall, string name, Type script)
    {
        GameObject window = Child(hall, "Window/" + name);
        window.SetActive(false);
        window.AddComponent(script);
        Child(hall, "CreateOrJoinRoom/" + name.Replace("Window", "Button"), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => window.SetActive(true));
        return window;
    }

    /// <summary>GameHall's friends (LobbyFriendSystem): the friend window with its list, chat and search, the request,
    /// search-result, friend-info and play-together windows, and the hall's button that opens the friend window. Row
    /// templates are hidden; their buttons pass the row's own ID text or object, as the prefab wires them.</summary>
    static void Friends(GameObject hall)
    {
        LobbyFriendSystem friend = Child(hall, "LobbyFriendSystem", typeof(LobbyFriendSystem)).GetComponent<LobbyFriendSystem>();
        GameObject window = friend.FriendWindow = Hidden(Child(hall, "FriendWindow"));
        OnClick(hall, "FriendButton", () => window.SetActive(true));
        friend.RedPointOfFriendBtnInHall = Hidden(Child(hall, "FriendButton/RedPoint"));
        OnClick(window, "CloseButton", () => window.SetActive(false));
        Child(window, "Friends/FriendList", typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddListener(friend.SendGetFriendShipInfo);
        GameObject requests = friend.FriendRequestWindows = Hidden(Child(hall, "FriendRequestWindows"));
        OnClick(window, "Friends/FriendApply", () => { requests.SetActive(true); friend.SendGetFriendAddRequestList(); });
        Hidden(Child(window, "Friends/FriendApply/InfoNum"));
        Text search = Child(window, "Friends/Search", typeof(InputField)).GetComponent<InputField>().textComponent;
        OnClick(window, "Friends/SearchButton", () => friend.SendSearchUser(search));
        friend.m_chatInputField = Child(window, "FriendChatBox/InputField", typeof(InputField));
        OnClick(window, "FriendChatBox/SendButton", friend.SendFriendChatData);
        Hidden(Child(window, "Scroll View/Viewport/Message"));
        friend.MyUser = Child(window, "MyUser");
        friend.User = Child(window, "User");

        friend.FriendBackImage = Child(window, "FriendBackImage");
        GameObject row = Hidden(Child(friend.FriendBackImage, "Scroll View/Viewport/Content/UserItem1", typeof(Button)));
        Text id = Child(row, "UserInfo/UserID", typeof(Text)).GetComponent<Text>();
        row.GetComponent<Button>().onClick.AddPersistentListener(friend.ClickFriendItemButton, row);
        Child(row, "UserMask", typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(friend.ClickFriendHeadButton, row);
        Child(row, "PlayTogetherRequest", typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(friend.SendFriendPlayTogetherRequest, id);

        row = Hidden(Child(requests, "Scroll View/Viewport/Content/UserBackImage1"));
        id = Child(row, "User/UserInfo/UserID", typeof(Text)).GetComponent<Text>();
        Child(row, "User/AgreeButton", typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(friend.SendAgreeFriendAddRequest, id);
        Child(row, "User/RefuseButton", typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(friend.SendRefuseFriendAddRequest, id);
        OnClick(requests, "CloseButton", () => { friend.CloseFriendAddRequestListWin(); requests.SetActive(false); });

        GameObject results = friend.SearchListWin = Hidden(Child(hall, "SearchListWin"));
        row = Hidden(Child(results, "Scroll View/Viewport/Content/UserItem1"));
        id = Child(row, "UserInfo/UserID", typeof(Text)).GetComponent<Text>();
        Child(row, "AddButton", typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(friend.SendFriendAddRequest, id);
        OnClick(results, "CloseButton", () => { friend.CloseSearchUserResultWin(); results.SetActive(false); });

        GameObject info = friend.UserInfoWindow = Hidden(Child(hall, "UserInfoWindow"));
        Text friendID = Child(info, "ID", typeof(Text)).GetComponent<Text>();
        OnClick(info, "LikeButton", () => friend.SendDianZanFriendUp(friendID));
        OnClick(info, "UnlikeButton", () => friend.SendDianZanFriendDown(friendID));
        OnClick(info, "RemoveButton", () => { friend.SendRemvoeFriend(friendID); info.SetActive(false); });
        OnClick(info, "CloseButton", () => info.SetActive(false));

        friend.FriendPlayInfoWin = Hidden(Child(hall, "FriendPlayInfoWin"));
        friend.FriendPlayInviteWin = Hidden(Child(hall, "FriendPlayInviteWin"));
        Text inviterID = Child(friend.FriendPlayInviteWin, "Windows/UserItem1/UserInfo/UserID", typeof(Text)).GetComponent<Text>();
        OnClick(friend.FriendPlayInviteWin, "Windows/UserItem1/YesBtn", () => friend.SendAgreeFriendPlayTogetherRequest(inviterID));
        OnClick(friend.FriendPlayInviteWin, "Windows/UserItem1/RefuseBtn", () => friend.SendRefuseFriendPlayTogetherRequest(inviterID));
    }

    /// <summary>GameHall's lobby chat (LobbyChatSystem: world and friend tabs, the bubble template) and its button that
    /// opens the quick-chat panel (ExpressionAndConvenientDialog: phrases of the hall or of friends, and emotes).</summary>
    static void LobbyChat(GameObject hall)
    {
        GameObject chat = Child(hall, "LobbyChat", typeof(LobbyChatSystem));
        Tabs(chat, "Toggle", "WorldToggle", "FriendToggle");
        Hidden(Child(chat, "Scroll View/Viewport/Message"));

        ConvenientDialog(hall, chat, "Hall", "Friend");
    }

    /// <summary>The quick-chat panel (ExpressionAndConvenientDialog) under the canvas, opened by the ExpressionButton under
    /// the opener: its phrase lists (the hall's and the friends', or in a match the hiders' and the seekers') and emotes.</summary>
    internal static void ConvenientDialog(GameObject canvas, GameObject opener, string first, string second)
    {
        GameObject panel = Hidden(Child(canvas, "ConvenientDialog"));
        ExpressionAndConvenientDialog dialog = panel.AddComponent<ExpressionAndConvenientDialog>();
        OnClick(opener, "ExpressionButton", () => panel.SetActive(true));
        dialog.ViewToggles = Tabs(panel, "ViewToggles", "Dialog", "Expression");
        dialog.Views = new GameObject[] { Child(panel, "Views/Dialog"), Child(panel, "Views/Expression") };
        dialog.ConvenientDialogToggles = Tabs(panel, "Views/Dialog/Toggles", first, second);
        dialog.ConvenientDialogViews = new GameObject[] { Child(panel, "Views/Dialog/" + first, typeof(ScrollRect)), Child(panel, "Views/Dialog/" + second, typeof(ScrollRect)) };
        foreach (Toggle t in dialog.ViewToggles)
            t.onValueChanged.AddListener(dialog.OnToggleValueChange);
        foreach (Toggle t in dialog.ConvenientDialogToggles)
            t.onValueChanged.AddListener(dialog.OnToggleValueChange);
        dialog.DialogPrefabs = Hidden(Child(panel, "DialogPrefab", typeof(Image), typeof(Button)));
        dialog.ExpressionPrefabs = Hidden(Child(panel, "ExpressionPrefab", typeof(Image), typeof(Button)));
        dialog.ExpressionContent = Child(panel, "Views/Expression/Viewport/Content");
    }

    /// <summary>GameHall's egg gacha (Lottery: the gold and diamond egg toggles, the once and five-times buttons of each,
    /// the failure window, the record's row templates, the 3D egg and the stand of the drawn model), the collection
    /// (Collection: its own camera and 3D cards, the map list, the rarity toggles and the fuse panel; the lobby's button
    /// shows the owned models) and the puzzle exchange (CollectPuzzleWindow), each opened by a lobby button.</summary>
    internal static void EggAndCollection(GameObject hall)
    {
        GameObject egg = Hidden(Child(hall, "Window/EggSweepstake"));
        Lottery lottery = egg.AddComponent<Lottery>();
        OnClick(hall, "CreateOrJoinRoom/EggButton", () => egg.SetActive(true));
        // the tutorial's box in the egg window, placed at the spin button that it points out
        Hidden(Child(hall, "Window/NewGuide_InHallEgg/BoxRoot/MessageBoxNothing_InEgg"));
        Hidden(Child(hall, "Window/NewGuide_InHallEgg/EggClickBtnFocus"));
        OnClick(egg, "CloseButton", () => egg.SetActive(false));
        lottery.CardPackNum = Child(egg, "CardPackNum", typeof(Text)).GetComponent<Text>();
        lottery.EggTypeToggles = Tabs(egg, "EggType", "GoldEgg", "DiamondEgg");
        lottery.LotteryButton = Array.ConvertAll(new[] { "GoldOnce", "DiamondOnce", "GoldFive", "DiamondFive" }, name =>
        {
            Button b = Child(egg, name, typeof(Button)).GetComponent<Button>();
            b.onClick.AddListener(() => lottery.OpenPack(name.EndsWith("Once") ? 1 : 5));
            return b;
        });
        lottery.EggColor = new[] { Color.red, Color.yellow, Color.blue };
        lottery.TipWindows = Hidden(Child(egg, "TipWindows"));
        Child(lottery.TipWindows, "PromptText", typeof(Text));
        foreach (string name in new[] { "ButtonOK", "ButtonYes", "ButtonNo" })
            OnClick(lottery.TipWindows, name, () => lottery.TipWindows.SetActive(false));
        lottery.LotteryRecordingContent = Child(egg, "Record/Viewport/Content", typeof(RectTransform));
        OnClick(egg, "Record/ClearButton", lottery.ClearRecording);
        // the rows' templates, active as the game copies them, in a hidden holder outside the record's list
        Hidden(Child(egg, "Record/Templates"));
        lottery.LotteryRecordPrefabs = Child(egg, "Record/Templates/RecordItem", typeof(RectTransform));
        lottery.LotteryDatePrefabs = Child(egg, "Record/Templates/DateItem", typeof(RectTransform));
        lottery.ModelName = Hidden(Child(egg, "ModelName", typeof(Text))).GetComponent<Text>();
        lottery.HeadTips = Hidden(Child(egg, "HeadTips", typeof(Text))).GetComponent<Text>();
        lottery.EggTips = Child(egg, "EggTips", typeof(Text)).GetComponent<Text>();
        lottery.ReturnScore = Hidden(Child(egg, "ReturnScore", typeof(Image)));
        lottery.ContinueCheckObj = Hidden(Child(egg, "ContinueCheck"));
        lottery.EggEffect = Hidden(Child(egg, "EggEffect", typeof(Image))).GetComponent<Image>();
        lottery.WorldEgg = Hidden(Root("WorldEgg"));
        lottery.HideModel = Root("EggHideModel");

        GameObject window = Hidden(Child(hall, "CollectionWindow"));
        GameObject camera = Hidden(Root("CollectionCamera", typeof(Camera)));
        camera.transform.position = new Vector3(0, 0, -15);
        Collection collection = Root("Collection", typeof(Collection)).GetComponent<Collection>();
        collection.CollectionCamera = camera.GetComponent<Camera>();
        collection.Columns = 3;
        collection.HorizontalOffset = 2.5f;
        collection.VerticallOffset = 3f;
        collection.originalHideVector3 = new Vector3(-2.5f, 1.5f, 0);
        collection.CollectionCanvas = hall.GetComponent<Canvas>();
        collection.CollectionScrollView = Child(window, "Scroll View", typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>();
        collection.CollectionScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(1600, 900);
        collection.Content = Child(window, "Scroll View/Viewport/Content", typeof(RectTransform));
        collection.MapToggleContent = Child(window, "Maps/Viewport/Content", typeof(RectTransform)).transform;
        collection.MapTogglePrefabs = Hidden(Child(window, "Maps/MapToggle", typeof(Toggle)));
        ToggleGroup rarity = Child(window, "Rarity", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        collection.RarityToggles = Array.ConvertAll(new[] { "All", "Normal", "Unusual", "Epic", "Legend" }, name =>
        {
            Toggle t = Child(window, "Rarity/" + name, typeof(Toggle)).GetComponent<Toggle>();
            t.group = rarity;
            t.onValueChanged.AddListener(collection.OnMapToggleValueChange);
            return t;
        });
        collection.RarityToggles[0].SetIsOnWithoutNotify(true);
        collection.RarityCollectNumText = Array.ConvertAll(new[] { "Normal", "Unusual", "Epic", "Legend" }, name => Child(window, "Rarity/" + name + "/Num", typeof(Text)).GetComponent<Text>());
        collection.CollectNumText = Child(window, "CollectNum", typeof(Text)).GetComponent<Text>();
        collection.MapImage = Child(window, "MapImage", typeof(Image));
        collection.Wait = Hidden(Child(window, "Wait"));
        collection.HeadTip = Hidden(Child(window, "HeadTip"));
        collection.Fuse = Hidden(Child(window, "Fuse"));
        OnClick(collection.Fuse, "Background", collection.ResetModelPos);
        // the card prefab's collider, named by the model's index, is what a tap on the collection picks
        Resources.Load<GameObject>("Collection/Point").AddComponent<BoxCollider>().size = new Vector3(2, 2.5f, 1);
        OnClick(hall, "CreateOrJoinRoom/CollectionButton", () => { window.SetActive(true); camera.SetActive(true); collection.ResetHideModelItemsOfOwned(); });
        OnClick(window, "CloseButton", () => { window.SetActive(false); camera.SetActive(false); });

        GameObject puzzle = Hidden(Child(hall, "Window/CollectPuzzleWindow"));
        CollectPuzzleWindow exchange = puzzle.AddComponent<CollectPuzzleWindow>();
        exchange.Content = Child(puzzle, "Scroll View/Viewport/Content", typeof(RectTransform));
        EngineHost.NoBlankChildren(exchange.Content);
        exchange.Prefab = Hidden(Child(puzzle, "PuzzleItem", typeof(RectTransform)));
        OnClick(hall, "CreateOrJoinRoom/PuzzleButton", () => puzzle.SetActive(true));
        OnClick(puzzle, "CloseButton", () => puzzle.SetActive(false));
    }

    /// <summary>GameHall's player panel (UserInfoWin and Head: the user's values, the head and the grid of heads to choose
    /// from), opened by the lobby's head button and closed by its own.</summary>
    internal static void PlayerPanel(GameObject hall)
    {
        CreateOrJoinRoom lobby = hall.transform.Find("CreateOrJoinRoom").GetComponent<CreateOrJoinRoom>();
        lobby.HeadImage = Child(hall, "CreateOrJoinRoom/UserInfoButton", typeof(Button), typeof(Image)).GetComponent<Image>();
        lobby.HeadFrame = Child(hall, "CreateOrJoinRoom/UserInfoButton/Frame", typeof(Image)).GetComponent<Image>();
        GameObject panel = Hidden(Child(hall, "UserInfoWin", typeof(RectTransform)));
        lobby.HeadImage.GetComponent<Button>().onClick.AddListener(() => panel.SetActive(true));
        Head head = panel.AddComponent<Head>();
        head.HeadPicContent = Child(panel, "HeadPicContent", typeof(RectTransform), typeof(ToggleGroup));
        head.HeadPicPrefabs = Hidden(Child(panel, "HeadPicPrefab", typeof(RectTransform), typeof(Toggle)));
        head.HeadPicPrefabs.GetComponent<Toggle>().group = head.HeadPicContent.GetComponent<ToggleGroup>();
        OnClick(panel, "CloseButton", panel.AddComponent<UserInfoWin>().CloseWindow);
    }

    /// <summary>GameHall's activity window (MovableWindow: the daily tasks and the degree's boxes), opened by a lobby button.</summary>
    internal static void DailyTasks(GameObject hall)
    {
        GameObject window = Hidden(Child(hall, "Window/MovableWindow", typeof(RectTransform)));
        OnClick(hall, "CreateOrJoinRoom/TaskButton", () => window.SetActive(true));
        OnClick(window, "CloseButton", () => window.SetActive(false));
        MovableWindow tasks = window.AddComponent<MovableWindow>();
        tasks.MovableToggles = Array.ConvertAll(new[] { "Daily", "Sign", "LevelUp", "NewGift", "FirstRecharge" }, t => Child(window, "Toggles/" + t, typeof(Toggle)).GetComponent<Toggle>());
        tasks.ActivitySlider = Child(window, "Tasks/ActivitySlider", typeof(Slider)).GetComponent<Slider>();
        tasks.ActivitySlider.maxValue = 150;
        tasks.ActivitySlider.onValueChanged.AddListener(tasks.OnSliderValueChange);
        tasks.TaskContent = Child(window, "Tasks/Scroll View/Viewport/Content", typeof(RectTransform));
        tasks.TaskObject = Hidden(Child(window, "Tasks/TaskObject", typeof(RectTransform)));
        for (int i = 0; i < 5; i++)
        {
            int box = i;
            OnClick(window, "Tasks/ProgressBarVar/" + (i + 1) * 30 + "Var/ActivityButton", () => tasks.ClickActivityButton(box));
            // the box's awards, shown while the pointer is over it
            ShowWindow award = Child(window, "Tasks/ProgressBarVar/" + (i + 1) * 30 + "Var/Award", typeof(RectTransform), typeof(ShowWindow)).GetComponent<ShowWindow>();
            award.win = Hidden(Child(award.gameObject, "Window", typeof(RectTransform)));
        }
    }

    /// <summary>GameHall's help window (HelpSystem: the help pages of each category with their arrows and dots, the
    /// match shortcuts on the lobby's tips window; the money page's ad button), the first guide (Guidance), settings
    /// (SetupWindows: the music and effect volumes of the AudioManager) and share window (Share), each opened by a
    /// lobby button.</summary>
    internal static void HelpAndSettings(GameObject hall)
    {
        CreateOrJoinRoom lobby = hall.transform.Find("CreateOrJoinRoom").GetComponent<CreateOrJoinRoom>();
        lobby.UserDefineTipsWindow = Hidden(Child(hall, "UserDefineTipsWindow"));
        Child(lobby.UserDefineTipsWindow, "Text", typeof(Text));
        Child(lobby.UserDefineTipsWindow, "MakeSure", typeof(Button));
        OnClick(lobby.UserDefineTipsWindow, "CloseButton", () => lobby.UserDefineTipsWindow.SetActive(false));
        GameObject help = Hidden(Child(hall, "CreateOrJoinRoom/HelpWindow", typeof(RectTransform)));
        LittleFunction little = help.AddComponent<LittleFunction>();
        OnClick(hall, "CreateOrJoinRoom/HelpButton", little.ToggleActive);
        OnClick(help, "CloseButton", little.ToggleActive);
        OnClick(help, "FAQButton", little.openHelp);
        Child(hall, "CreateOrJoinRoom/HaoYouKuaiBao", typeof(Button), typeof(HaoYouKuaiBao)); // shown for child channel 1000 only
        OnClick(help, "Money/Scroll View/Viewport/Content/Unit6", () => AdvertisementManager.Instance.ShowRewardAdvertisement(0));
        HelpSystem system = help.AddComponent<HelpSystem>();
        system.HelpContent = Hidden(Child(help, "HelpContent", typeof(RectTransform)));
        Child(system.HelpContent, "Content_Unit/Image", typeof(Image));
        for (int i = 0; i < 5; i++)
            Child(system.HelpContent, "Content_Unit/Circles/" + i, typeof(Image));
        OnClick(system.HelpContent, "Content_Unit/LeftBtn", system.OnClickLeftButton);
        OnClick(system.HelpContent, "Content_Unit/RightBtn", system.OnClickRightButton);
        OnClick(help, "Tabs/Group", system.GoToGroupOperation);
        OnClick(help, "Tabs/Game", system.GoToGameOperation);
        OnClick(help, "Tabs/Egg", system.GoToEggOperation);
        OnClick(help, "Tabs/MVP", system.GoToMVPOperation);
        OnClick(help, "Tabs/Skill", system.GoToSkillOperation);
        OnClick(help, "Tabs/Ball", system.GoToBallOperation);
        OnClick(help, "FreeMatch", system.GoToFreeMatch);
        OnClick(help, "SingleMatch", system.GoToSingleMatch);

        Guidance guide = Hidden(Child(hall, "Guidance", typeof(RectTransform))).AddComponent<Guidance>();
        OnClick(hall, "CreateOrJoinRoom/GuidanceButton", () => guide.gameObject.SetActive(true));
        guide.GuidanceImageCount = 4;
        guide.GuidanceImage = Child(guide.gameObject, "Image", typeof(Image)).GetComponent<Image>();
        guide.Left = Child(guide.gameObject, "Left", typeof(Button));
        guide.Left.GetComponent<Button>().onClick.AddListener(() => guide.changeGuidanceImage(0));
        guide.Right = Child(guide.gameObject, "Right", typeof(Button));
        guide.Right.GetComponent<Button>().onClick.AddListener(() => guide.changeGuidanceImage(1));
        guide.TipWindows = Hidden(Child(guide.gameObject, "TipWindows"));
        OnClick(guide.TipWindows, "MakeSure", guide.LoadGuidanceScene);

        SetupWindows setup = Hidden(Child(hall, "SetupWindows", typeof(RectTransform))).AddComponent<SetupWindows>();
        OnClick(hall, "CreateOrJoinRoom/SetupButton", () => setup.gameObject.SetActive(true));
        OnClick(setup.gameObject, "CloseButton", () => setup.gameObject.SetActive(false));
        setup.backGroundSlider = Child(setup.gameObject, "Music", typeof(Slider)).GetComponent<Slider>();
        setup.backGroundSlider.onValueChanged.AddListener(v => AudioManager.GetInstance.ChangeBackGroundVolume(v));
        setup.soundEffectSlider = Child(setup.gameObject, "Effect", typeof(Slider)).GetComponent<Slider>();
        setup.soundEffectSlider.onValueChanged.AddListener(v => AudioManager.GetInstance.ChangeSoundEffectVolume(v));

        GameObject window = Hidden(Child(hall, "ShareWindow", typeof(RectTransform)));
        Share share = window.AddComponent<Share>();
        OnClick(hall, "CreateOrJoinRoom/ShareButton", () => window.SetActive(true));
        OnClick(window, "CloseButton", () => window.SetActive(false));
        share.HallCanvas = hall.GetComponent<Canvas>();
        share.Panel = Child(window, "Panel", typeof(RectTransform));
        share.Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 400);
        OnClick(window, "Buttons/WXBtnBackGround", () => share.ShareGame(0));
        OnClick(window, "Buttons/PYQBtnBackGround", () => share.ShareImage(1));
    }

    /// <summary>Two toggles of one group under the path, the first on.</summary>
    static Toggle[] Tabs(GameObject parent, string path, string first, string second)
    {
        ToggleGroup group = Child(parent, path, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        Toggle[] tabs = { Child(parent, path + "/" + first, typeof(Toggle)).GetComponent<Toggle>(), Child(parent, path + "/" + second, typeof(Toggle)).GetComponent<Toggle>() };
        foreach (Toggle t in tabs)
            t.group = group;
        tabs[0].isOn = true;
        return tabs;
    }

    static void OnClick(GameObject parent, string path, UnityAction call)
    {
        Child(parent, path, typeof(Button)).GetComponent<Button>().onClick.AddListener(call);
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>GameHall's scrolling notice (RollText): the text scrolls left across its bar, the mask, with its icon and
    /// background.</summary>
    static void Notice(GameObject hall)
    {
        GameObject bar = Child(hall, "NoticeBar", typeof(RectTransform));
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 40);
        RollText roll = Child(bar, "Notice", typeof(RectTransform), typeof(Text), typeof(RollText)).GetComponent<RollText>();
        roll.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 40);
        roll.start = Child(bar, "Start", typeof(RectTransform)).transform;
        roll.end = Child(bar, "End", typeof(RectTransform)).transform;
        roll.start.localPosition = new Vector3(-700, 0, 0);
        roll.end.localPosition = new Vector3(700, 0, 0);
        roll.speed = -100;
        roll.loudspeaker = Child(bar, "Loudspeaker", typeof(Image)).GetComponent<Image>();
        roll.BackGround = Child(bar, "BackGround", typeof(Image)).GetComponent<Image>();
    }

    /// <summary>GameHall's claw machine button (CreateOrJoinRoom.EnterWawaji).</summary>
    static void ClawEntry(GameObject hall)
    {
        Child(hall, "CreateOrJoinRoom/WawajiButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(hall.GetComponentInChildren<CreateOrJoinRoom>().EnterWawaji);
    }

    /// <summary>The claw hall (HallUIHandler): its sub-windows (closed), the category tabs beside the notice button, the
    /// contact panel's button, the activity banner (AnimEnd), the scrolling notice (RollText_wawaji) and the area
    /// picker's three columns (AreaSelectControl, each a Content of one Text row in a vertical layout).</summary>
    static void ClawHall()
    {
        GameObject canvas = Canvas();
        HallUIHandler hall = UI(canvas, "HallUIHandler", typeof(HallUIHandler)).GetComponent<HallUIHandler>();
        hall.SubWindow = UI(canvas, "SubWindow");
        hall.TipsButton = UI(canvas, "Top/TipsButton", typeof(Button));
        hall.TipsButton.GetComponent<Button>().onClick.AddListener(hall.ShowNotices);
        string[] tabs = { "All", "Hot", "New", "Sale" };
        for (int i = 0; i < tabs.Length; i++)
        {
            int type = i;
            UI(canvas, "Top/Background/" + tabs[i], typeof(Button)).GetComponent<Button>().onClick.AddListener(() => hall.GetRoomsInfo(type));
        }
        foreach (string window in new[] { "Set", "Set/AddresWindows/NewAddres", "Qiandao", "Tips", "Tips/Messages", "MyDolly", "DollySend", "Contact us" })
            UI(hall.SubWindow, window).SetActive(false);
        UI(hall.SubWindow, "Qiandao/Button", typeof(Button)).GetComponent<Button>().onClick.AddListener(hall.SignIn);
        foreach (string window in new[] { "BackPack", "Rank" })
            UI(canvas, window).SetActive(false);
        UI(canvas, "Top/ContactButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() =>
        {
            hall.SubWindow.transform.Find("Contact us").gameObject.SetActive(true);
            hall.GetContactInfos();
        });
        hall.AdTransform = UI(canvas, "Activity/AdTransform", typeof(AnimEnd)).transform;
        RollText_wawaji notice = UI(hall.gameObject, "Notice", typeof(Text), typeof(RollText_wawaji)).GetComponent<RollText_wawaji>();
        notice.start = UI(hall.gameObject, "NoticeStart").transform;
        notice.end = UI(hall.gameObject, "NoticeEnd").transform;
        notice.start.localPosition = new Vector3(-300, 0, 0);
        notice.end.localPosition = new Vector3(300, 0, 0);
        notice.speed = -100;
        hall.CurrentGameobj = UI(canvas, "AreaSelect");
        UI(hall.CurrentGameobj, "AddressSelectWindow/Select/HighlightTarget");
        string[] columns = { "State", "City", "Country" };
        for (int i = 0; i < columns.Length; i++)
        {
            UI(hall.CurrentGameobj, "AddressSelectWindow/Select/" + columns[i], typeof(AreaSelectControl)).GetComponent<AreaSelectControl>()._itemType = (AreaSelectControl.ItemType)i;
            UI(hall.CurrentGameobj, "AddressSelectWindow/Select/" + columns[i] + "/Content", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
            UI(hall.CurrentGameobj, "AddressSelectWindow/Select/" + columns[i] + "/Content/Item", typeof(Text)).GetComponent<RectTransform>().sizeDelta = new Vector2(200, 40);
        }
        hall.CurrentGameobj.transform.Find("AddressSelectWindow").gameObject.SetActive(false);
    }

    /// <summary>The claw hall's shop (Store_Wawaji, hidden until the hall's coin or diamond count opens it on its tab):
    /// the claw coins tab, whose offers are paid with diamonds (ExChangeWawabi, with its confirm, too-few and done
    /// windows) or with money, and the diamonds tab; the platform's billing (EventHandle).</summary>
    internal static void ClawShop(GameObject canvas)
    {
        Root("EventHandle", typeof(EventHandle));
        GameObject window = Hidden(UI(canvas, "Window/StoreWindow"));
        Store_Wawaji store = window.AddComponent<Store_Wawaji>();
        store.m_Canvas = canvas;
        store.StoreToggles = Tabs(window, "Tabs", "WawabiView", "DiamondView");
        store.StoreViews = Array.ConvertAll(store.StoreToggles, t => UI(window, t.name));
        store.isInit = new bool[2];
        store.WawabiView = store.StoreViews[0];
        foreach (Toggle t in store.StoreToggles)
            t.onValueChanged.AddListener(store.ToggleValueChange);
        OnClick(canvas, "HallUIHandler/Window/Glod", () => { window.SetActive(true); store.ShowWinForWawabi(); });
        OnClick(canvas, "HallUIHandler/Window/Stone", () => { window.SetActive(true); store.ShowWinForDiamond(); });
        OnClick(window, "CloseButton", () => window.SetActive(false));

        ExChangeWawabi exchange = store.WawabiView.AddComponent<ExChangeWawabi>();
        exchange.Content = UI(store.WawabiView, "Content");
        string[][] offers = { new[] { "WeekCard", "0", "6", "60" }, new[] { "No5", "6", "30", "300" } }; // type, coins, diamonds
        foreach (string[] offer in offers)
        {
            int type = int.Parse(offer[1]);
            UI(exchange.Content, offer[0] + "/Back/Title", typeof(Text)).GetComponent<Text>().text = offer[2];
            OnClick(exchange.Content, offer[0] + "/Back/Button", () => { exchange.ExChangeWawabiForDiam(type); exchange.SureExchangeWindow(); });
            UI(exchange.Content, offer[0] + "/Back/Button/DiamondCount", typeof(Text)).GetComponent<Text>().text = offer[3];
        }
        OnClick(exchange.Content, "No1/Back/Button", () => store.buyWawabiProduct(1));
        exchange.SureExChangeWindow = Hidden(UI(store.WawabiView, "SureExChangeWindow"));
        OnClick(exchange.SureExChangeWindow, "MakeSure", exchange.EXChangeWawabiForDiam);
        OnClick(exchange.SureExChangeWindow, "Close", exchange.CloseSureWindow);
        exchange.NotEnoughDiamWindow = Hidden(UI(store.WawabiView, "NotEnoughDiamWindow"));
        exchange.OverEXChangeWindow = Hidden(UI(store.WawabiView, "OverEXChangeWindow"));
    }

    /// <summary>The claw machine's room (WaWaCoinAndControl): the remote control beside the camera and the pay area
    /// (its coin button pays, as do the result window's), the side list (same-model machines, recent winners,
    /// description) three levels under its scroll view, the players, the countdown ("Tips"), the chat label, the
    /// catch and result windows (hidden) and the way back to the hall.</summary>
    internal static void ClawRoom()
    {
        GameObject canvas = Canvas();
        WaWaCoinAndControl room = UI(canvas, "WaWaCoinAndControl", typeof(WaWaCoinAndControl)).GetComponent<WaWaCoinAndControl>();
        room.ControllerPanel = UI(canvas, "Room/ControllerPanel");
        Button coin = UI(canvas, "Room/Star/Coin", typeof(Image), typeof(Button)).GetComponent<Button>();
        coin.image = coin.GetComponent<Image>();
        coin.onClick.AddListener(room.PayCoin);
        room.SameList = UI(canvas, "Side/Viewport/Content/SameList");
        room.PlayUser = UI(canvas, "Room/PlayUser");
        room.LastPlayers = UI(canvas, "Room/LastPlayers");
        room.TalkLabel = UI(canvas, "Room/Talk/Label", typeof(Text)).GetComponent<Text>();
        room.HoldGetResult = Hidden(UI(canvas, "Room/HoldGetResult"));
        room.ResultTransform = Hidden(UI(canvas, "Room/Result")).transform;
        OnClick(canvas, "Room/Result/Win/Effect/back_box/Continueto", room.PayCoin);
        OnClick(canvas, "Room/Result/Lose/back_box/Continueto", room.PayCoin);
        UI(canvas, "Room/Tips", typeof(Text));
        OnClick(canvas, "Room/Back", room.LeaveRoom);
    }

    /// <summary>A UI object (with a RectTransform, as the objects under a canvas have) at the path under the parent.</summary>
    static GameObject UI(GameObject parent, string path, params Type[] components)
    {
        List<Type> types = new List<Type>(components);
        types.Insert(0, typeof(RectTransform));
        return Child(parent, path, types.ToArray());
    }

    /// <summary>A new object at the path under the parent (the path's missing parents are made too).</summary>
    static GameObject Child(GameObject parent, string path, params Type[] components)
    {
        int slash = path.LastIndexOf('/');
        Transform p = slash < 0 ? parent.transform : parent.transform.Find(path.Substring(0, slash));
        GameObject go = new GameObject(path.Substring(slash + 1), components);
        go.transform.SetParent(p, false);
        return go;
    }
}
