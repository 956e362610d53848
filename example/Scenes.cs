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
                Canvas();
                Root("HNGameManager", typeof(HNGameManager));
                Root("Loom", typeof(Loom));
                Login();
                return true;
            case "GameHall":
                Camera();
                Canvas();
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

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
