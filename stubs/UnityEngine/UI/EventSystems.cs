// Stand-in for UnityEngine.EventSystems (Unity engine): event data, EventSystem and EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        public bool used { get; private set; }
        public virtual void Use() { used = true; }
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        internal readonly EventSystem eventSystem;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem m_Current;

        public static EventSystem current
        {
            get { return m_Current ? m_Current : null; }
            set { m_Current = value; }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        /// <summary>
        /// Only the first enabled system becomes current, and disabling it does not clear it,
        /// unlike Unity, which drops a disabled system from current.
        /// </summary>
        void OnEnable()
        {
            if (!m_Current)
            {
                m_Current = this;
            }
        }
    }

    // The host raises entries with Raise (a tap: PointerDown then PointerUp).
    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers { get; set; } = new List<Entry>();

        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}
