// Stand-in for the Unity engine (no renderer, physics, sound or scene files): EventSystem. It keeps the selected
// object; there is no input module or raycast, so pointer events come from the host through ExecuteEvents.
// EventSystem.current, looked up where no scene holds one, is a blank one made then (as a scene would hold it).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        GameObject m_CurrentSelected;
        bool m_SelectionGuard;

        protected EventSystem() { }

        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null || s.gameObject == null);
                if (s_Systems.Count == 0)
                {
                    EventSystem es = new GameObject("EventSystem").AddComponent<EventSystem>();
                    if (!s_Systems.Contains(es))
                        s_Systems.Insert(0, es);
                }
                return s_Systems[0];
            }
            set
            {
                s_Systems.Remove(value);
                if (value != null)
                    s_Systems.Insert(0, value);
            }
        }

        public bool sendNavigationEvents { get; set; } = true;

        public int pixelDragThreshold { get; set; } = 10;

        public GameObject firstSelectedGameObject { get; set; }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public bool alreadySelecting { get { return m_SelectionGuard; } }

        protected override void OnEnable()
        {
            if (!s_Systems.Contains(this))
                s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        /// <summary>Deselects the old object and selects the new one, sending OnDeselect/OnSelect to their handlers.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                    return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        /// <summary>No raycasts run here, so the pointer is over no UI object.</summary>
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}
