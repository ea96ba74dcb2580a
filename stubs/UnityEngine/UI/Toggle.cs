// Stand-in for Unity's Toggle and ToggleGroup (UnityEngine.UI): isOn with onValueChanged on each change, a click
// or submit toggles it, and a group keeps at most one toggle on (and one on unless it allows switching off).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        ToggleGroup toggleGroup;
        bool on;
        ToggleEvent changed = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup = value;
                SetToggleGroup(toggleGroup, true);
            }
        }

        public bool isOn
        {
            get { return on; }
            set { Set(value); }
        }

        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (toggleGroup != null)
            {
                toggleGroup.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                toggleGroup = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (on)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        void Set(bool value)
        {
            if (on == value)
            {
                return;
            }
            on = value;
            if (toggleGroup != null && toggleGroup.isActiveAndEnabled && IsActive())
            {
                if (on || (!toggleGroup.AnyTogglesOn() && !toggleGroup.allowSwitchOff))
                {
                    on = true;
                    toggleGroup.NotifyToggleOn(this);
                }
            }
            // No checkmark graphic is faded in or out here, unlike Unity's Toggle, which plays
            // that effect before invoking onValueChanged.
            onValueChanged.Invoke(on);
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(toggleGroup, false);
        }

        protected override void OnDisable()
        {
            if (toggleGroup != null)
            {
                toggleGroup.UnregisterToggle(this);
            }
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            toggles.Remove(toggle);
        }

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not registered with this group,
        /// while this stub does no such check and still switches the others off.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return toggles.Exists(t => t.isOn);
        }

        void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && toggles.Count != 0)
            {
                toggles[0].isOn = true;
            }
            bool seenOn = false;
            foreach (Toggle toggle in toggles.ToArray())
            {
                if (!toggle.isOn)
                {
                    continue;
                }
                if (seenOn)
                {
                    toggle.isOn = false;
                }
                seenOn = true;
            }
        }
    }
}
