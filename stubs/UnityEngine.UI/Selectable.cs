// Stand-in for uGUI's UnityEngine.UI.Selectable, Button and InputField: state and events, no drawing or input of their own.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UnityEngine.EventSystems.UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A click as the player's touch makes it: only an interactable button on an active object reacts.
        public void Press() { if (interactable && IsActive()) onClick.Invoke(); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set { if ((value ?? "") == m_Text) return; m_Text = value ?? ""; onValueChanged.Invoke(m_Text); }
        }
    }
}
