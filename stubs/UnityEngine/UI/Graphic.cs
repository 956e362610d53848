// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Graphic and MaskableGraphic.
// Nothing is drawn: a graphic keeps its state (colour, material) so that scripts' results can be read.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        static Material s_DefaultMaterial;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultMaterial == null)
                    s_DefaultMaterial = new Material { name = "Default UI Material" };
                return s_DefaultMaterial;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                    return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// Unity queues the graphic for a layout or canvas rebuild in these calls. In this stub all
        /// three are empty, so SetAllDirty and the colour and material setters only store the new
        /// value.
        /// </summary>
        public virtual void SetLayoutDirty() { }

        public virtual void SetVerticesDirty() { }

        public virtual void SetMaterialDirty() { }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
