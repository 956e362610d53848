// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Mask and RectMask2D, kept as settings
// (nothing is drawn, so nothing is clipped).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        [SerializeField] bool m_ShowMaskGraphic = true;

        protected Mask() { }

        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set { m_ShowMaskGraphic = value; }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public Graphic graphic { get { return (Graphic)gameObject.FindComponent(typeof(Graphic)); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        protected RectMask2D() { }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
}
