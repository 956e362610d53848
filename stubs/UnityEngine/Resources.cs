// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Resources and the asset types.
// Data (TextAsset, or a ScriptableObject's fields as JSON) comes from the files under src/Resources; art is a blank
// placeholder named after its path; a prefab is a blank object made on first look-up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static Dictionary<string, Type> s_Placeholders;

        static string FindFile(string path)
        {
            string dir = Path.Combine(EngineHost.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
                return null;
            string file = Path.GetFileName(path);
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == file || Path.GetFileName(f) == file)
                    return f;
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            Type type = systemTypeInstance != typeof(Object) ? systemTypeInstance : file != null ? TypeOfFile(file) : PlaceholderType(path);
            // One asset a path and type, however it is asked for (Load(path) and Load<T>(path) alike).
            string key = type.FullName + ":" + path;
            Object obj;
            if (s_Loaded.TryGetValue(key, out obj) && obj)
                return obj;
            if (type == typeof(TextAsset))
            {
                if (file == null)
                    return null;
                obj = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            else if (file != null && typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // A data asset of the game: its public fields, as JSON.
                obj = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, new JsonSerializerOptions { IncludeFields = true });
                obj.name = Path.GetFileNameWithoutExtension(file);
            }
            else
                obj = Blank(type, Path.GetFileName(path));
            s_Loaded[key] = obj;
            return obj;
        }

        /// <summary>The asset type of a file under Resources, by its extension.</summary>
        static Type TypeOfFile(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
                case ".mat": return typeof(Material);
                case ".png": case ".jpg": return typeof(Texture2D);
                case ".prefab": return typeof(GameObject);
                default: return typeof(TextAsset);
            }
        }

        /// <summary>The type of art the game ships at a path with no file here: Placeholders.txt lists it ("path TAB
        /// type"); anything else is a prefab.</summary>
        static Type PlaceholderType(string path)
        {
            if (s_Placeholders == null)
            {
                s_Placeholders = new Dictionary<string, Type>();
                string list = Path.Combine(EngineHost.ResourcesPath, "Placeholders.txt");
                if (File.Exists(list))
                    foreach (string line in File.ReadAllLines(list))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length == 2 && !line.StartsWith("#"))
                            s_Placeholders[p[0]] = typeof(Object).Assembly.GetType("UnityEngine." + p[1]);
                    }
            }
            Type type;
            return s_Placeholders.TryGetValue(path, out type) && type != null ? type : typeof(GameObject);
        }

        /// <summary>The placeholders that Placeholders.txt lists under the path (a folder, or a sheet of sprites), in
        /// its order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            PlaceholderType(path);
            List<T> all = new List<T>();
            foreach (KeyValuePair<string, Type> p in s_Placeholders)
                if (p.Key.StartsWith(path + "/") && p.Value != null && typeof(T).IsAssignableFrom(p.Value))
                    all.Add((T)Load(p.Key, p.Value));
            return all.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs at once, so the request is already done when returned, while Unity
            // finishes it over later frames.
            ResourceRequest r = new ResourceRequest { asset = Load(path, type) };
            r.Complete();
            return r;
        }

        /// <summary>
        /// Does nothing: the asset stays cached, and the next Load returns the same object.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>A blank asset of the type: a prefab object (not in any scene) or an empty piece of art.</summary>
        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                bool was = EngineHost.s_CreatingAsset;
                EngineHost.s_CreatingAsset = true;
                try
                {
                    GameObject go = new GameObject(name);
                    if (type == typeof(GameObject))
                        return go;
                    return go.GetComponent(type);
                }
                finally
                {
                    EngineHost.s_CreatingAsset = was;
                }
            }
            if (type == typeof(TextAsset))
                return new TextAsset("") { name = name };
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                return null;
            Object o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }

        /// <summary>
        /// pixelsPerUnit is ignored, so the bounds come out in pixels rather than in units as in
        /// Unity.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public class Material : Object
    {
        public Material() { }

        public Material(Shader shader) { this.shader = shader; }

        /// <summary>
        /// Copies only the shader and color, while Unity's copy takes every property, including
        /// textures and floats.
        /// </summary>
        public Material(Material source) { shader = source.shader; color = source.color; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; }

        /// <summary>
        /// Only _Color is stored, and GetColor ignores the name, unlike Unity's per-property
        /// colors.
        /// </summary>
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
        public Color GetColor(string name) { return color; }
        readonly System.Collections.Generic.Dictionary<string, float> m_Floats = new System.Collections.Generic.Dictionary<string, float>();
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTexture(string name, Texture value) { mainTexture = value; }
        public Texture GetTexture(string name) { return mainTexture; }
        /// <summary>
        /// Always true, whereas Unity checks the shader for the property.
        /// </summary>
        public bool HasProperty(string name) { return true; }

        Dictionary<string, Vector4> m_Vectors;

        public void SetVector(string name, Vector4 value)
        {
            if (m_Vectors == null)
                m_Vectors = new Dictionary<string, Vector4>();
            m_Vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return m_Vectors != null && m_Vectors.TryGetValue(name, out v) ? v : Vector4.zero;
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Gives a new shader for any name, where Unity returns null for one it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public sealed class Font : Object { }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y && min.z <= other.max.z && max.z >= other.min.z;
        }
    }
}

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public Texture2D() { }

        /// <summary>
        /// Decodes nothing and leaves the size as it was, while Unity decodes PNG or JPG data and
        /// resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }

        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>
        /// An empty array, unlike Unity, which gives the texture as PNG bytes.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }

        public bool UnloadAudioData() { return true; }
    }
}
