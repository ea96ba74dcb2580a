// Stand-in for Unity's Scrollbar (UnityEngine.UI): value and size kept within 0..1, onValueChanged on each change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        float current;
        float handleSize = 0.2f;
        ScrollEvent changed = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public float value
        {
            get { return current; }
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (current == newValue)
                {
                    return;
                }
                current = newValue;
                onValueChanged.Invoke(newValue);
            }
        }

        public float size
        {
            get { return handleSize; }
            set { handleSize = Mathf.Clamp01(value); }
        }
    }
}
