/*
 * Loads assets and scenes from downloaded AssetBundles under HotFix.LocalResPath, falling back to
 * Resources whenever a bundle is not listed or yields nothing. Everything starts from the manifest
 * in the bundle file "Res": its list of bundle names decides what IsInAssetBundle accepts, and its
 * dependency lists are loaded alongside each bundle. Loaded bundles are tracked only through
 * Unity's list of loaded bundles, matched by name. LoadScene keeps the current map bundle and its
 * scene-object bundle in Map and SceneObj and unloads both before loading the next scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class AssetManager
{
    #region Field

    private static AssetBundleManifest _manifest;

    /// <summary>
    /// 所有AssetBundle的名字列表
    /// </summary>
    private static List<string> _allAssetBundle;

    /// <summary>
    /// 地图AssetBundle
    /// </summary>
    public static AssetBundle Map;

    /// <summary>
    /// 场景对象AssetBundle
    /// </summary>
    public static AssetBundle SceneObj;

    #endregion

    #region Property
    private static AssetBundleManifest Manifest
    {
        get
        {
            // The manifest is read once and cached. While the Res file is missing, it stays null,
            // every access checks the disk again, and all loads go to Resources.
            if(_manifest == null)
            {
                if (File.Exists(HotFix.LocalResPath + "/" + "Res"))
                {
                    AssetBundle ab = AssetBundle.LoadFromFile(HotFix.LocalResPath + "/" + "Res");
                    if (ab != null)
                    {
                        _manifest = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                    }
                }
            }
            return _manifest;
        }
    }


    private static List<string> AllAssetBundle
    {
        get
        {
            // The names are cached on first use; without a manifest this stays null, which makes
            // IsInAssetBundle return false.
            if (_allAssetBundle == null && Manifest != null)
            {
                _allAssetBundle = Manifest.GetAllAssetBundles().ToList();
            }
            return _allAssetBundle;
        }
    }

    #endregion

    #region Method
    private static T ResourceLoad<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    private static T[] ResourceLoadAll<T>(string path) where T : Object
    {
        return Resources.LoadAll<T>(path);
    }

    /// <summary>
    /// Tries three sources in order: the named bundle, then a bundle named after the lowercased
    /// file name, then Resources with the full path. Inside a bundle, the asset is looked up by
    /// file name only. Example: path "UI/Run" with no bundle name skips the first step, tries
    /// bundle "run" for asset "Run", then calls Resources.Load("UI/Run").
    /// </summary>
    public static T Load<T>(string path, string assestBundleName = "") where T : Object
    {
        T result = null;
        string assestBundleNameLow = assestBundleName.ToLowerInvariant();
        string fileName = GetFileNameByPath(path);

        if (IsInAssetBundle(assestBundleNameLow))
        {
            AssetBundle assetBundle = LoadAssetBundle(assestBundleNameLow);
            if (assetBundle != null)
            {
                result = assetBundle.LoadAsset<T>(fileName);
            }
        }

        //再试能否以path作为assestname
        if (result == null)
        {
            string assetBundleNamelow = fileName.ToLowerInvariant();
            if (IsInAssetBundle(assetBundleNamelow))
            {
                AssetBundle assetBundle = LoadAssetBundle(assetBundleNamelow);
                if (assetBundle != null)
                {
                    result = assetBundle.LoadAsset<T>(fileName);
                }
            }
            
        }
        return result ?? ResourceLoad<T>(path);
    }

    /// <summary>
    /// Uses the same fallback chain, starting from the given bundle, which is looked up again by
    /// its name through LoadAssetBundle.
    /// </summary>
    public static T Load<T>(string path, AssetBundle assetBundle) where T : Object
    {
        T result = null;
        string fileName = GetFileNameByPath(path);


        if (assetBundle != null)
        {
            AssetBundle ab = LoadAssetBundle(assetBundle.name);
            if (ab != null)
            {
                result = ab.LoadAsset<T>(fileName);
            }
        }

        //再试能否以path作为assestname
        if (result == null)
        {
            string assetBundleNamelow = fileName.ToLowerInvariant();
            if (IsInAssetBundle(assetBundleNamelow))
            {
                AssetBundle ab = LoadAssetBundle(assetBundleNamelow);
                if (ab != null)
                {
                    result = ab.LoadAsset<T>(fileName);
                }
            }

        }
        return result ?? ResourceLoad<T>(path);
    }

    /// <summary>
    /// Loads every asset of type T from the bundle named after the lowercased last path segment; if
    /// there is none, it loads all assets of type T under the Resources path.
    /// </summary>
    public static T[] LoadAll<T>(string path, string assestBundleName = "") where T : Object
    {
        T[] result = null;
        string fileName = GetFileNameByPath(path);
        string assetBundleNamelow = fileName.ToLowerInvariant();
        if (IsInAssetBundle(assetBundleNamelow))
        {
            AssetBundle assetBundle = LoadAssetBundle(assetBundleNamelow);
            if (assetBundle != null)
            {
                result = assetBundle.LoadAllAssets<T>();
            }
        }
        return result ?? ResourceLoadAll<T>(path);
    }

    /// <summary>
    /// 检查是否在AssetBundle中
    /// </summary>
    /// <param name="assestBundleName"></param>
    /// <returns></returns>
    private static bool IsInAssetBundle(string assestBundleName)
    {
        // Empty names never match. Matching is exact and case-sensitive against the manifest list,
        // which is why the callers lowercase names first.
        if (assestBundleName == string.Empty)
        {
            return false;
        }
        if (AllAssetBundle != null)
        {
            string assetbundle = AllAssetBundle.Find((a) => { return a.Equals(assestBundleName); });
            return (assetbundle != null);
        }
        return false;
    }

    /// <summary>
    /// 加载依赖关系
    /// </summary>
    /// <param name="assetBundle"></param>
    private static void LoadDependencies(AssetBundle assetBundle)
    {
        if (null != assetBundle)
        {
            // Dependencies are loaded from their files without being kept; they stay in Unity's
            // loaded list, where IsLoad finds them, so each is read from disk only once.
            string[] allDependencies = Manifest.GetAllDependencies(assetBundle.name);
            foreach (string dependency in allDependencies)
            {
                if (!IsLoad(dependency))
                {
                    AssetBundle.LoadFromFile(HotFix.LocalResPath + "/" + dependency);
                    Debug.Log("<color=green>" + "加载依赖" + dependency+"</color>");
                }
            }
        }
    }

    /// <summary>
    /// Works like the overload above but takes a name; an empty name loads nothing.
    /// </summary>
    private static void LoadDependencies(string assetBundleName)
    {
        if (assetBundleName != string.Empty)
        {
            string[] allDependencies = Manifest.GetAllDependencies(assetBundleName);
            foreach (string dependency in allDependencies)
            {
                if (!IsLoad(dependency))
                {
                    AssetBundle.LoadFromFile(HotFix.LocalResPath  + "/"  + dependency);
                    Debug.Log("<color=green>" + "加载依赖" + dependency + "</color>");
                }
            }
        }
    }

    /// <summary>
    /// 加载AssetBundle文件
    /// </summary>
    /// <param name="assetBundleName"></param>
    public static AssetBundle LoadAssetBundle(string assetBundleName)
    {
        // An already-loaded bundle is returned instead of reading its file again.
        if (IsLoad(assetBundleName))
        {
            return GetAlreadyLoadAssetBundle(assetBundleName);
        }

        // A missing file or a failed load logs an error and returns null, which sends Load on to
        // its next source.
        if (File.Exists(HotFix.LocalResPath + "/" + assetBundleName))
        {
            AssetBundle ab = AssetBundle.LoadFromFile(HotFix.LocalResPath + "/" + assetBundleName);
            if (null == ab)
            {
                Debug.LogError("LoadAssetBundleNull：" + assetBundleName);
                return null;
            }
            //加载AssetBundle时会自动加载依赖关系
            LoadDependencies(ab);
            return ab;
        }
        Debug.LogError("AssetBundle不存在：" + assetBundleName);
        return null;
    }

    private static bool IsLoad(string assetBundleName)
    {
        // Loaded bundles are compared by name using exact string equality.
        IList<AssetBundle> allLoadedAssetBundles = AssetBundle.GetAllLoadedAssetBundles() as IList<AssetBundle> ??
                                                   AssetBundle.GetAllLoadedAssetBundles().ToList();
        if (allLoadedAssetBundles.Any(b => b.name == assetBundleName))
        {
            Debug.Log("<color=green>" + "已经加载过：" + assetBundleName + "</color>");
            return true;
        }
        return false;
    }

    private static AssetBundle GetAlreadyLoadAssetBundle(string assetBundleName)
    {
        IList<AssetBundle> allLoadedAssetBundles = AssetBundle.GetAllLoadedAssetBundles() as IList<AssetBundle> ??
                                                   AssetBundle.GetAllLoadedAssetBundles().ToList();
        foreach (AssetBundle bundle in allLoadedAssetBundles)
        {
            if (bundle.name == assetBundleName)
                return bundle;
        }
        return null;
    }

    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
    {
        // Unload(true) also destroys objects loaded from the previous map bundles, so nothing from
        // the last scene may still be in use.
        if (Map != null)
        {
            Map.Unload(true);
        }
        Map = null;

        if (SceneObj != null)
        {
            SceneObj.Unload(true);
        }
        SceneObj = null;

        //场景序列化地图加载
        string assestBundleNameLow = sceneName.ToLowerInvariant();
        // The lowercased scene name is looked up as a bundle. Example: "Town" loads bundle "town"
        // and, if that is a scene bundle, also "town_sceneobj" when it is listed. Every branch
        // ends with SceneManager.LoadScene; loading the bundle first lets the scene come from it,
        // and otherwise the scene must be in the build settings.
        if (IsInAssetBundle(assestBundleNameLow))
        {
            Map = LoadAssetBundle(assestBundleNameLow);
            if (Map != null && Map.isStreamedSceneAssetBundle)
            {
                //场景中的对象资源
                if (IsInAssetBundle(assestBundleNameLow + "_" + "sceneobj"))
                {
                    SceneObj = LoadAssetBundle(assestBundleNameLow + "_" + "sceneobj");
                }

                SceneManager.LoadScene(sceneName, mode);
            }
            else
            {
                SceneManager.LoadScene(sceneName, mode);
            }
        }
        else
        {
            SceneManager.LoadScene(sceneName, mode);
        }
    }

    /// <summary>
    /// 得到所有json文件,放在单独的jsonfile包里
    /// </summary>
    /// <returns></returns>
    public static string[] GetAllJsonFile()
    {
        // Returns the asset names of the "jsonfile" bundle with the "assets/resources/" prefix
        // removed, so "assets/resources/config/a.json" becomes "config/a.json". It returns null
        // when there is no manifest or no such bundle.
        if (Manifest != null)
        {
            string[] allAssetBundles = Manifest.GetAllAssetBundles();
            foreach (string bundleName in allAssetBundles)
            {
                if (bundleName.Equals("jsonfile"))
                {
                    AssetBundle assetBundle = LoadAssetBundle(bundleName);
                    if (assetBundle != null)
                    {
                        return assetBundle.GetAllAssetNames().Select(a => a.Replace("assets/resources/", string.Empty)).ToArray();
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 得到所有HigherFrequency下使用的json文件
    /// </summary>
    /// <returns></returns>
    public static string[] GetAllHigherFrequencyJsonFileUsed()
    {
        // Works the same way as GetAllJsonFile, but for the "higherfrequencyjsonfile" bundle.
        if (Manifest != null)
        {
            string[] allAssetBundles = Manifest.GetAllAssetBundles();
            foreach (string bundleName in allAssetBundles)
            {
                if (bundleName.Equals("higherfrequencyjsonfile"))
                {
                    AssetBundle assetBundle = LoadAssetBundle(bundleName);
                    if (assetBundle != null)
                    {
                        return assetBundle.GetAllAssetNames().Select(a => a.Replace("assets/resources/", string.Empty)).ToArray();
                    }
                }
            }
        }
        return null;
    }
    private static string GetFileNameByPath(string path)
    {
        // Takes the text after the last '/'; with no slash, LastIndexOf gives -1, so the whole
        // path is returned.
        return path.Substring(path.LastIndexOf("/", StringComparison.Ordinal) + 1);
    }

    /// <summary>
    /// 释放AssetBundle
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="unloadAllLoadObject"></param>
    public static void Unload(string assetBundleName, bool unloadAllLoadObject)
    {
        // Only a currently loaded bundle is unloaded, and unloadAllLoadObject set to true also
        // destroys the objects loaded from it. An unknown name does nothing.
        AssetBundle assetBundle = GetAlreadyLoadAssetBundle(assetBundleName);
        if (assetBundle != null)
        {
            assetBundle.Unload(unloadAllLoadObject);
        }
        assetBundle = null;
    }
    #endregion
}
