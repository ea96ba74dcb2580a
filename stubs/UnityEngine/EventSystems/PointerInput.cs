// Stands in for the user's mouse as Unity's StandaloneInputModule turns it into events (UnityEngine.EventSystems):
// the host moves the pointer onto a GameObject, clicks it or drags one object onto another.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        static GameObject entered;
        static readonly List<GameObject> hovered = new List<GameObject>();

        // The object the pointer is over, or null when it is over no live, active UI.
        public static GameObject over
        {
            get { return entered != null && entered.activeInHierarchy ? entered : null; }
        }

        // Whether a pointer could hit the object: it is active, under no disabled Canvas, and no CanvasGroup
        // above it (up to one that ignores its parents) blocks raycasts.
        public static bool IsRaycastTarget(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            bool groupsCount = true;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (Canvas canvas in t.GetComponents<Canvas>())
                {
                    if (!canvas.enabled)
                    {
                        return false;
                    }
                }
                if (!groupsCount)
                {
                    continue;
                }
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        groupsCount = false;
                    }
                }
            }
            return true;
        }

        // Moves the pointer onto the target: pointer exit on what it leaves, pointer enter on the target and its
        // parents up to the first object they share. Returns false if the target can't be hit.
        public static bool Hover(GameObject target)
        {
            if (!IsRaycastTarget(target))
            {
                return false;
            }
            PointerEventData data = NewData(target);
            MoveTo(data, target);
            return true;
        }

        // Moves the pointer off the UI: pointer exit on all it was over.
        public static void Leave()
        {
            PointerEventData data = NewData(null);
            MoveTo(data, null);
        }

        // A left click on the target as Unity does it: enter, down on the nearest handler up the hierarchy, up, and a
        // click on the nearest click handler if it is the object that was pressed. Returns whether a pointer-down
        // or click handler received it.
        public static bool Click(GameObject target)
        {
            if (!IsRaycastTarget(target))
            {
                return false;
            }
            PointerEventData data = NewData(target);
            MoveTo(data, target);
            Press(data, target);
            bool handled = data.pointerPress != null;
            if (data.pointerPress != null)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            }
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (clickHandler != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                handled |= ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
            }
            Release(data);
            return handled;
        }

        // A left-button drag from one object onto another as Unity does it: press on from, begin drag and drag on
        // from's drag handler, drop on the nearest drop handler up from the target, end drag. Returns whether a drop
        // handler received it.
        public static bool DragAndDrop(GameObject from, GameObject to)
        {
            if (!IsRaycastTarget(from))
            {
                return false;
            }
            PointerEventData data = NewData(from);
            MoveTo(data, from);
            Press(data, from);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(from);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    if (data.pointerPress != null)
                    {
                        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    }
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
            }

            bool reachable = IsRaycastTarget(to);
            Vector2 start = data.position;
            data.position = reachable ? ScreenPoint(to) : start;
            data.delta = data.position - start;
            data.pointerCurrentRaycast = reachable ? Hit(to) : new RaycastResult();
            MoveTo(data, reachable ? to : null);
            if (data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }

            if (data.pointerPress != null)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            }
            bool dropped = false;
            GameObject clickHandler = reachable ? ExecuteEvents.GetEventHandler<IPointerClickHandler>(to) : null;
            if (clickHandler != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
            }
            else if (data.dragging && reachable)
            {
                dropped = ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler) != null;
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            if (data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.pointerDrag = null;
            data.dragging = false;
            return dropped;
        }

        internal static RaycastResult Hit(GameObject target)
        {
            RaycastResult hit = new RaycastResult();
            hit.gameObject = target;
            hit.module = target.GetComponentInParent<BaseRaycaster>();
            hit.worldPosition = target.transform.position;
            hit.screenPosition = ScreenPoint(target);
            return hit;
        }

        static Vector2 ScreenPoint(GameObject target)
        {
            Vector3 p = target.transform.position;
            return new Vector2(p.x, p.y);
        }

        static PointerEventData NewData(GameObject target)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            data.pointerEnter = entered;
            data.hovered.AddRange(hovered);
            if (target != null)
            {
                data.position = ScreenPoint(target);
                data.pointerCurrentRaycast = Hit(target);
            }
            return data;
        }

        // Unity's HandlePointerExitAndEnter.
        static void MoveTo(PointerEventData data, GameObject target)
        {
            if (target == null || data.pointerEnter == null)
            {
                foreach (GameObject go in data.hovered.ToArray())
                {
                    ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
                }
                data.hovered.Clear();
                if (target == null)
                {
                    data.pointerEnter = null;
                    Remember(data);
                    return;
                }
            }
            if (data.pointerEnter == target)
            {
                Remember(data);
                return;
            }
            GameObject commonRoot = CommonRoot(data.pointerEnter, target);
            if (data.pointerEnter != null)
            {
                for (Transform t = data.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (commonRoot != null && commonRoot.transform == t)
                    {
                        break;
                    }
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = target;
            for (Transform t = target.transform; t != null && t.gameObject != commonRoot; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
            Remember(data);
        }

        static void Remember(PointerEventData data)
        {
            entered = data.pointerEnter;
            hovered.Clear();
            hovered.AddRange(data.hovered);
        }

        static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (Transform ta = a.transform; ta != null; ta = ta.parent)
            {
                for (Transform tb = b.transform; tb != null; tb = tb.parent)
                {
                    if (ta == tb)
                    {
                        return ta.gameObject;
                    }
                }
            }
            return null;
        }

        // Unity's press: the selection is cleared if the press is not on it, then pointer down goes to the nearest
        // handler up the hierarchy; without one, the nearest click handler becomes the pressed object.
        static void Press(PointerEventData data, GameObject target)
        {
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            EventSystem system = EventSystem.current;
            if (system != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(null, data);
            }
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            }
            data.clickCount = 1;
            data.pointerPress = pressed;
            data.rawPointerPress = target;
        }

        static void Release(PointerEventData data)
        {
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
        }
    }
}
