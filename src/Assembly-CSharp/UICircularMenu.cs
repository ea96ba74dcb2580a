/*
 * Builds a radial menu of buttons from a list of MenuData and reports the chosen item's id through
 * a callback. Create stores the items, callback and target object and fills the centre with a
 * forced sprite and label or the target's localized name. It then rebuilds the buttons around the
 * centre and registers the panel with the gamepad controller, focusing the first clickable button.
 * A click on an enabled item plays a sound, removes the menu through UISpawner when closeOnClick
 * is set, then calls the callback. The close button and the cancel input both go through Close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The action menu that opens on a clicked object or person (UISpawner.CreateMenu). Its items sit in a circle
/// around the centre, which shows the object's name (or a forced icon and label). A click on an enabled item
/// closes the menu and runs the callback with the item's id; cancel closes it without choosing.
/// </summary>
public class UICircularMenu : MonoBehaviour
{
    public delegate void OnItemClicked(int index);

    public class MenuData
    {
        public string label;
        public int id;
        public bool enabled;
        public int original_order = -1;
        public PlayerTalkState.ETalkSubject talkSubject = PlayerTalkState.ETalkSubject.None;

        public MenuData(string _label, int _id, bool _enabled = true)
        {
            label = _label;
            id = _id;
            enabled = _enabled;
        }
    }

    [Header("Items")]
    public Button itemTemplate;
    public Transform itemsContainer;
    public float radius = 110f;
    public Color colorEnabled = Color.white;
    public Color colorDisabled = new Color(0.5f, 0.5f, 0.5f, 1f);

    [Header("Center")]
    public Image centerIcon;
    public Text centerLabel;
    public Button closeButton;

    [HideInInspector]
    public TObject queEs;

    /// <summary>
    /// menuItems, callback and closeOnClick are set by Create and read by FillItems and
    /// OnButtonItem.
    /// </summary>
    private MenuData[] menuItems;
    private OnItemClicked callback;
    private bool closeOnClick;
    /// <summary>
    /// Buttons made by the last FillItems; they are destroyed at the start of the next one, so a
    /// second Create replaces the items instead of adding to them.
    /// </summary>
    private List<Button> buttons = new List<Button>();

    void Awake()
    {
        if (itemTemplate != null)
        {
            // The template is only copied, so it is hidden and never shown as an item itself.
            itemTemplate.gameObject.SetActive(false);
        }
        if (closeButton != null)
        {
            closeButton.onClick.AddListener(Close);
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so a hidden menu does not react
        // to cancel.
        InputEventManager.OnCancel += Close;
    }

    void OnDisable()
    {
        InputEventManager.OnCancel -= Close;
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.EndPanel(gameObject);
        }
    }

    public void Create(string[] items, bool _closeOnClick, OnItemClicked _callback, TObject _queEs, bool[] clickable = null)
    {
        MenuData[] data = new MenuData[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            // A missing clickable array, or one shorter than items, leaves the extra items
            // enabled; three items with {false} disable only the first. Each item's id is its
            // index.
            bool enabled = clickable == null || i >= clickable.Length || clickable[i];
            data[i] = new MenuData(items[i], i, enabled);
        }
        Create(data, _closeOnClick, _callback, _queEs, null, null);
    }

    public void Create(MenuData[] items, bool _closeOnClick, OnItemClicked _callback, TObject _queEs, Sprite _force_sprite = null, string _force_label = null)
    {
        menuItems = items;
        callback = _callback;
        closeOnClick = _closeOnClick;
        queEs = _queEs;

        FillCenter(_force_sprite, _force_label);
        FillItems();

        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.StartPanel(gameObject);
            // Gamepad focus goes to the first interactable button; when every item is disabled no
            // first item is set.
            Button first = buttons.Find(b => b.interactable);
            if (first != null)
            {
                GamepadGUIController.instance.SetFirstItem(first);
            }
        }
        SoundManager.playSound("show_popup");
    }

    private void FillCenter(Sprite _force_sprite, string _force_label)
    {
        if (centerIcon != null)
        {
            centerIcon.sprite = _force_sprite;
            centerIcon.gameObject.SetActive(_force_sprite != null);
        }

        if (centerLabel != null)
        {
            string label = _force_label;
            // Only a null forced label falls back to the object's name; an empty forced label is
            // kept and shows nothing.
            if (label == null)
            {
                TActionObject actionObject = queEs as TActionObject;
                // Objects that are not TActionObject, or have no literalName, leave the centre
                // label empty.
                label = actionObject != null && !string.IsNullOrEmpty(actionObject.literalName) ? LocaleManager.getLiteral(actionObject.literalName) : string.Empty;
            }
            centerLabel.text = label;
        }
    }

    private void FillItems()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] != null)
            {
                // Entries already destroyed compare equal to null in Unity and are skipped.
                Destroy(buttons[i].gameObject);
            }
        }
        buttons.Clear();

        Transform parent = itemsContainer != null ? itemsContainer : transform;
        int count = menuItems.Length;
        for (int i = 0; i < count; i++)
        {
            MenuData data = menuItems[i];
            GameObject item = Instantiate(itemTemplate.gameObject);
            item.name = "Item" + i;
            item.transform.SetParent(parent, false);
            item.SetActive(true);

            // first item on top, the rest clockwise
            float angle = (90f - i * 360f / count) * Mathf.Deg2Rad;
            item.transform.localPosition = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f);

            Text label = GetLabel(item);
            label.text = data.label;
            label.color = data.enabled ? colorEnabled : colorDisabled;

            Button button = item.GetComponent<Button>();
            button.interactable = data.enabled;
            button.onClick.RemoveAllListeners();
            // The lambda captures this iteration's data, so each button reports its own item.
            button.onClick.AddListener(() => OnButtonItem(data));
            buttons.Add(button);
        }
    }

    private Text GetLabel(GameObject item)
    {
        Text label = item.GetComponentInChildren<Text>(true);
        // A template without a Text child gets a new one, so the label below is never null.
        if (label == null)
        {
            GameObject labelObject = new GameObject("Label");
            labelObject.transform.SetParent(item.transform, false);
            label = labelObject.AddComponent<Text>();
        }
        return label;
    }

    private void OnButtonItem(MenuData data)
    {
        // Ignores clicks on disabled items or after the menu has been deactivated.
        if (!data.enabled || !gameObject.activeInHierarchy)
        {
            return;
        }

        SoundManager.playSound("click");
        // The callback is read into a local before RemoveMenu runs, and is invoked only after the
        // menu has been removed.
        OnItemClicked clicked = callback;
        if (closeOnClick)
        {
            UISpawner.RemoveMenu(-1);
        }
        if (clicked != null)
        {
            clicked(data.id);
        }
    }

    public void Close()
    {
        // A menu that is not active is already closed, so cancel input or the close button do
        // nothing.
        if (!gameObject.activeSelf)
        {
            return;
        }
        UISpawner.RemoveMenu(-1);
    }
}
