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
}
