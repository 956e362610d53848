// The host's scene list: for each scene, the objects at the root and the game's scripts on them, with only the
// values a scene would set and a job needs. No game logic here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    public static readonly List<string> Names = new List<string> { "GameLand", "GameHall", "Hall" };

    public static bool Build(string name)
    {
        switch (name)
        {
            case "GameLand":
                Camera();
                GameObject canvas = Canvas();
                Manager();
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
                ClawEntry(hall);
                return true;
            case "Hall":
                ClawHall();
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
        return manager;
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
