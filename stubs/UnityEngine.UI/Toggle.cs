// Stand-in for uGUI's UnityEngine.UI.Toggle and ToggleGroup: setting isOn to a new value fires onValueChanged; a toggle turned on
// turns the other active toggles of its group off; without allowSwitchOff the last toggle on in a group stays on (and fires true).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        ToggleGroup m_Group;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value == m_IsOn) return;
                m_IsOn = value;
                // Only the toggle's own activity is checked here. Unity also requires the group
                // itself to be active and enabled, so in this stub an inactive ToggleGroup still
                // enforces its rules.
                if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn())))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (value == null) return;
                value.RegisterToggle(this);
                if (m_IsOn && IsActive()) value.NotifyToggleOn(this);
            }
        }
    }

    public class ToggleGroup : UnityEngine.EventSystems.UIBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        public bool AnyTogglesOn() { return Live().Exists(t => t.isOn); }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Live()) if (t != toggle && t.isOn) t.isOn = false;
        }

        List<Toggle> Live()
        {
            toggles.RemoveAll(t => t == null);
            return toggles.FindAll(t => t.IsActive());
        }
    }
}
