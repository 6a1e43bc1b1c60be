// Stand-in for uGUI's UnityEngine.EventSystems.EventTrigger: a control's pointer-down and pointer-up listeners, as a scene
// file lists them; the host calls OnPointerDown/OnPointerUp when a finger presses the control and lifts.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerDown, PointerUp }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }

        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(eventData);
        }
    }
}
