/*
 * Keeps a stack of open panels and moves the event system's selection among each panel's
 * selectables in response to navigation input. StartPanel adds a panel on top and, after
 * firstDelay of real time, selects its chosen first item or its first valid selectable. EndPanel
 * removes it and, when it was on top, gives the selection back to the last item selected in the
 * panel below. OnNavigate turns the four axis values into a direction and limits the repeat rate
 * with navigationDelay. Move then picks the closest item in that direction, or scrolls an
 * IScrollable top panel when there is none. Each panel's selectables are cached per root in a
 * static dictionary, which is dropped on scene load and ClearCache, and per panel on start, end,
 * reset or scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The UI navigation with the gamepad. Each screen or popup that opens starts its panel (StartPanel) and ends it
// when it closes (EndPanel); the last panel started is the one navigated. The stick or the d-pad
// (InputEventManager.OnNavigateUI) moves the selection to the nearest selectable of the panel in that direction;
// at the edge of a scrollable screen (IScrollable) it scrolls. The selected item is the event system's selection,
// which the ConsoleInputModule submits, and the cursor frame is drawn over it. With mouse and keyboard nothing is
// selected.
public class GamepadGUIController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself, and OnDestroy clears this field only
    /// when this object holds it.
    /// </summary>
    public static GamepadGUIController instance;

    /// <summary>
    /// Frame moved to the selected item's world position in Select and in every Update; it is
    /// hidden while nothing is selected.
    /// </summary>
    public RectTransform cursor;
    /// <summary>
    /// Follows the selected item in Update like cursor, but it is never shown or hidden here.
    /// </summary>
    public GameObject flecha;
    /// <summary>
    /// Seconds of unscaled time StartPanel waits before it selects a new panel's first item.
    /// </summary>
    public float firstDelay = 0.1f;
    /// <summary>
    /// Minimum unscaled seconds between two moves while the stick is held past the dead zone;
    /// releasing the stick resets the wait.
    /// </summary>
    public float navigationDelay = 0.2f;
    /// <summary>
    /// Compared with the halved direction: full up alone gives magnitude 0.5, which is not below
    /// the default 0.5, so it moves; 0.8 up gives 0.4 and is ignored.
    /// </summary>
    public float deadZone = 0.5f;

    /// <summary>
    /// One open panel: its root, the item chosen by SetFirstItem, and the item last selected while
    /// it was on top, which EndPanel restores when a panel above it closes.
    /// </summary>
    private class Panel
    {
        public GameObject root;
        public Selectable first;
        public Selectable lastSelected;

        public Panel(GameObject root)
        {
            this.root = root;
        }
    }

    /// <summary>
    /// Selectables found under each panel root, inactive ones included; GetItems rebuilds an entry
    /// when it is missing or holds a destroyed item.
    /// </summary>
    private static readonly Dictionary<GameObject, List<Selectable>> cache = new Dictionary<GameObject, List<Selectable>>();

    /// <summary>
    /// Open panels in opening order; the last one is navigated. Top drops entries whose root was
    /// destroyed.
    /// </summary>
    private readonly List<Panel> panels = new List<Panel>();
    private Selectable selected;
    /// <summary>
    /// Unscaled time before which a new move is ignored; 0 lets the next push past the dead zone
    /// move at once.
    /// </summary>
    private float nextMoveTime;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // DontDestroyOnLoad only keeps root objects, so a child controller lives and dies with its
        // scene.
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
        ShowCursor(false);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        if (instance == this)
        {
            instance = null;
        }
    }

    // Loading a scene turns the navigation off (Loader); the new scene starts it again.
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The cached lists point into the old scene, so they are dropped; Top drops panels whose
        // roots were destroyed, and enabling again re-subscribes OnNavigate through OnEnable.
        cache.Clear();
        Top();
        enabled = true;
    }

    private void OnEnable()
    {
        // Navigation arrives only while the component is enabled; turning it off stops OnNavigate
        // but keeps the panel stack.
        InputEventManager.OnNavigateUI += OnNavigate;
    }

    private void OnDisable()
    {
        InputEventManager.OnNavigateUI -= OnNavigate;
    }

    // Forgets the selectables found in the panels (the input type changed, or screens were rebuilt).
    public static void ClearCache()
    {
        cache.Clear();
        if (instance != null)
        {
            instance.ResetCursor();
        }
    }

    public void StartPanel(GameObject panel)
    {
        if (panel == null)
        {
            return;
        }
        // Removing an existing entry first moves a reopened panel to the top instead of adding it
        // twice, and its cached items are searched again.
        RemovePanel(panel);
        cache.Remove(panel);
        Panel p = new Panel(panel);
        panels.Add(p);
        // a panel that opens takes the navigation back from the screens that turned it off (the video editor)
        enabled = true;
        // A coroutine can only start on an active, enabled behaviour; otherwise the panel is still
        // added, but nothing is selected until a later reset or move.
        if (isActiveAndEnabled)
        {
            StartCoroutine(cSelectFirst(p));
        }
    }

    private IEnumerator cSelectFirst(Panel p)
    {
        // Real time, so the first selection still happens while the game is paused with timeScale
        // 0.
        yield return new WaitForSecondsRealtime(firstDelay);
        // Skipped if another panel opened during the wait, or if the selection already moved into
        // this panel, for example through SetFirstItem.
        if (Top() == p && (selected == null || !IsInPanel(selected, p)))
        {
            Select(p.first != null && IsValid(p.first) ? p.first : FindFirst(p));
        }
    }

    public void EndPanel(GameObject panel)
    {
        // Worked out before the removal: only closing the top panel changes the selection, and
        // closing one underneath leaves it alone.
        bool wasTop = Top() != null && Top().root == panel;
        RemovePanel(panel);
        cache.Remove(panel);
        if (!wasTop)
        {
            return;
        }
        Panel top = Top();
        // With no panel left the selection is cleared; otherwise the uncovered panel gets back its
        // last item, or its first item when that one is gone or disabled.
        if (top == null)
        {
            Select(null);
        }
        else if (top.lastSelected != null && IsValid(top.lastSelected))
        {
            Select(top.lastSelected);
        }
        else
        {
            Select(top.first != null && IsValid(top.first) ? top.first : FindFirst(top));
        }
    }

    // The panel's items changed: it is searched again, and the selection kept if it is still there.
    public void ResetPanel()
    {
        Panel top = Top();
        if (top == null)
        {
            return;
        }
        // Dropping the cache makes the next GetItems search the root again.
        cache.Remove(top.root);
        if (selected == null || !IsValid(selected) || !IsInPanel(selected, top))
        {
            Select(top.first != null && IsValid(top.first) ? top.first : FindFirst(top));
        }
    }

    public void SetFirstItem(Selectable item)
    {
        Panel top = Top();
        if (top == null)
        {
            return;
        }
        // Kept even when the item is not valid yet, so later resets try it first again.
        top.first = item;
        if (item != null && IsValid(item))
        {
            Select(item);
        }
    }

    public bool IsPanelActive(GameObject panel)
    {
        for (int i = 0; i < panels.Count; i++)
        {
            if (panels[i].root == panel)
            {
                return true;
            }
        }
        return false;
    }

    // Whether the gamepad is inside an item of this panel (a panel opened within it, or a text field being
    // written): then the panel's own cancel and close wait.
    public bool InItem(GameObject panel)
    {
        // Only the gamepad counts; with mouse and keyboard the panel always handles its own
        // cancel.
        if (!InputEventManager.IsGamePadControlled || panel == null)
        {
            return false;
        }
        Panel top = Top();
        // True when the top panel is a different panel nested under this one's transform.
        if (top != null && top.root != panel && top.root != null && top.root.transform.IsChildOf(panel.transform))
        {
            return true;
        }
        InputField field = selected as InputField;
        return field != null && field.isFocused && field.transform.IsChildOf(panel.transform);
    }

    public Selectable GetSelectedItem()
    {
        // Null with mouse and keyboard, or when the selection became hidden or non-interactable,
        // so callers never get a stale item.
        if (!InputEventManager.IsGamePadControlled || selected == null || !IsValid(selected))
        {
            return null;
        }
        return selected;
    }

    // Selects the panel's first item again (or nothing, with mouse and keyboard).
    public void ResetCursor()
    {
        Panel top = Top();
        if (top == null)
        {
            Select(null);
            return;
        }
        Select(top.first != null && IsValid(top.first) ? top.first : FindFirst(top));
    }

    // Scrolls so that an item (its rect in the viewport's space) is inside the view.
    public static void moveScroll(ScrollRect scroll, Rect item, Rect view)
    {
        if (scroll == null || scroll.content == null)
        {
            return;
        }
        // The content height beyond the view; the pixel offset is divided by it, so zero or less
        // means there is nothing to scroll and no division by zero.
        float scrollable = scroll.content.rect.height - view.height;
        if (scrollable <= 0f)
        {
            return;
        }
        float offset = 0f;
        // Both rects are in the viewport's space: a positive offset means the item sticks out
        // above the view, a negative one below.
        if (item.yMax > view.yMax)
        {
            offset = item.yMax - view.yMax;
        }
        else if (item.yMin < view.yMin)
        {
            offset = item.yMin - view.yMin;
        }
        if (offset != 0f)
        {
            // Example: content 1000 and view 400 give 600 scrollable; an item 60 above the view
            // raises the position by 0.1 (1 is the top), clamped to 0..1.
            scroll.verticalNormalizedPosition = Mathf.Clamp01(scroll.verticalNormalizedPosition + offset / scrollable);
        }
    }

    private void Update()
    {
        // An item that got hidden or disabled is replaced by the top panel's first valid item, or
        // by nothing.
        if (selected != null && !IsValid(selected))
        {
            Panel top = Top();
            Select(top != null ? FindFirst(top) : null);
        }
        if (selected != null && cursor != null)
        {
            // Followed every frame, so the frame stays on items that move, as in scrolling lists.
            cursor.position = selected.transform.position;
        }
        if (selected != null && flecha != null)
        {
            flecha.transform.position = selected.transform.position;
        }
    }

    private Panel Top()
    {
        // Destroyed roots are cleaned up before the answer, so callers only see a top panel with a
        // live root.
        for (int i = panels.Count - 1; i >= 0; i--)
        {
            if (panels[i].root == null)
            {
                panels.RemoveAt(i);
            }
        }
        return panels.Count > 0 ? panels[panels.Count - 1] : null;
    }

    private void RemovePanel(GameObject panel)
    {
        panels.RemoveAll(p => p.root == panel);
    }

    private static bool IsValid(Selectable item)
    {
        return item != null && item.gameObject.activeInHierarchy && item.IsInteractable();
    }

    private static bool IsInPanel(Selectable item, Panel panel)
    {
        return item != null && panel.root != null && item.transform.IsChildOf(panel.root.transform);
    }

    private List<Selectable> GetItems(Panel panel)
    {
        List<Selectable> items;
        // A list holding any destroyed selectable is rebuilt whole; inactive children are included
        // (true), so items shown later are already listed and IsValid filters them when used.
        if (!cache.TryGetValue(panel.root, out items) || items.Exists(s => s == null))
        {
            items = new List<Selectable>(panel.root.GetComponentsInChildren<Selectable>(true));
            cache[panel.root] = items;
        }
        return items;
    }

    private Selectable FindFirst(Panel panel)
    {
        // The first valid item in the order GetComponentsInChildren returned, or null when there
        // is none.
        foreach (Selectable item in GetItems(panel))
        {
            if (IsValid(item))
            {
                return item;
            }
        }
        return null;
    }

    private void Select(Selectable item)
    {
        EventSystem system = EventSystem.current;
        // With mouse and keyboard the requested item is ignored and the gamepad selection is
        // cleared.
        if (!InputEventManager.IsGamePadControlled)
        {
            // the mouse selects by itself: only the gamepad's own selection is taken back
            if (selected != null && system != null && !system.alreadySelecting && system.currentSelectedGameObject == selected.gameObject)
            {
                system.SetSelectedGameObject(null);
            }
            selected = null;
            ShowCursor(false);
            return;
        }
        selected = item;
        Panel top = Top();
        if (top != null && item != null)
        {
            // Recorded on the current top panel; EndPanel restores it when the panels above close.
            top.lastSelected = item;
        }
        // While the event system is already changing selection, SetSelectedGameObject is not
        // called; only the field changes.
        if (system != null && !system.alreadySelecting)
        {
            system.SetSelectedGameObject(item != null ? item.gameObject : null);
        }
        ShowCursor(item != null);
        if (item != null && cursor != null)
        {
            cursor.position = item.transform.position;
        }
    }

    private void ShowCursor(bool show)
    {
        if (cursor != null && cursor.gameObject.activeSelf != show)
        {
            cursor.gameObject.SetActive(show);
        }
    }

    private void OnNavigate(float up, float down, float left, float right)
    {
        // Each axis difference is halved: full right gives (0.5, 0), and full right plus up gives
        // a magnitude of about 0.71.
        Vector2 direction = new Vector2((right - left) * 0.5f, (up - down) * 0.5f);
        if (direction.magnitude < deadZone)
        {
            // Letting go resets the timer, so the next push moves at once; holding repeats every
            // navigationDelay.
            nextMoveTime = 0f;
            return;
        }
        if (!InputEventManager.IsGamePadControlled || Time.unscaledTime < nextMoveTime)
        {
            return;
        }
        nextMoveTime = Time.unscaledTime + navigationDelay;
        Move(direction);
    }

    private void Move(Vector2 direction)
    {
        Panel top = Top();
        if (top == null)
        {
            return;
        }
        // With nothing valid selected, the first press only selects the panel's first item.
        if (selected == null || !IsValid(selected))
        {
            Select(FindFirst(top));
            return;
        }
        // The larger component picks one of four axes; a tie goes vertical.
        bool horizontal = Mathf.Abs(direction.x) > Mathf.Abs(direction.y);
        Vector3 axis = horizontal ? new Vector3(direction.x > 0f ? 1f : -1f, 0f, 0f) : new Vector3(0f, direction.y > 0f ? 1f : -1f, 0f);
        Vector3 from = selected.transform.position;
        Selectable best = null;
        float bestScore = float.MaxValue;
        foreach (Selectable item in GetItems(top))
        {
            if (item == selected || !IsValid(item))
            {
                continue;
            }
            Vector3 delta = item.transform.position - from;
            float along = Vector3.Dot(delta, axis);
            // Only items ahead along the axis by more than 0.01 count; items level with the
            // selection or behind it are skipped.
            if (along <= 0.01f)
            {
                continue;
            }
            float across = (delta - axis * along).magnitude;
            // Sideways distance counts double: an item 100 ahead and 10 aside scores 120, which
            // beats one 60 ahead and 40 aside at 140.
            float score = along + across * 2f;
            if (score < bestScore)
            {
                bestScore = score;
                best = item;
            }
        }
        if (best != null)
        {
            Select(best);
            return;
        }
        // When nothing lies that way, a vertical move scrolls the top panel's IScrollable; a
        // horizontal move at the edge does nothing.
        IScrollable scrollable = top.root.GetComponent<IScrollable>();
        if (scrollable != null && !horizontal)
        {
            if (direction.y < 0f)
            {
                scrollable.ScrollDown();
            }
            else
            {
                scrollable.ScrollUp();
            }
            // Scrolling may change the items under the root, so they are searched again on the
            // next move.
            cache.Remove(top.root);
        }
    }
}
