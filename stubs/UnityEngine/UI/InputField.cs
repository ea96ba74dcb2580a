// Stand-in for Unity's InputField (UnityEngine.UI), with the members the game calls: its text shown in its text
// component, focus on click, onValueChanged as it changes and onEndEdit when editing ends. KeyboardInput.Type is
// the host's user typing into one.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string content = "";
        bool focused;
        SubmitEvent endEdit = new SubmitEvent();
        OnChangeEvent changed = new OnChangeEvent();

        public Text textComponent { get; set; }

        public Graphic placeholder { get; set; }

        public int characterLimit { get; set; }

        public ContentType contentType { get; set; }

        public SubmitEvent onEndEdit
        {
            get { return endEdit; }
            set { endEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public bool isFocused
        {
            get { return focused; }
        }

        public string text
        {
            get { return content; }
            // Only characterLimit trims a value set in code here, while Unity's setter also runs
            // each character through the contentType's validation.
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit)
                {
                    value = value.Substring(0, characterLimit);
                }
                if (content == value)
                {
                    return;
                }
                content = value;
                UpdateLabel();
                onValueChanged.Invoke(content);
            }
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            focused = true;
        }

        public void DeactivateInputField()
        {
            if (!focused)
            {
                return;
            }
            focused = false;
            onEndEdit.Invoke(content);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            focused = false;
            base.OnDisable();
        }

        // Whether Unity's validation lets a typed character follow the current text.
        internal bool Accepts(string current, char c)
        {
            if ((characterLimit > 0 && current.Length >= characterLimit))
            {
                return false;
            }
            switch (contentType)
            {
                case ContentType.IntegerNumber:
                    return char.IsDigit(c) || (c == '-' && current.Length == 0);
                case ContentType.DecimalNumber:
                    return char.IsDigit(c) || (c == '-' && current.Length == 0) || (c == '.' && !current.Contains("."));
                // char.IsLetterOrDigit takes any Unicode letter or digit, while Unity's
                // Alphanumeric validation keeps only ASCII letters and digits.
                case ContentType.Alphanumeric:
                    return char.IsLetterOrDigit(c);
                // Unity validates Pin as an integer, so it also takes a leading minus, while this
                // stub takes digits only.
                case ContentType.Pin:
                    return char.IsDigit(c);
                // Name and EmailAddress fall here and take any non-control character, while Unity
                // gives each its own validation.
                default:
                    return !char.IsControl(c);
            }
        }

        void UpdateLabel()
        {
            if (textComponent != null)
            {
                textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin
                    ? new string('*', content.Length)
                    : content;
            }
            if (placeholder != null)
            {
                placeholder.enabled = content.Length == 0;
            }
        }
    }

    // The user's keyboard on an InputField: clicks the field, replaces its text a character at a time (as Unity
    // selects all on focus), then presses Enter, which ends the edit (onEndEdit).
    public static class KeyboardInput
    {
        public static bool Type(GameObject target, string text)
        {
            InputField field = target == null ? null : target.GetComponent<InputField>();
            if (field == null)
            {
                return false;
            }
            PointerInput.Click(target);
            if (!field.isFocused)
            {
                return false;
            }
            string typed = "";
            foreach (char c in text ?? "")
            {
                if (field.Accepts(typed, c))
                {
                    typed += c;
                    field.text = typed;
                }
            }
            field.text = typed;
            field.DeactivateInputField();
            return true;
        }
    }
}
