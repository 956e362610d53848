// Stand-in for the Unity engine (no renderer, physics, sound or scene files): AssetBundle and AssetBundleManifest.
// The stand-in's bundle format is a zip archive; each entry is one asset, its entry name the asset's path
// ("assets/resources/config/items.json", or just "items.json"). LoadAsset finds an asset by that path or by its file
// name, with or without the extension, ignoring case. A TextAsset reads the entry's bytes; art (Sprite, Texture2D,
// AudioClip, ...) is a blank placeholder named after the asset and a GameObject a blank prefab, as Resources gives.
// The extension tells which types an entry holds (.txt/.json/.bytes... text, .png/.jpg... images, .prefab
// prefabs, ...; an unknown or missing extension fits any type); an entry "*.unity" makes a scene bundle.
// The manifest is the entry "AssetBundleManifest" of the manifest bundle (the one named after the output folder,
// "Res" here): plain UTF-8 text, one bundle a line, "name" or "name: dep1 dep2" (its direct dependencies,
// separated by spaces); empty lines and lines starting with '#' are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        readonly List<string> m_Names = new List<string>();
        readonly List<byte[]> m_Data = new List<byte[]>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        enum Kind { Any, Text, Image, Audio, Prefab, Material, Font, Shader, Scene, Manifest }

        AssetBundle() { }

        public bool isStreamedSceneAssetBundle
        {
            get
            {
                foreach (string n in m_Names)
                    if (KindOf(n) == Kind.Scene)
                        return true;
                return false;
            }
        }

        /// <summary>Reads the bundle file; null (with an error logged) if it is missing, unreadable or already loaded.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            byte[] data;
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string name = Path.GetFileName(path);
            foreach (AssetBundle b in s_Loaded)
            {
                if (b.name == name)
                {
                    Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            }
            AssetBundle bundle = new AssetBundle { name = name };
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/") || e.FullName.EndsWith("\\"))
                            continue;
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = e.Open())
                            s.CopyTo(ms);
                        bundle.m_Names.Add(e.FullName.Replace('\\', '/'));
                        bundle.m_Data.Add(ms.ToArray());
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + path + "'.");
                return null;
            }
            s_Loaded.Add(bundle);
            return bundle;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return new List<AssetBundle>(s_Loaded); }

        /// <summary>Drops every loaded bundle (EngineHost.Reset: a fresh player).</summary>
        internal static void ResetLoaded() { s_Loaded.Clear(); }

        /// <summary>The assets' paths in lower case, as Unity lists them.</summary>
        public string[] GetAllAssetNames()
        {
            string[] names = new string[m_Names.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = m_Names[i].ToLowerInvariant();
            return names;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            int index = Find(name, typeof(T));
            return index < 0 ? null : (T)Make(index, typeof(T));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> list = new List<T>();
            for (int i = 0; i < m_Names.Count; i++)
            {
                if (!Fits(KindOf(m_Names[i]), typeof(T)))
                    continue;
                T asset = Make(i, typeof(T)) as T;
                if (asset != null)
                    list.Add(asset);
            }
            return list.ToArray();
        }

        /// <summary>Unloads the bundle; with true the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Assets.Values)
                    DestroyImmediate(o);
            m_Assets.Clear();
            m_Names.Clear();
            m_Data.Clear();
            DestroyNow();
        }

        /// <summary>The entry called so (full path, or file name with or without extension, any case); one whose
        /// kind fits the type comes first.</summary>
        int Find(string name, Type type)
        {
            if (string.IsNullOrEmpty(name))
                return -1;
            string n = name.Replace('\\', '/');
            int any = -1;
            for (int i = 0; i < m_Names.Count; i++)
            {
                string full = m_Names[i];
                string file = Path.GetFileName(full);
                if (!Same(full, n) && !Same(Strip(full), n) && !Same(file, n) && !Same(Path.GetFileNameWithoutExtension(file), n))
                    continue;
                Kind kind = KindOf(full);
                if (kind == Kind.Scene)
                    continue;
                if (Fits(kind, type))
                    return i;
                if (any < 0)
                    any = i;
            }
            return any;
        }

        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        static string Strip(string path)
        {
            string ext = Path.GetExtension(path);
            return path.Substring(0, path.Length - ext.Length);
        }

        /// <summary>The asset of the entry as the type; loaded once while the bundle stays loaded.</summary>
        Object Make(int index, Type type)
        {
            string full = m_Names[index];
            Kind kind = KindOf(full);
            if (type == typeof(Object))
                type = DefaultType(kind);
            string key = index + ":" + type.FullName;
            Object obj;
            if (m_Assets.TryGetValue(key, out obj) && obj)
                return obj;
            string assetName = Path.GetFileNameWithoutExtension(full);
            if (type == typeof(AssetBundleManifest))
                obj = AssetBundleManifest.Parse(Encoding.UTF8.GetString(m_Data[index]));
            else if (type == typeof(TextAsset))
                obj = new TextAsset(m_Data[index]);
            else
                obj = Resources.Blank(type, assetName);
            if (obj == null)
                return null;
            obj.name = assetName;
            m_Assets[key] = obj;
            return obj;
        }

        static Kind KindOf(string path)
        {
            string file = Path.GetFileName(path);
            if (Same(file, "AssetBundleManifest"))
                return Kind.Manifest;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": case ".json": case ".bytes": case ".xml": case ".csv": case ".html": case ".htm": case ".yaml": case ".fnt": case ".lua":
                    return Kind.Text;
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif": case ".tif": case ".tiff": case ".exr":
                    return Kind.Image;
                case ".mp3": case ".ogg": case ".wav": case ".aif": case ".aiff":
                    return Kind.Audio;
                case ".prefab": case ".fbx": case ".obj":
                    return Kind.Prefab;
                case ".mat":
                    return Kind.Material;
                case ".ttf": case ".otf":
                    return Kind.Font;
                case ".shader":
                    return Kind.Shader;
                case ".unity":
                    return Kind.Scene;
                default:
                    return Kind.Any;
            }
        }

        static bool Fits(Kind kind, Type type)
        {
            if (kind == Kind.Scene)
                return false;
            if (type == typeof(Object) || kind == Kind.Any)
                return true;
            if (type == typeof(AssetBundleManifest))
                return kind == Kind.Manifest;
            if (type == typeof(TextAsset))
                return kind == Kind.Text;
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
                return kind == Kind.Image;
            if (type == typeof(AudioClip))
                return kind == Kind.Audio;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return kind == Kind.Prefab;
            if (type == typeof(Material))
                return kind == Kind.Material;
            if (type == typeof(Font))
                return kind == Kind.Font;
            if (type == typeof(Shader))
                return kind == Kind.Shader;
            return kind != Kind.Manifest;
        }

        static Type DefaultType(Kind kind)
        {
            switch (kind)
            {
                case Kind.Manifest: return typeof(AssetBundleManifest);
                case Kind.Image: return typeof(Texture2D);
                case Kind.Audio: return typeof(AudioClip);
                case Kind.Prefab: return typeof(GameObject);
                case Kind.Material: return typeof(Material);
                case Kind.Font: return typeof(Font);
                case Kind.Shader: return typeof(Shader);
                default: return typeof(TextAsset);
            }
        }
    }

    /// <summary>The bundles' names and dependencies, read from the manifest bundle's text entry (format: see the top).</summary>
    public sealed class AssetBundleManifest : Object
    {
        readonly List<string> m_Bundles = new List<string>();
        readonly Dictionary<string, string[]> m_Direct = new Dictionary<string, string[]>();

        AssetBundleManifest() { }

        internal static AssetBundleManifest Parse(string text)
        {
            AssetBundleManifest m = new AssetBundleManifest();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                int colon = line.IndexOf(':');
                string bundle = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                string[] deps = colon < 0 ? new string[0]
                    : line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (!m.m_Direct.ContainsKey(bundle))
                    m.m_Bundles.Add(bundle);
                m.m_Direct[bundle] = deps;
            }
            return m;
        }

        public string[] GetAllAssetBundles() { return m_Bundles.ToArray(); }

        /// <summary>Every bundle the named one needs, directly or through others; empty for an unknown name.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> all = new List<string>();
            Stack<string> todo = new Stack<string>();
            todo.Push(assetBundleName);
            while (todo.Count > 0)
            {
                string[] deps;
                if (!m_Direct.TryGetValue(todo.Pop(), out deps))
                    continue;
                foreach (string d in deps)
                {
                    if (d == assetBundleName || all.Contains(d))
                        continue;
                    all.Add(d);
                    todo.Push(d);
                }
            }
            return all.ToArray();
        }
    }
}
