// Stand-in for Unity's Dropdown (UnityEngine.UI): options, a value kept within them with onValueChanged, the
// chosen option shown in captionText. A click shows the list as a "Dropdown List" child holding one toggle a
// option ("Item i: text"); clicking one chooses it and hides the list.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public OptionData(Sprite image)
            {
                this.image = image;
            }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        List<OptionData> optionList = new List<OptionData>();
        int current;
        Text caption;
        GameObject shownList;
        DropdownEvent changed = new DropdownEvent();

        public RectTransform template { get; set; }

        public Image captionImage { get; set; }

        // Unity's default dropdown shows its value in a "Label" child; one that a view leaves unset gets that.
        public Text captionText
        {
            get
            {
                if (caption == null && !gameObject.isAsset)
                {
                    GameObject label = new GameObject("Label");
                    label.transform.SetParent(transform, false);
                    caption = label.AddComponent<Text>();
                }
                return caption;
            }
            set { caption = value; }
        }

        public List<OptionData> options
        {
            get { return optionList; }
            set
            {
                optionList = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public int value
        {
            get { return current; }
            set
            {
                if (value == current || optionList.Count == 0)
                {
                    return;
                }
                current = Mathf.Clamp(value, 0, optionList.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            OptionData data = optionList.Count > 0 ? optionList[Mathf.Clamp(current, 0, optionList.Count - 1)] : null;
            Text label = captionText;
            if (label != null)
            {
                label.text = data != null && data.text != null ? data.text : "";
            }
            if (captionImage != null)
            {
                captionImage.sprite = data != null ? data.image : null;
                captionImage.enabled = captionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            optionList.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                optionList.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (Sprite option in options)
            {
                optionList.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            optionList.Clear();
            current = 0;
            RefreshShownValue();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Dropdown calls Show on any click or submit and closes the list through a
            // full-screen blocker; this stub needs the left button and toggles, so a second click
            // or submit hides the list.
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ToggleList();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            ToggleList();
        }

        void ToggleList()
        {
            if (shownList != null)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || shownList != null)
            {
                return;
            }
            // The template is ignored here; Unity clones it for the list and each item, and logs
            // an error and shows nothing when it is missing.
            shownList = new GameObject("Dropdown List");
            shownList.transform.SetParent(transform, false);
            for (int i = 0; i < optionList.Count; i++)
            {
                string text = optionList[i].text ?? "";
                GameObject item = new GameObject("Item " + i + ": " + text);
                item.transform.SetParent(shownList.transform, false);
                GameObject label = new GameObject("Item Label");
                label.transform.SetParent(item.transform, false);
                label.AddComponent<Text>().text = text;
                Toggle toggle = item.AddComponent<Toggle>();
                toggle.isOn = i == current;
                int index = i;
                toggle.onValueChanged.AddListener(on => OnSelectItem(index));
            }
        }

        public void Hide()
        {
            if (shownList == null)
            {
                return;
            }
            // Unity fades the list out and destroys it after a short delay; here it goes at once,
            // so Show can run again right away.
            shownList.SetActive(false);
            Destroy(shownList);
            shownList = null;
        }

        void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }

        protected override void OnDisable()
        {
            Hide();
            base.OnDisable();
        }
    }
}
