// Stand-in for Unity's ScrollRect (UnityEngine.UI): its content, viewport and scrollbars, and a normalized
// position kept as set (no scrolling maths), with onValueChanged on each change.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        Vector2 position = new Vector2(0f, 1f);
        ScrollRectEvent changed = new ScrollRectEvent();

        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        public Scrollbar horizontalScrollbar { get; set; }

        public Scrollbar verticalScrollbar { get; set; }

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return position; }
            set { SetPosition(value); }
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { SetPosition(new Vector2(position.x, value)); }
        }

        void SetPosition(Vector2 value)
        {
            // Fires onValueChanged at once; Unity moves the content and raises the event from
            // LateUpdate.
            value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            if (value == position)
            {
                return;
            }
            position = value;
            if (horizontalScrollbar != null)
            {
                horizontalScrollbar.value = value.x;
            }
            if (verticalScrollbar != null)
            {
                verticalScrollbar.value = value.y;
            }
            onValueChanged.Invoke(value);
        }
    }
}
