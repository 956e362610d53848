// Stand-in for the Unity engine (no renderer, physics, sound or scene files): UIVertex and VertexHelper, the mesh
// that a graphic's mesh effects modify (kept as lists; no mesh is uploaded).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero,
            uv1 = Vector2.zero,
            uv2 = Vector2.zero,
            uv3 = Vector2.zero
        };
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }

        public int currentVertCount { get { return m_Verts.Count; } }

        public int currentIndexCount { get { return m_Indices.Count; } }

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void Dispose() { Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }

        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, normal = normal, tangent = tangent });
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            AddVert(position, color, uv0, Vector2.zero, UIVertex.simpleVert.normal, UIVertex.simpleVert.tangent);
        }

        public void AddVert(UIVertex v) { m_Verts.Add(v); }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        /// <summary>Adds four vertices and the two triangles of their quad.</summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++)
                AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = currentVertCount;
            // Unity skips a null vertex list and appends the indices exactly as given; here
            // AddRange throws on a null list, and each index is shifted by the vertex count held
            // before the call.
            m_Verts.AddRange(verts);
            if (indices != null)
                foreach (int i in indices)
                    m_Indices.Add(start + i);
        }

        /// <summary>Adds a triangle list: every three vertices make one triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null)
                return;
            int start = currentVertCount;
            m_Verts.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3)
                AddTriangle(start + i, start + i + 1, start + i + 2);
        }

        /// <summary>Fills the list with the triangle list: three vertices per triangle, in index order.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null)
                return;
            stream.Clear();
            foreach (int i in m_Indices)
                stream.Add(m_Verts[i]);
        }
    }
}
