// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Canvas and CanvasGroup. Nothing is
// drawn; a canvas's scale factor comes from its CanvasScaler, and a CanvasGroup gates its children's controls.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        float m_ScaleFactor = 1f;

        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        public float planeDistance { get; set; } = 100f;

        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.gameObject.FindComponent(typeof(Canvas)) != null)
                        return false;
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = (Canvas)t.gameObject.FindComponent(typeof(Canvas));
                    if (c != null)
                        root = c;
                }
                return root;
            }
        }

        /// <summary>The UI scale: an enabled CanvasScaler beside a root canvas decides it, as it does each frame in Unity.</summary>
        public float scaleFactor
        {
            get
            {
                UI.CanvasScaler scaler = (UI.CanvasScaler)gameObject.FindComponent(typeof(UI.CanvasScaler));
                if (scaler != null && scaler.enabled && isRootCanvas)
                    return scaler.ComputeScaleFactor(m_ScaleFactor);
                return m_ScaleFactor;
            }
            set { m_ScaleFactor = value; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
