// Stand-in for the Unity engine (no renderer, physics, sound or scene files): the layout components. They keep
// their settings for scripts to read; only VerticalLayoutGroup places its children (their positions, not sizes).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }

        /// <summary>
        /// In Unity these two are abstract, and each layout group sets its children's sizes and
        /// positions in them. In this stub they are empty, so a HorizontalLayoutGroup or
        /// GridLayoutGroup never moves or resizes its children.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }

        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public bool childForceExpandWidth
        {
            get { return m_ChildForceExpandWidth; }
            set { m_ChildForceExpandWidth = value; }
        }

        public bool childForceExpandHeight
        {
            get { return m_ChildForceExpandHeight; }
            set { m_ChildForceExpandHeight = value; }
        }

        public bool childControlWidth
        {
            get { return m_ChildControlWidth; }
            set { m_ChildControlWidth = value; }
        }

        public bool childControlHeight
        {
            get { return m_ChildControlHeight; }
            set { m_ChildControlHeight = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup() { }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup() { }

        /// <summary>The layout pass, each frame before the coroutines run: the active children that are not being
        /// destroyed, one under the other, spacing apart, in the row of the rectangle that the alignment names.</summary>
        void Update()
        {
            System.Collections.Generic.List<RectTransform> children = new System.Collections.Generic.List<RectTransform>();
            float total = -spacing;
            foreach (Transform t in transform)
            {
                RectTransform r = t as RectTransform;
                // In Unity the vertical group also applies padding, the control and force-expand
                // flags and LayoutElement settings. This pass keeps each child's size and only
                // moves it, and it does not check ignoreLayout.
                if (r != null && t.gameObject.activeSelf && !EngineHost.IsDestroyQueued(t.gameObject))
                {
                    children.Add(r);
                    total += r.sizeDelta.y + spacing;
                }
            }
            Rect area = ((RectTransform)transform).rect;
            // The alignment's row is its enum value divided by 3 (Upper 0, Middle 1, Lower 2), so
            // the leftover height goes none, half or all above the stack. Example: a 300-high rect
            // holding two 50-high children with spacing 10 gives total = -10 + 60 + 60 = 110; for
            // MiddleCenter, y = yMax - 190 / 2 = yMax - 95.
            float y = area.yMax - (area.height - total) * ((int)childAlignment / 3) / 2f;
            foreach (RectTransform r in children)
            {
                r.anchoredPosition = new Vector2(r.anchoredPosition.x, y - r.sizeDelta.y * (1f - r.pivot.y));
                y -= r.sizeDelta.y + spacing;
            }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }

        public enum Axis { Horizontal = 0, Vertical = 1 }

        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;
        [SerializeField] Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField] Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] int m_ConstraintCount = 2;

        protected GridLayoutGroup() { }

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public Corner startCorner
        {
            get { return m_StartCorner; }
            set { m_StartCorner = value; }
        }

        public Axis startAxis
        {
            get { return m_StartAxis; }
            set { m_StartAxis = value; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }

        /// <summary>At least 1.</summary>
        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        protected ContentSizeFitter() { }

        public FitMode horizontalFit
        {
            get { return m_HorizontalFit; }
            set { m_HorizontalFit = value; }
        }

        public FitMode verticalFit
        {
            get { return m_VerticalFit; }
            set { m_VerticalFit = value; }
        }

        /// <summary>No text metrics here: the size stays as it is.</summary>
        public virtual void SetLayoutHorizontal() { }

        public virtual void SetLayoutVertical() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        protected LayoutElement() { }

        public virtual bool ignoreLayout { get; set; }

        public virtual float minWidth { get; set; } = -1f;

        public virtual float minHeight { get; set; } = -1f;

        public virtual float preferredWidth { get; set; } = -1f;

        public virtual float preferredHeight { get; set; } = -1f;

        public virtual float flexibleWidth { get; set; } = -1f;

        public virtual float flexibleHeight { get; set; } = -1f;
    }

    public class LayoutRebuilder
    {
        /// <summary>No layout pass runs here: nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }

        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
