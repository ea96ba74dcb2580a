/*
 * Lists one box per shown order in the selected player's action queue and keeps the list in step
 * lazily. Game events, the player's order events, box buttons and a change of the current order id
 * only set dirty. Update rebinds when the selected player changes, then calls Refresh. Refresh
 * drops boxes whose order left the queue, creates or updates one box per order, and lays them out
 * in queue order.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGameActions : MonoBehaviour
{
	public UIGameBoxAction originalBoxAction;
	public Transform trContent;

	private List<UIGameBoxAction> boxes = new List<UIGameBoxAction>();
	private PlayerStateManager player;
	private int lastCurrentOrderId = -1;
	private bool dirty = true;

	void Awake()
	{
		// The template stays hidden; CreateBox clones it and activates each clone.
		originalBoxAction.gameObject.SetActive(false);
		Game.eventUIShouldInit += Init;
		Game.eventYoutuberSelected += OnYoutuberSelected;
	}

	void OnDestroy()
	{
		Game.eventUIShouldInit -= Init;
		Game.eventYoutuberSelected -= OnYoutuberSelected;
		Unbind();
	}

	void Init()
	{
		// Unbinding sets player to null, so the next Update binds the selected player again. Dirty
		// forces a full rebuild from the empty box list.
		Unbind();
		foreach (UIGameBoxAction box in boxes)
		{
			if (box != null)
			{
				Destroy(box.gameObject);
			}
		}
		boxes.Clear();
		dirty = true;
	}

	void Update()
	{
		// Nothing is drawn until the game has loaded and has at least one player.
		if (Game.instance == null || Game.instance.loading || !Game.instance.loaded || Engine.Get() == null
			|| Game.instance.player == null || Game.instance.player.Length == 0)
		{
			return;
		}

		PlayerStateManager selected = Game.instance.GetSelectedPlayerStateManager();
		if (selected != player)
		{
			Unbind();
			Bind(selected);
		}

		//el paso de una orden de la cola a la actual no avisa con ningun evento
		int currentId = player != null && player.currentOrderQueue != null ? player.currentOrderQueue.id : -1;
		if (currentId != lastCurrentOrderId)
		{
			lastCurrentOrderId = currentId;
			dirty = true;
		}

		if (dirty)
		{
			Refresh();
		}
	}

	void Bind(PlayerStateManager p)
	{
		player = p;
		if (player != null)
		{
			player.event_OrdererQueued += OnOrderChanged;
			player.event_OrdererEnded += OnOrderChanged;
			player.event_OrderCancelled += OnOrderCancelled;
			player.event_OrderPaused += OnOrderPaused;
			player.event_OrderResumed += OnOrderResumed;
		}
		dirty = true;
	}

	void Unbind()
	{
		if (player != null)
		{
			player.event_OrdererQueued -= OnOrderChanged;
			player.event_OrdererEnded -= OnOrderChanged;
			player.event_OrderCancelled -= OnOrderCancelled;
			player.event_OrderPaused -= OnOrderPaused;
			player.event_OrderResumed -= OnOrderResumed;
		}
		player = null;
	}

	void OnYoutuberSelected()
	{
		dirty = true;
	}

	void OnOrderChanged(OrderQueue order)
	{
		dirty = true;
	}

	void OnOrderCancelled(int id)
	{
		dirty = true;
	}

	void OnOrderPaused()
	{
		dirty = true;
	}

	void OnOrderResumed(long youtuberId)
	{
		dirty = true;
	}

	public void SetDirty()
	{
		dirty = true;
	}

	static bool IsShown(OrderQueue o)
	{
		// Orders with no action, and walk orders, get no box.
		return o != null && o.order != EOrderActions.OA_None && o.order != EOrderActions.OA_WalkTo;
	}

	void Refresh()
	{
		dirty = false;

		List<OrderQueue> orders = new List<OrderQueue>();
		if (player != null && player.actionQueue != null)
		{
			foreach (OrderQueue o in player.actionQueue)
			{
				if (IsShown(o))
				{
					orders.Add(o);
				}
			}
		}

		// Goes backwards so RemoveAt skips no entry. Null entries are boxes already destroyed. The
		// rest are taken out of the list before Hide, so the later RemoveBox from Disable finds
		// nothing.
		for (int i = boxes.Count - 1; i >= 0; i--)
		{
			UIGameBoxAction box = boxes[i];
			if (box == null)
			{
				boxes.RemoveAt(i);
			}
			else if (!orders.Exists(o => o.id == box.order.id))
			{
				boxes.RemoveAt(i);
				box.Hide();
			}
		}

		for (int i = 0; i < orders.Count; i++)
		{
			OrderQueue o = orders[i];
			UIGameBoxAction box = boxes.Find(b => b.order.id == o.id);
			if (box == null)
			{
				box = CreateBox();
				boxes.Add(box);
			}
			box.SetData(o, player, this);
		}

		// Orders the boxes by their order's index in the queue. For example, queue ids [7, 3] with
		// boxes [3, 7] give [7, 3], and sibling indices 0 and 1 then lay them out that way.
		boxes.Sort((a, b) => orders.FindIndex(o => o.id == a.order.id).CompareTo(orders.FindIndex(o => o.id == b.order.id)));
		for (int i = 0; i < boxes.Count; i++)
		{
			boxes[i].transform.SetSiblingIndex(i);
		}

		// With no boxes left, an active gamepad panel of the actions list is ended.
		if (boxes.Count == 0 && GamepadGUIController.instance != null && GamepadGUIController.instance.IsPanelActive(UIController.instance.uiGame.uiActionsPanel))
		{
			GamepadGUIController.instance.EndPanel(UIController.instance.uiGame.uiActionsPanel);
		}
	}

	UIGameBoxAction CreateBox()
	{
		GameObject go = Instantiate(originalBoxAction.gameObject, Vector3.zero, Quaternion.identity);
		go.transform.SetParent(trContent, false);
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		return go.GetComponent<UIGameBoxAction>();
	}

	public void RemoveBox(UIGameBoxAction box)
	{
		boxes.Remove(box);
	}

	public int GetNumOrdersInQueue()
	{
		// Refreshes first, so the count is current even between Updates; it counts only shown
		// orders.
		if (dirty)
		{
			Refresh();
		}
		return boxes.Count;
	}
}
