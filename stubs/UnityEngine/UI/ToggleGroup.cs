// Stand-in for the Unity engine (no renderer, physics, sound or scene files): ToggleGroup, the set of active
// toggles of which at most one is on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;

        readonly List<Toggle> m_Toggles = new List<Toggle>();

        protected ToggleGroup() { }

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        /// <summary>Turns the group's other toggles off (raising their onValueChanged if sendCallback).</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // Unity throws an ArgumentException when the toggle is null or not registered in this
            // group; this stub turns the other toggles off for any toggle it is given.
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == toggle)
                    continue;
                if (sendCallback)
                    t.isOn = false;
                else
                    t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try
            {
                foreach (Toggle t in m_Toggles.ToArray())
                {
                    if (sendCallback)
                        t.isOn = false;
                    else
                        t.SetIsOnWithoutNotify(false);
                }
            }
            finally
            {
                m_AllowSwitchOff = old;
            }
        }
    }
}
