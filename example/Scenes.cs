// The host's scene list: for each scene, the objects at the root and the game's scripts on them, with only the
// values a scene would set and a job needs. No game logic here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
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
                Friends(hall);
                LobbyChat(hall);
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

        GameObject panel = Hidden(Child(hall, "ConvenientDialog"));
        ExpressionAndConvenientDialog dialog = panel.AddComponent<ExpressionAndConvenientDialog>();
        OnClick(chat, "ExpressionButton", () => panel.SetActive(true));
        dialog.ViewToggles = Tabs(panel, "ViewToggles", "Dialog", "Expression");
        dialog.Views = new GameObject[] { Child(panel, "Views/Dialog"), Child(panel, "Views/Expression") };
        dialog.ConvenientDialogToggles = Tabs(panel, "Views/Dialog/Toggles", "Hall", "Friend");
        dialog.ConvenientDialogViews = new GameObject[] { Child(panel, "Views/Dialog/Hall", typeof(ScrollRect)), Child(panel, "Views/Dialog/Friend", typeof(ScrollRect)) };
        foreach (Toggle t in dialog.ViewToggles)
            t.onValueChanged.AddListener(dialog.OnToggleValueChange);
        foreach (Toggle t in dialog.ConvenientDialogToggles)
            t.onValueChanged.AddListener(dialog.OnToggleValueChange);
        dialog.DialogPrefabs = Hidden(Child(panel, "DialogPrefab", typeof(Image), typeof(Button)));
        dialog.ExpressionPrefabs = Hidden(Child(panel, "ExpressionPrefab", typeof(Image), typeof(Button)));
        dialog.ExpressionContent = Child(panel, "Views/Expression/Viewport/Content");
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
