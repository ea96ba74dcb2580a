/*
 * Turns a UI area into a drop zone for the video editor. Pointer enter and exit switch
 * mouse_inside. While it is set and a ClipMaker is being dragged, read from
 * DragHandler.itemBeingDragged, Update sends the hover position to VideoEditManager.onEnter every
 * frame, and leaving calls onExit. On drop, an available clip goes to SlotDrop with the pointer in
 * the manager's local space, and an available effect goes to EffectDrop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Slot : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public VideoEditManager videoManager;
    public int offset_slot;
    /// <summary>
    /// When set, hover reports name this slot's parent as the target instead of the slot itself.
    /// </summary>
    public bool has_parent = false;
    private bool mouse_inside;
    private Canvas canvasParent;

    void Start()
    {
        mouse_inside = false;
        canvasParent = GetComponentInParent<Canvas>();
    }

    void Update()
    {
        if (mouse_inside && videoManager != null && DragHandler.itemBeingDragged != null
            && DragHandler.itemBeingDragged.GetComponent<ClipMaker>() != null)
        {
            //calcula donde se ubica el mouse:
            videoManager.onEnter(has_parent ? this.transform.parent :  this.transform, DragHandler.itemBeingDragged.GetComponent<ClipMaker>(), offset_slot, GetDropPosition(Input.mousePosition));
        }
    }

    private Vector2 GetDropPosition(Vector2 position)
    {
        return GetDropPosition(videoManager.GetComponent<RectTransform>(), position);
    }

    /// <summary>
    /// Converts a screen point into rt's local space through the canvas camera. Under gamepad
    /// control no conversion is made and Vector2.zero is returned.
    /// </summary>
    private Vector2 GetDropPosition(RectTransform rt, Vector2 position)
    {
        //calcula donde se ubica el mouse:
        Vector2 localPoint = Vector2.zero;

        if (!InputEventManager.IsGamePadControlled)
        {
            var screenPoint = (Vector3)position;

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, screenPoint, canvasParent.worldCamera, out localPoint))
            {
            }
        }

        return localPoint;
    }

    /// <summary>
    /// Clips are checked first, so an object carrying both components is treated as a clip, and
    /// items that are not available are ignored. eventData is never read; the position comes from
    /// Input.mousePosition.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        if (videoManager != null && DragHandler.itemBeingDragged != null)
        {
            if (DragHandler.itemBeingDragged.GetComponent<ClipMaker>() != null)
            {
                ClipMaker clipMaker = DragHandler.itemBeingDragged.GetComponent<ClipMaker>();
                if (clipMaker.isAvailable())
                {
                    videoManager.SlotDrop(clipMaker, GetDropPosition(Input.mousePosition));
                }
            }
            else if (DragHandler.itemBeingDragged.GetComponent<UIVideoEditorEffectsItem>() != null)
            {
                UIVideoEditorEffectsItem effect = DragHandler.itemBeingDragged.GetComponent<UIVideoEditorEffectsItem>();
                if (effect.isAvailable())
                {
                    videoManager.EffectDrop(effect);
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouse_inside = true;
    }

    /// <summary>
    /// Stops the hover updates and tells the manager that the pointer has left.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        mouse_inside = false;
        videoManager.onExit();
    }
}
