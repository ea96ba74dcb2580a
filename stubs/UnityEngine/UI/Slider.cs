// Stand-in for Unity's Slider (UnityEngine.UI): value kept within minValue..maxValue (whole if wholeNumbers),
// onValueChanged on each change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float min;
        float max = 1f;
        bool whole;
        float current;
        SliderEvent changed = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public float minValue
        {
            get { return min; }
            set
            {
                if (min != value)
                {
                    min = value;
                    Set(current);
                }
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                if (max != value)
                {
                    max = value;
                    Set(current);
                }
            }
        }

        public bool wholeNumbers
        {
            get { return whole; }
            set
            {
                if (whole != value)
                {
                    whole = value;
                    Set(current);
                }
            }
        }

        public virtual float value
        {
            get { return whole ? Mathf.Round(current) : current; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float newValue = Mathf.Clamp(input, min, max);
            if (whole)
            {
                newValue = Mathf.Round(newValue);
            }
            if (current == newValue)
            {
                return;
            }
            current = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
