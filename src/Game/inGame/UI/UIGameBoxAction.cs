/*
 * One box of the actions list. SetData shows an order's name, icon and state and picks its
 * buttons: pause only for running orders that can wait, and resume only for paused ones. Each
 * button forwards the order id to the player and marks the parent dirty. Hide locks the buttons
 * and plays the exit animation. Disable removes the box from its parent and destroys it, once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameBoxAction : MonoBehaviour
{
	public Text textAction;
	public Image iconAction;
	//un icono por orden, en el orden de EOrderActions
	public Sprite[] actionIcons;

	public GameObject currentGo;
	public GameObject pausedGo;

	public Button buttonCancel;
	public Button buttonPause;
	public Button buttonResume;

	[HideInInspector]
	public OrderQueue order;

	private PlayerStateManager player;
	private UIGameActions parent;
	private bool hiding;
	private bool disabled;

	void Awake()
	{
		buttonCancel.onClick.AddListener(OnButtonCancel);
		buttonPause.onClick.AddListener(OnButtonPause);
		buttonResume.onClick.AddListener(OnButtonResume);
	}

	public void SetData(OrderQueue _order, PlayerStateManager _player, UIGameActions _parent)
	{
		order = _order;
		player = _player;
		parent = _parent;

		gameObject.name = order.order.ToString();
		textAction.text = LocaleManager.getLiteral(order.order.ToString());

		// The icon array is indexed by the enum's integer value; a missing or null entry keeps the
		// current sprite.
		int index = (int)order.order;
		if (actionIcons != null && index < actionIcons.Length && actionIcons[index] != null)
		{
			iconAction.sprite = actionIcons[index];
		}

		bool isCurrent = player != null && player.currentOrderQueue != null && player.currentOrderQueue.id == order.id;
		// The current marker needs the order to be the player's current one and active; an
		// inactive order shows the paused marker instead.
		currentGo.SetActive(isCurrent && order.isActive);
		pausedGo.SetActive(!order.isActive);

		buttonCancel.interactable = true;
		buttonPause.gameObject.SetActive(order.isActive && CanBePaused());
		buttonResume.gameObject.SetActive(!order.isActive);
	}

	//solo los videos y los cursos se quedan en la cola esperando
	bool CanBePaused()
	{
		return order.order == EOrderActions.OA_CreateVideo || order.order == EOrderActions.OA_Course;
	}

	public void OnButtonCancel()
	{
		// Once hiding has started, button presses are ignored.
		if (player == null || hiding)
		{
			return;
		}
		player.CancelCurrentAction(order.id);
		if (parent != null)
		{
			parent.SetDirty();
		}
	}

	public void OnButtonPause()
	{
		if (player == null || hiding)
		{
			return;
		}
		player.PauseCurrentAction(order.id);
		if (parent != null)
		{
			parent.SetDirty();
		}
	}

	public void OnButtonResume()
	{
		if (player == null || hiding)
		{
			return;
		}
		player.ResumAction(order.id);
		if (parent != null)
		{
			parent.SetDirty();
		}
	}

	//Sale con su animacion; al acabar (BoxActionAnimEvents) se desactiva
	public void Hide()
	{
		if (hiding)
		{
			return;
		}
		hiding = true;
		buttonCancel.interactable = false;
		buttonPause.interactable = false;
		buttonResume.interactable = false;

		Animator anim = GetComponentInChildren<Animator>();
		// An inactive object cannot play the animation, so the box is disabled at once.
		if (anim != null && gameObject.activeInHierarchy)
		{
			anim.SetTrigger("Out");
		}
		else
		{
			Disable();
		}
	}

	public void Disable()
	{
		if (disabled)
		{
			return;
		}
		disabled = true;
		if (parent != null)
		{
			parent.RemoveBox(this);
		}
		// Checks that the component is still alive before destroying its object.
		if (this != null)
		{
			Destroy(gameObject);
		}
	}
}
