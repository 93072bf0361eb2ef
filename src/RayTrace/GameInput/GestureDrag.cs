/*
 * Relays pointer drags and drag ends on its object to two UnityEvents, handing listeners the raw
 * PointerEventData.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Raytrace.GameInput
{
    /// <summary>
    /// Passes drags over the floor on to listeners (the camera).
    /// </summary>
    public class GestureDrag : MonoBehaviour, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Nested serializable subclass, so the pointer events can be serialized as fields.
        /// </summary>
        [Serializable]
        public class PointerEvent : UnityEvent<PointerEventData>
        {
        }

        public PointerEvent OnDragEvent = new PointerEvent();
        public PointerEvent OnDragEnd = new PointerEvent();

        public void OnDrag(PointerEventData eventData)
        {
            OnDragEvent.Invoke(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnDragEnd.Invoke(eventData);
        }
    }
}
