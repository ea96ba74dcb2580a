/*
 * Chooses the cursor icon each frame and decides whether the cursor is shown. Input and drag
 * events only set flags, and Update reads them. Update casts a ray from the main camera through
 * the cursor pad position and takes a world branch when the pointer is off UI, the ray hits within
 * 1000 units and no ActiveCamera is set; otherwise it takes a UI branch. Animator triggers on the
 * pad mark cursor state changes, and visibility is settled at the end of every Update.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameCursorController : MonoBehaviour
{
    /// <summary>
    /// fire stays set until an Update branch consumes it, and actionPressed is cleared after every
    /// Update. rotate and zoom are cleared only in the world branch.
    /// </summary>
    private bool fire, actionPressed, rotate, zoom, draging;

	private UIBoxCursorPad cursorPad;

	public static GameCursorController instance;

	Selectable selectable;
	DragHandler dragHandler;
	PointerEventData pointer;
	List<RaycastResult> raycastResults = new List<RaycastResult>();

	void Awake()
	{
		// The static instance points at the last GameCursorController to wake.
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		Init();
	}

	public void Init()
    {
		InputEventManager.OnAction += OnAction;
        InputEventManager.OnActionPressed += OnActionPressed;
        InputEventManager.OnCameraRotate += OnRotate;
        InputEventManager.OnCameraZoom += OnZoom;
        InputEventManager.OnContinuosTabRight += OnPressRotate;

        // Captured once here; Update fetches it again while it is still null.
        cursorPad = UIBoxCursorPad.instance;

		EventMessagingManager.AddListener<Event_DragStart>(OnDragStart);
		EventMessagingManager.AddListener<Event_DragEnd>(OnDragEnd);
	}

	void OnDestroy()
	{
		InputEventManager.OnAction -= OnAction;
		InputEventManager.OnActionPressed -= OnActionPressed;
		InputEventManager.OnCameraRotate -= OnRotate;
        InputEventManager.OnCameraZoom -= OnZoom;
        InputEventManager.OnContinuosTabRight -= OnPressRotate;

        EventMessagingManager.RemoveListener<Event_DragStart>(OnDragStart);
		EventMessagingManager.RemoveListener<Event_DragEnd>(OnDragEnd);
	}

    void OnPressRotate()
    {
        setRotate(true);
    }

    void OnRotate(float x, float y)
	{
		setRotate(true);
	}

    void OnZoom(float z)
    {
        setZoom(true);
    }

    void OnAction()
	{
		fire = true;
	}

	void OnActionPressed()
	{
		actionPressed = true;
	}

	public void setRotate(bool b){ rotate = b; }
	public void setZoom(bool b) { zoom = b; }

	void OnDragStart(Event_DragStart dragEvent)
	{
		draging = true;
	}

	void OnDragEnd(Event_DragEnd dragEvent)
	{
		draging = false;
	}

	void Update()
	{
        if (cursorPad == null)
        {
            cursorPad = UIBoxCursorPad.instance;
        }

        if (Game.instance != null && Game.instance.loaded && Game.instance.cameras != null)
		{
			Ray ray = Game.instance.cameras.mainCamera.ScreenPointToRay(cursorPad.ScreenPosition());
			RaycastHit raycatHit;
			
			// Short-circuit order means the physics raycast runs only when the pointer is off UI.
			if (!EventSystem.current.IsPointerOverGameObject() && Physics.Raycast(ray, out raycatHit, 1000f) && Game.instance.cameras.ActiveCamera == null)
			{
				// Camera rotation or zoom wins over hover, with rotate taking precedence, and both
				// flags are cleared once shown.
				if (rotate || zoom)
				{
					if (rotate)
					{
						GameCursor.instance.SetCursor(GameCursor.CursorType.ROTATE, false);
					}
					else
					{
						GameCursor.instance.SetCursor(GameCursor.CursorType.ZOOM, false);
					}
					rotate = false;
					zoom = false;
				}
				else
				{
					// Only hits carrying TActionObject or PlayerStateManager can give a click
					// cursor; any other hit falls to NORMAL.
					if (raycatHit.transform.GetComponent<TActionObject>() != null||
                        raycatHit.transform.GetComponent<PlayerStateManager>() != null)
						{
						// A pending fire plays the Click trigger and is consumed; on a floor hit
						// the trigger plays without switching to CLICK.
						if (fire)
					    {
						    if (raycatHit.transform.GetComponent<TFloor>() == null)
						    {
							    GameCursor.instance.SetCursor(GameCursor.CursorType.CLICK, false);
							    if (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.CLICK)
							    {
								    cursorPad.GetComponent<Animator>().SetTrigger("Click");
							    }
							    fire = false; 
						    }
						    else
						    {
							    if (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.CLICK)
								{
									    cursorPad.GetComponent<Animator>().SetTrigger("Click");
								}
								fire = false;
							}
						}
						else
						{
							// Hovering a non-floor target plays Enter and shows CLICK. On the
							// floor the cursor returns to NORMAL, skipping the Normal trigger when
							// it is already NORMAL or LOAD.
							if (raycatHit.transform.GetComponent<TFloor>() == null)
							{
								if (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.CLICK)
								{
									cursorPad.GetComponent<Animator>().SetTrigger("Enter");
								}
								GameCursor.instance.SetCursor(GameCursor.CursorType.CLICK, false);
							}
							else
							{
								if (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.NORMAL && (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.LOAD))
								{
									cursorPad.GetComponent<Animator>().SetTrigger("Normal");
								}
								GameCursor.instance.SetCursor(GameCursor.CursorType.NORMAL, false);
							}
						}
					}
					else
					{
						if (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.NORMAL && (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.LOAD))
						{
							cursorPad.GetComponent<Animator>().SetTrigger("Normal");
						}
						GameCursor.instance.SetCursor(GameCursor.CursorType.NORMAL, false);
					}
				}
			}
			else
			{
				if (draging)
				{
					GameCursor.instance.SetCursor(GameCursor.CursorType.DRAG, false);
				}
				else
				{

					// UI hits are tested at the mouse position, not at the cursor pad position
					// used for the world ray.
					pointer = new PointerEventData(EventSystem.current);
					pointer.position = Input.mousePosition;

					EventSystem.current.RaycastAll(pointer, raycastResults);
					int resultCount = raycastResults.Count;

					if (raycastResults.Count > 0)
					{
						// Stops at the first hit, in result order, that has a DragHandler on
						// itself or its parent, or has a Selectable.
						for (int index = 0; index < resultCount; ++index)
						{
							dragHandler = raycastResults[index].gameObject.GetComponent<DragHandler>();

							if (dragHandler == null)
							{
								if (raycastResults[index].gameObject.transform.parent != null)
								{
									dragHandler = raycastResults[index].gameObject.transform.parent.GetComponent<DragHandler>();
								}
							}

							selectable = raycastResults[index].gameObject.GetComponent<Selectable>();

							if (dragHandler != null || selectable != null)
							{
								break;
							}
						}
					}

					// A drag handle takes precedence over a Selectable. It shows DRAG while the
					// action is held, which also consumes fire, and GRAB otherwise.
					if (dragHandler != null)
					{
						if (actionPressed)
						{
							GameCursor.instance.SetCursor(GameCursor.CursorType.DRAG, false);
							fire = false;
						}
						else
						{
							GameCursor.instance.SetCursor(GameCursor.CursorType.GRAB, false);
						}
					}
					else if (selectable != null)
					{
						// Selectables that are not interactable show NORMAL instead of CLICK.
						if (selectable.interactable)
						{
							GameCursor.instance.SetCursor(GameCursor.CursorType.CLICK, false);
						}
						else
						{
							GameCursor.instance.SetCursor(GameCursor.CursorType.NORMAL, false);
						}
					}
					else
					{
						if (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.NORMAL && (GameCursor.instance.getCurrentCursor() != GameCursor.CursorType.LOAD))
						{
							cursorPad.GetComponent<Animator>().SetTrigger("Normal");
						}
						GameCursor.instance.SetCursor(GameCursor.CursorType.NORMAL, false);
					}
				}
			}
		}
		// actionPressed lasts for a single Update, so DRAG shows only on an Update that follows an
		// OnActionPressed event.
		actionPressed = false;
		UpdateCursorVisibility();
	}

	private void UpdateCursorVisibility()
	{
		// Gamepad control always hides the cursor. Under mouse control it is shown unless the
		// loading screen is up, the intro cinematic is the active scene, a MiniJuego has started
		// or a MiniGameController mini-game is current.
		bool show = false;
		if (!InputEventManager.IsGamePadControlled)
		{ 
			show = true;
			if (UILoading.instance.IsShowing())
			{
				show = false;
			}
			if (Loader.ActualScene == Loader.Escenario.IntroCinematic)
			{
				show = false;
			}
			if (MiniJuego.instance != null && MiniJuego.instance.juegoIniciado)
			{
				show = false;
			}
			if (MiniGameController.currentMiniGame != null)
			{
				show = false;
			}
			
		}

		if (show)
		{
			GameCursor.instance.ShowCursor();
		}
		else
		{
			GameCursor.instance.HideCursor();
		}
	}
}
