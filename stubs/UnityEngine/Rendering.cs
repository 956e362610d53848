// Stand-in for the Unity engine (no renderer, physics, sound or scene files): renderers, TextMesh, RenderTexture.
// Nothing is drawn; renderers keep their materials as Unity hands them out, so that scripts can swap and read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials;
        readonly List<Material> m_Instances = new List<Material>();

        public bool enabled { get; set; } = true;

        // A renderer as a scene or prefab holds it has one material.
        Material[] Shared
        {
            get
            {
                if (m_Materials == null)
                    m_Materials = new[] { new Material { name = "Default-Material" } };
                return m_Materials;
            }
        }

        public Material sharedMaterial
        {
            get { return Shared.Length > 0 ? Shared[0] : null; }
            set
            {
                if (Shared.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>This renderer's own copy of the first material, made on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (Shared.Length == 0 || Shared[0] == null)
                    return null;
                return Instance(0);
            }
            set { sharedMaterial = value; }
        }

        /// <summary>This renderer's own copies of all its materials.</summary>
        public Material[] materials
        {
            get
            {
                Material[] list = new Material[Shared.Length];
                for (int i = 0; i < list.Length; i++)
                    list[i] = Shared[i] != null ? Instance(i) : null;
                return list;
            }
            set { sharedMaterials = value; }
        }

        Material Instance(int index)
        {
            Material m = m_Materials[index];
            if (m_Instances.Contains(m))
                return m;
            Material copy = new Material(m) { name = m.name + " (Instance)" };
            m_Instances.Add(copy);
            m_Materials[index] = copy;
            return copy;
        }

        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public bool Create() { return true; }

        public void Release() { }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9 }
}
