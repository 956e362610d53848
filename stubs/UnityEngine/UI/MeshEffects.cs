// Stand-in for the Unity engine (no renderer, physics, sound or scene files): mesh effects (BaseMeshEffect, Shadow,
// Outline). ModifyMesh works on a VertexHelper's lists; no mesh is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected BaseMeshEffect() { }

        protected Graphic graphic { get { return (Graphic)gameObject.FindComponent(typeof(Graphic)); } }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        protected Shadow() { }

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            // Unity clamps each component of the distance to -600..600 and marks the graphic's
            // vertices dirty; this stub stores the vector exactly as given.
            set { m_EffectDistance = value; }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set { m_UseGraphicAlpha = value; }
        }

        /// <summary>Puts a copy of the triangles, offset by effectDistance and tinted effectColor, under the graphic's own.</summary>
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            List<UIVertex> result = new List<UIVertex>();
            AddCopies(verts, result);
            result.AddRange(verts);
            vh.Clear();
            vh.AddUIVertexTriangleStream(result);
        }

        internal virtual void AddCopies(List<UIVertex> verts, List<UIVertex> result)
        {
            ApplyShadow(verts, result, m_EffectDistance.x, m_EffectDistance.y);
        }

        internal void ApplyShadow(List<UIVertex> verts, List<UIVertex> result, float x, float y)
        {
            foreach (UIVertex v in verts)
            {
                UIVertex s = v;
                s.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                Color32 c = m_EffectColor;
                if (m_UseGraphicAlpha)
                    c.a = (byte)(c.a * v.color.a / 255);
                s.color = c;
                result.Add(s);
            }
        }
    }

    public class Outline : Shadow
    {
        protected Outline() { }

        internal override void AddCopies(List<UIVertex> verts, List<UIVertex> result)
        {
            ApplyShadow(verts, result, effectDistance.x, effectDistance.y);
            ApplyShadow(verts, result, effectDistance.x, -effectDistance.y);
            ApplyShadow(verts, result, -effectDistance.x, effectDistance.y);
            ApplyShadow(verts, result, -effectDistance.x, -effectDistance.y);
        }
    }
}
