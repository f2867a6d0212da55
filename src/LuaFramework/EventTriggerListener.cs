/*
 * EventTrigger subclass that exposes four pointer events as assignable delegates. Get returns the
 * object's one listener, adding it only when missing, and each override passes the object and the
 * event data to its delegate when one is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LuaFramework {
    /// <summary>
    /// Turns an object's pointer events into C# events.
    /// </summary>
    public class EventTriggerListener : EventTrigger {
        public delegate void VoidDelegate(GameObject go, PointerEventData eventData);
        public VoidDelegate onPointerClick;
        public VoidDelegate onBeginDrag;
        public VoidDelegate onDrag;
        public VoidDelegate onEndDrag;

        /// <summary>
        /// Reusing an existing listener means repeated calls do not stack components and keep
        /// delegates assigned earlier.
        /// </summary>
        public static EventTriggerListener Get(GameObject go) {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null) listener = go.AddComponent<EventTriggerListener>();
            return listener;
        }

        /// <summary>
        /// The base handler is not called, so entries for these four events in the inherited
        /// triggers list do not run, and an unset delegate means the event is ignored.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData) {
            if (onPointerClick != null) onPointerClick(gameObject, eventData);
        }

        public override void OnBeginDrag(PointerEventData eventData) {
            if (onBeginDrag != null) onBeginDrag(gameObject, eventData);
        }

        public override void OnDrag(PointerEventData eventData) {
            if (onDrag != null) onDrag(gameObject, eventData);
        }

        public override void OnEndDrag(PointerEventData eventData) {
            if (onEndDrag != null) onEndDrag(gameObject, eventData);
        }
    }
}
