// Stand-in for Unity's ExecuteEvents (UnityEngine.EventSystems): sends an event to the handlers on a GameObject,
// or on the nearest GameObject up its hierarchy that handles it. Only active objects and enabled Behaviours
// receive events; a handler's exception is logged, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler =
            (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IPointerExitHandler> pointerExitHandler =
            (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler =
            (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler =
            (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler =
            (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IBeginDragHandler> beginDragHandler =
            (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IDragHandler> dragHandler =
            (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IEndDragHandler> endDragHandler =
            (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IDropHandler> dropHandler =
            (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<ISelectHandler> selectHandler =
            (h, d) => h.OnSelect(d);

        public static readonly EventFunction<IDeselectHandler> deselectHandler =
            (h, d) => h.OnDeselect(d);

        /// <summary>
        /// Unity's ExecuteEvents also has scrollHandler, updateSelectedHandler, moveHandler,
        /// initializePotentialDrag and cancelHandler. This stub has none of them, so those events
        /// can't be sent through it.
        /// </summary>
        public static readonly EventFunction<ISubmitHandler> submitHandler =
            (h, d) => h.OnSubmit(d);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (data != null && !(data is T))
            {
                throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
            }
            return data as T;
        }

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            List<T> found = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return found;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!(c is T))
                {
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                {
                    continue;
                }
                found.Add((T)(object)c);
            }
            return found;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                Component c = (Component)(object)handler;
                if (c == null)
                {
                    continue;
                }
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
