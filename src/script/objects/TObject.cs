using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of every object of the house the players use. It keeps itself in Game.tObjects, knows its item id and
/// its group (the PC zone it belongs to), whether somebody is using it and the queue of players waiting for it.
/// A click on it (the pointer on the object, or the action button with the cursor over its collider) reaches its
/// IInteractable.ClickedObject.
/// </summary>
public class TObject : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Object")]
    public int id;
    public int group;

    [HideInInspector]
    public bool isBeingUsed;
    [HideInInspector]
    public bool hasUpdate;

    const float maxClickDistance = 1000f;
    static bool listeningAction;

    public virtual void Awake()
    {
        Register();

        if (!listeningAction)
        {
            listeningAction = true;
            InputEventManager.OnAction += OnActionButton;
        }
    }

    public virtual void Start()
    {
        Register();
    }

    void OnDestroy()
    {
        Game game = Game.instanceLight;
        if (game != null && game.tObjects != null)
        {
            game.tObjects.Remove(this);
        }
    }

    void Register()
    {
        Game game = Game.instance;
        if (game == null)
        {
            return;
        }
        if (game.tObjects == null)
        {
            game.tObjects = new List<TObject>();
        }
        game.tObjects.RemoveAll(o => o == null);
        if (!game.tObjects.Contains(this))
        {
            game.tObjects.Add(this);
        }
    }

    /// <summary>
    /// Called by Engine each real time update when hasUpdate is set
    /// </summary>
    public virtual void MyUpdate()
    {
    }

    public virtual int GetGroup()
    {
        return group;
    }

    public virtual int GetUniqueID()
    {
        return id;
    }

    /// <summary>
    /// The webcam that records the player while he uses this object
    /// </summary>
    public virtual CameraWebCamRealtimeRT GetCameraWebcamController()
    {
        return GetComponentInChildren<CameraWebCamRealtimeRT>(true);
    }

    #region Use queue

    // Game keeps one queue per group; the PCs queue apart from the consoles of their zone
    int GetQueueGroup()
    {
        if (this is TComputer)
        {
            return GetGroup() + 10;
        }
        return GetGroup();
    }

    public void AddToUseQueue(PlayerStateManager pmanager)
    {
        if (pmanager == null || Game.instance == null)
        {
            return;
        }
        Game.instance.AddToUseQueue(GetQueueGroup(), pmanager);
    }

    public PlayerStateManager NextUser()
    {
        if (Game.instance == null)
        {
            return null;
        }
        return Game.instance.NextUser(GetQueueGroup());
    }

    public bool IsNextUser(PlayerStateManager pmanager)
    {
        if (Game.instance == null)
        {
            return true;
        }
        return Game.instance.IsNextUser(GetQueueGroup(), pmanager);
    }

    public void RemoveFromQueue(PlayerStateManager pmanager)
    {
        if (pmanager == null || Game.instance == null)
        {
            return;
        }
        Game.instance.RemoveFromQueue(GetQueueGroup(), pmanager);
    }

    #endregion

    #region Clicks

    // The pointer clicked the object (or one of its children)
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || !CanBeClicked())
        {
            return;
        }
        Vector3 world = eventData.pointerCurrentRaycast.gameObject != null ? eventData.pointerCurrentRaycast.worldPosition : transform.position;
        Click(world);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OutlineObject outline = GetComponent<OutlineObject>();
        if (outline != null)
        {
            outline.SetHover(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OutlineObject outline = GetComponent<OutlineObject>();
        if (outline != null)
        {
            outline.SetHover(false);
        }
    }

    void Click(Vector3 world)
    {
        IInteractable interactable = this as IInteractable;
        if (interactable != null)
        {
            interactable.ClickedObject(world);
        }
    }

    // Only reachable through an enabled collider, as the camera ray is
    bool CanBeClicked()
    {
        if (!IsWorldInputAvailable())
        {
            return false;
        }
        Collider[] colliders = GetComponentsInChildren<Collider>();
        if (colliders.Length == 0)
        {
            return true;
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].enabled)
            {
                return true;
            }
        }
        return false;
    }

    static bool IsWorldInputAvailable()
    {
        Game game = Game.instanceLight;
        if (game == null || !game.loaded || game.loading)
        {
            return false;
        }
        return game.cameras == null || game.cameras.ActiveCamera == null;
    }

    /// <summary>
    /// The object under the cursor: the ray of the main camera through the cursor, when the cursor is over no UI
    /// </summary>
    public static TObject GetObjectUnderCursor(out Vector3 point)
    {
        point = Vector3.zero;
        Game game = Game.instanceLight;
        if (!IsWorldInputAvailable() || game.cameras == null || game.cameras.mainCamera == null || UIBoxCursorPad.instance == null)
        {
            return null;
        }
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            return null;
        }
        Ray ray = game.cameras.mainCamera.ScreenPointToRay(UIBoxCursorPad.instance.ScreenPosition());
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit, maxClickDistance))
        {
            return null;
        }
        point = hit.point;
        return hit.transform.GetComponentInParent<TObject>();
    }

    // The action button (mouse click or pad): the object under the cursor gets the click
    static void OnActionButton()
    {
        Vector3 point;
        TObject obj = GetObjectUnderCursor(out point);
        if (obj != null)
        {
            obj.Click(point);
        }
    }

    #endregion
}
