// The host's scene list: for each scene, the objects at the root and the game's scripts on them, with only the
// values a scene would set and a job needs. No game logic here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    public static readonly List<string> Names = new List<string> { "GameLand", "GameHall" };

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
                Camera();
                GameObject hall = Canvas();
                Child(hall, "CreateOrJoinRoom", typeof(CreateOrJoinRoom)).GetComponent<CreateOrJoinRoom>().SpecialFavorableButton =
                    Child(hall, "CreateOrJoinRoom/SpecialFavorableButton", typeof(Button));
                Root("CheckTimeFromNet", typeof(CheckTimeFromNet));
                Root("AdvertisementManager", typeof(AdvertisementManager));
                LeaderboardAndMailbox(hall);
                HallFeedback(hall);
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

    /// <summary>The game's manager, kept across scenes, with its menu's special offer (SpecialFavorable).</summary>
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
        return manager;
    }

    /// <summary>The match's play HUD (ControlManager: the throw; the report button) and the report window, on the manager.</summary>
    static void MatchUI(HNGameManager manager)
    {
        manager.gamePlayUI_HT = Child(manager.gameObject, "GamePlayUI_HT", typeof(RectTransform), typeof(ControlManager));
        Child(manager.gamePlayUI_HT, "HiderThrowObjectButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(manager.gamePlayUI_HT.GetComponent<ControlManager>().ThrowObject);
        Child(manager.gamePlayUI_HT, "ReportButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => manager.Report.SetActive(true));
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

    /// <summary>GameHall's feedback button: it opens the manager's report window (Report.SendReportInHall presets it).</summary>
    static void HallFeedback(GameObject hall)
    {
        HNGameManager manager = UnityEngine.Object.FindObjectOfType<HNGameManager>();
        Child(hall, "CreateOrJoinRoom/FeedbackButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => manager.Report.SetActive(true));
    }

    /// <summary>A match on a map of the map table: its manager and team chat, the ground, the lights, the loading
    /// overlay and the ping.</summary>
    static void Match()
    {
        Camera();
        Root("Match", typeof(GameManager), typeof(ChatSystem));
        BoxCollider ground = Root("Ground", typeof(BoxCollider)).GetComponent<BoxCollider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(100, 1, 100);
        Root("LightControl", typeof(LightControl)).GetComponent<LightControl>().ObjectToController = new[] { Root("Lights") };
        GameObject canvas = Canvas();
        Child(canvas, "Loading", typeof(Loading)).GetComponent<Loading>().AnimTime = 2;
        PingDisplay ping = Child(canvas, "Ping", typeof(Text), typeof(PingDisplay)).GetComponent<PingDisplay>();
        ping.Signal = ping.GetComponent<Text>();
        Child(canvas, "LogText", typeof(Text)).SetActive(false);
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
