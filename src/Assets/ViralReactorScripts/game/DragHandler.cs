/*
 * Lets a UI item be picked up and moved across a canvas, either with the mouse through the
 * EventSystem drag callbacks or with a gamepad through the two Imitate methods. OnBeginDrag
 * records where the item came from: its parent, its sibling index and its position. It stores the
 * item in the static itemBeingDragged so drop targets such as Slot can read it, stops it blocking
 * raycasts and, for mouse drags, moves it under floatingParent. OnDrag follows the pointer.
 * OnEndDrag or ImitateOnEndDrag clears the static, restores raycasts and either sends the item
 * home or leaves it where a drop put it. Update pulses the item's scale while dragging is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Shared by all instances: the object in the drag now in progress, or null. OnBeginDrag sets
    /// it and the end-of-drag paths clear it.
    /// </summary>
    public static GameObject itemBeingDragged = null;
    /// <summary>
    /// When set during a drag, OnEndDrag deactivates the dropped object and clears the flag.
    /// OnBeginDrag clears it, so it only applies to the drag in progress.
    /// </summary>
    public static bool disableOnEndDrag = false;
    [HideInInspector]
    public Transform startParent;
    /// <summary>
    /// Temporary parent during a mouse drag. If the item is still under it in OnEndDrag, no drop
    /// target took it.
    /// </summary>
    public Transform floatingParent;
    /// <summary>
    /// Home parent, captured in Start or resetOriginalParent. Items that are sent back return here.
    /// </summary>
    public Transform originalParent;
    /// <summary>
    /// Optional preview image that gets the ClipMaker's preview texture when a drag begins.
    /// </summary>
    public RawImage video_preview = null;
    /// <summary>
    /// World position at drag start. Only mouse drags set it, and ImitateOnEndDrag moves the item
    /// back to it.
    /// </summary>
    public Vector3 startPosition;
    public float sens = 3;
    /// <summary>
    /// Static plane used to turn screen points into world points. It is replaced by the
    /// RectTransform under the pointer when there is one and otherwise keeps its value from earlier
    /// frames.
    /// </summary>
    public static RectTransform m_DraggingPlane;
    private Rect rectParent;

    private RectTransform rt;
    /// <summary>
    /// Sibling index under originalParent when the drag began, or -1 if the drag began elsewhere.
    /// resetClip passes it on to VideoEditManager.removed_index.
    /// </summary>
    private int original_index;
    /// <summary>
    /// True from the start of a drag until its end. Update reads it to pulse the scale.
    /// </summary>
    public bool dragging = false;

    // Use this for initialization
    void Start()
    {
        originalParent = transform.parent;
        rt = GetComponent<RectTransform>();
        rectParent = GetComponentInParent<Canvas>().gameObject.GetComponent<RectTransform>().rect;
    }

    /// <summary>
    /// Gamepad entry point. It passes null event data, which works because OnBeginDrag reads
    /// eventData only when the gamepad is not in control.
    /// </summary>
    public void ImitateOnBeginDrag()
    {
        if (InputEventManager.IsGamePadControlled)
        {
            this.OnBeginDrag(null);
        }
    }

    /// <summary>
    /// Gamepad counterpart of OnEndDrag. It always resets scale, cursor, raycasts and the shared
    /// static. With 8 or more clips it sends a clip item home and stops; otherwise cancel=true
    /// returns the item to its starting index and centres it.
    /// </summary>
    public void ImitateOnEndDrag(bool cancel)
    {
        if (InputEventManager.IsGamePadControlled)
        {
            rt.localScale = new Vector3(1, 1, 1);
            SoundManager.playSound("editor_drop_clip", 0);
            itemBeingDragged = null;
            dragging = false;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            GameCursor.instance.SetCursorGUI(GameCursor.CursorType.NORMAL);
            ClipMaker cmaker = GetComponent<ClipMaker>();
            if (cmaker != null)
            {
                if (cmaker.videoManager.GetClipCount() >= 8)
                {
                    transform.SetParent(originalParent);
                    transform.SetAsFirstSibling();
                    transform.position = startPosition;
                    return;
                }
                cmaker.videoManager.ui_video_editor.RefreshCanBuyClips();
            }

            if (cancel)
            {
                transform.SetParent(originalParent);
                transform.SetSiblingIndex(original_index);
                transform.localPosition = Vector3.zero;
                resetClip();
            }
        }
    }

    /// <summary>
    /// Takes the current parent as the new home, for use after the item has been placed in another
    /// container.
    /// </summary>
    public void resetOriginalParent()
    {
        originalParent = transform.parent;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        bool process = true;
        // Mouse drags count only with the left button. Under gamepad control no button check is
        // made.
        if (!InputEventManager.IsGamePadControlled)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                process = false;
        }

        if (process)
        {
            SoundManager.playSound("editor_pick_clip", 0);
            if (transform.parent == originalParent)
            {
                original_index = transform.GetSiblingIndex();
            }
            else {
                original_index = -1;
            }
            disableOnEndDrag = false;
            itemBeingDragged = gameObject;
            // Under gamepad control the item keeps its parent, and startPosition keeps its old
            // value.
            if (!InputEventManager.IsGamePadControlled)
            {
                startPosition = transform.position;
            }
            startParent = transform.parent;
            if (!InputEventManager.IsGamePadControlled)
            {   transform.SetParent(floatingParent);
            }
            // Lets raycasts pass through the dragged item so the pointer can reach drop targets
            // underneath it.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            GameCursor.instance.SetCursorGUI(GameCursor.CursorType.GRAB);
            ClipMaker cmaker = this.transform.GetComponent<ClipMaker>();
            if (cmaker != null)
            {
                if (cmaker.editPointPrevGO != null) {
                    cmaker.editPointPrevGO.SetActive(false);
                }
                if (cmaker.editPointNextGO != null) {
                    cmaker.editPointNextGO.SetActive(false);
                }
                cmaker.resetColors();
                if (video_preview != null) {
                    video_preview.texture = cmaker.video_preview.texture;
                    video_preview.gameObject.SetActive(true);
                }

                // When a clip from its home list is picked up by gamepad, it is dropped at once
                // onto the video manager's content drop target, with null event data.
                if (original_index != -1 && InputEventManager.IsGamePadControlled)
                {
                    cmaker.videoManager.slotParentContentDrop.OnDrop(null);
                }
            }
            dragging = true;
            EventMessagingManager.TriggerEvent(new Event_DragStart());
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        bool process = true;
        if (!InputEventManager.IsGamePadControlled)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                process = false;
        }

        if (process)
        {
            // Only mouse drags move the item here. Gamepad drags are not repositioned in this
            // method.
            if (!InputEventManager.IsGamePadControlled)
            {
                SetDraggedPosition(eventData);
            }
        }
    }

    void SetDraggedPosition(PointerEventData data)
    {
        if (!InputEventManager.IsGamePadControlled)
        {
            if (data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
                m_DraggingPlane = data.pointerEnter.transform as RectTransform;

            Vector3 globalMousePos;

            // Projects the pointer onto the plane. If the projection fails, the item stays where
            // it was for this frame.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
            {
                rt.position = globalMousePos;
                rt.localRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// The this == null check catches a component that has already been destroyed, because Unity's
    /// overloaded equality treats that as null. Event_DragEnd is sent on every call. The rest runs
    /// only for left-button mouse drags with event data.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (this == null)
        {
            return;
        }
        EventMessagingManager.TriggerEvent(new Event_DragEnd());

        bool process = true;
        if (!InputEventManager.IsGamePadControlled)
        {
            if (eventData == null ||  eventData.button != PointerEventData.InputButton.Left)
            {
                process = false;
            }
        }
        
        if (process && !InputEventManager.IsGamePadControlled)
        {
            if (this == null)
            {
                return;
            }

            if (rt != null)
            {
                rt.localScale = new Vector3(1, 1, 1);
            }
            SoundManager.playSound("editor_drop_clip", 0);
            itemBeingDragged = null;
            dragging = false;
            CanvasGroup cGroup = GetComponent<CanvasGroup>();
            if (cGroup != null)
            {
                cGroup.blocksRaycasts = true;
            }
            GameCursor.instance.SetCursor(GameCursor.CursorType.NORMAL, false);

            ClipMaker cmaker = GetComponent<ClipMaker>();
            if (cmaker != null && cmaker.videoManager != null)
            {
                // With 8 or more clips, the item goes back to the top of its home and the
                // remaining steps, including the disableOnEndDrag check, are skipped.
                if (cmaker.videoManager.GetClipCount() >= 8)
                {
                    transform.SetParent(originalParent);
                    transform.SetAsFirstSibling();
                    return;
                }
                cmaker.videoManager.ui_video_editor.RefreshCanBuyClips();
                cmaker.videoManager.ui_video_editor.UpdatePublishButton();
            }
            // Still under floatingParent means no drop handler moved it. An item that began
            // outside its home goes home, and an effect item is also removed from its editor. One
            // that began at home is reparented without keeping its world position.
            if (transform.parent == floatingParent)
            {
                if (startParent != originalParent)
                {
                    transform.SetParent(originalParent);
                    transform.SetAsFirstSibling();
                    UIVideoEditorEffectsItem efect = transform.GetComponent<UIVideoEditorEffectsItem>();
                    if (efect != null && efect.editor != null)
                    {
                        efect.editor.RemoveEffect(efect);
                    }
                    resetClip();
                }
                else
                {
                    transform.SetParent(startParent, false);
                    transform.SetAsFirstSibling();
                    resetClip();
                }
            }
            else
            {
                // A drop target reparented the item, so it is centred in its new parent.
                transform.localPosition = Vector3.zero;
            }
            if (disableOnEndDrag)
            {
                gameObject.SetActive(false);
                disableOnEndDrag = false;
            }
        }
    }

    void Update()
    {
        if (dragging)
        {
                // Swings the x scale between 1.05 and 1.15 around the 1.1 used for y and z. At 6
                // rad/s one cycle lasts about 1.05 s, and unscaled time keeps it running even
                // while the time scale is 0.
                float offset = 0.05F * Mathf.Cos(Time.realtimeSinceStartup * 6F);
                rt.localScale = new Vector3(1.1F + offset, 1.1F, 1.1F);   
        }
    }

    /// <summary>
    /// Makes VideoEditManager recalculate. For clip items it also passes the starting index (-1 if
    /// the drag began elsewhere) and restores the clip's colours.
    /// </summary>
    void resetClip()
    {
        VideoEditManager.force_recalculate = true;
        ClipMaker cmaker = GetComponent<ClipMaker>();
        if (cmaker != null)
        {
            VideoEditManager.removed_index = original_index;
            cmaker.resetColors();
        }
    }
}
