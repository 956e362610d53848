// Stand-in for the Unity engine (no renderer, physics, sound or scene files): CanvasScaler, which gives its canvas
// the scale factor for the current Screen size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] float m_MatchWidthOrHeight;

        protected CanvasScaler() { }

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;

        public float scaleFactor { get; set; } = 1f;

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;

        /// <summary>0 matches the width, 1 the height (blended in log space between).</summary>
        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = Mathf.Clamp01(value); }
        }

        public float referencePixelsPerUnit { get; set; } = 100f;

        internal float ComputeScaleFactor(float fallback)
        {
            if (uiScaleMode == ScaleMode.ConstantPixelSize)
                return scaleFactor;
            // ConstantPhysicalSize gives the canvas's own factor here, whereas Unity works it out
            // from the screen's DPI.
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0f || referenceResolution.y <= 0f)
                return fallback;
            float w = Screen.width / referenceResolution.x;
            float h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand:
                    return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink:
                    return Mathf.Max(w, h);
                default:
                    float logW = Mathf.Log(w, 2f);
                    float logH = Mathf.Log(h, 2f);
                    return Mathf.Pow(2f, Mathf.Lerp(logW, logH, m_MatchWidthOrHeight));
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        protected GraphicRaycaster() { }

        public bool ignoreReversedGraphics { get; set; } = true;

        public BlockingObjects blockingObjects { get; set; } = BlockingObjects.None;
    }
}
