// Stand-in for the Unity engine: the UI event system, pointer events, handler interfaces and EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>The last one enabled is current; StandIn's input commands drive it.</summary>
    public class EventSystem : MonoBehaviour
    {
        /// <summary>True while the current pointer interaction began on a UI object (StandIn.Tap/Down).</summary>
        internal static bool overUI;
        GameObject selected;

        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject => selected;
        public void SetSelectedGameObject(GameObject selected) => this.selected = selected;
        public bool IsPointerOverGameObject() => overUI;
        /// <summary>
        /// The pointer id is ignored, so every pointer shares the one flag, unlike Unity, which
        /// checks the given pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => overUI;

        void OnEnable()
        {
            current = this;
        }
    }

    public class BaseEventData
    {
        readonly EventSystem system;

        public BaseEventData(EventSystem eventSystem)
        {
            system = eventSystem;
        }

        public GameObject selectedObject => system?.currentSelectedGameObject;
        /// <summary>
        /// Does nothing here, whereas Unity marks the event as used.
        /// </summary>
        public void Use() { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerPress;
        public bool eligibleForClick;
        public int pointerId;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);

        /// <summary>Sends the event to each active, enabled handler on the target; what they throw is logged.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool handled = false;
            foreach (Component c in target.components.ToArray())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    handled = true;
                    StandIn.Guard(() => functor(handler, eventData));
                }
            }
            return handled;
        }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag }

    /// <summary>Passes each pointer event to the entries listening for it.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData) => Fire(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Fire(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Fire(EventTriggerType.PointerClick, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Fire(EventTriggerType.Drag, eventData);

        void Fire(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id)
                {
                    e.callback.Invoke(eventData);
                }
            }
        }
    }
}
