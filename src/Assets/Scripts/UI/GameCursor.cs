using System;
using UnityEngine;
using UnityEngine.UI;

// The game's own mouse cursor: an image that follows the mouse (the system cursor is kept hidden by
// InputEventManager), whose shape tells the action under it. Shapes are sprites under Resources/GUI/Cursors
// named after the cursor type, unless the view gives them in cursorSprites (in CursorType order).
public class GameCursor : PersistentSingleton<GameCursor>
{
    public enum CursorType
    {
        NORMAL,
        CLICK,
        GRAB,
        DRAG,
        ROTATE,
        ZOOM,
        BIN,
        LOAD
    }

    public const string CursorsPath = "GUI/Cursors/cursor_";

    public Image cursorImage;
    public Sprite[] cursorSprites;
    public Vector2 hotspot = Vector2.zero;

    private CursorType currentCursor = CursorType.NORMAL;
    private bool visible = true;

    public static GameCursor instance
    {
        get { return FindOrCreate(); }
    }

    protected override void OnAwake()
    {
        if (cursorSprites == null || cursorSprites.Length < Enum.GetValues(typeof(CursorType)).Length)
        {
            Array values = Enum.GetValues(typeof(CursorType));
            Sprite[] sprites = new Sprite[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                sprites[i] = (cursorSprites != null && i < cursorSprites.Length && cursorSprites[i] != null)
                    ? cursorSprites[i]
                    : Resources.Load<Sprite>(CursorsPath + values.GetValue(i).ToString().ToLower());
            }
            cursorSprites = sprites;
        }
        Apply();
    }

    private void LateUpdate()
    {
        if (cursorImage != null && visible)
        {
            Vector3 mouse = Input.mousePosition;
            cursorImage.rectTransform.position = new Vector3(mouse.x - hotspot.x, mouse.y + hotspot.y, 0f);
        }
    }

    public CursorType getCurrentCursor()
    {
        return currentCursor;
    }

    // Changes the shape; force applies it again even when it is the current one.
    public void SetCursor(CursorType type, bool force)
    {
        if (type == currentCursor && !force)
        {
            return;
        }
        currentCursor = type;
        Apply();
    }

    // The shape set by the UI's drag and drop, applied at once.
    public void SetCursorGUI(CursorType type)
    {
        SetCursor(type, true);
    }

    public void ShowCursor()
    {
        if (visible)
        {
            return;
        }
        visible = true;
        Apply();
    }

    public void HideCursor()
    {
        if (!visible)
        {
            return;
        }
        visible = false;
        Apply();
    }

    private void Apply()
    {
        if (cursorImage == null)
        {
            return;
        }
        int index = (int)currentCursor;
        if (cursorSprites != null && index < cursorSprites.Length)
        {
            cursorImage.sprite = cursorSprites[index];
        }
        if (cursorImage.gameObject.activeSelf != visible)
        {
            cursorImage.gameObject.SetActive(visible);
        }
    }
}
