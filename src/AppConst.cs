/*
 * Holds the app's name and server base address, and derives a platform folder name and a local
 * data folder from Unity's runtime values.
 */
using UnityEngine;
using System;

public class AppConst {
    public const string AppName = "happyhideseek";                         //包名
    public const string WebUrl = "http://updates.example:8091";

    /// <summary>
    /// 取得行服务器真实名称
    /// </summary>
    public static string AppRuntimePlatform {
        get {
            // The Windows editor and player, and any platform not listed here, map to
            // StandaloneWindows.
            switch (Application.platform) {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return "StandaloneWindows";
                case RuntimePlatform.IPhonePlayer:
                    return "IOS";
                case RuntimePlatform.Android:
                    return "Android";
                default:
                    return "StandaloneWindows";
            }
        }
    }
    /// <summary>
    /// 取得数据存放目录
    /// </summary>
    public static string DataPath {
        get {
            // Gives persistentDataPath plus the lowercased app name.
            string game = AppName.ToLower();
            return Application.persistentDataPath + "/" + game;
        }
    }  
}
