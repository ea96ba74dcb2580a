/*
 * Rebuilds the channel's video list once per in-game day, or when force_update is set. It spawns
 * one UIBoxVideo for each video that VideoMaker.GetVideosDone returns for a count of 25, handing
 * each box the resolve popup, the parent screen and the info objects. Videos with an unresolved
 * strike are moved to the top. DetailsText activation, storing findInfraction and resetting the
 * gamepad panel happen on every call, even when the list is not rebuilt.
 */
using DAO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIChannelScreenSectionVideos : UIChannelScreenSection
{
	public long last_day_update = -1;

	public GameObject boxVideoPrefab;

	public Transform videosContainer;

	public UIGenericScreen parent;

	public GameObject resolve_strike_pad_info;

	public GameObject DetailsText;

	private bool findInfraction;

	private Channel channel;

	/// <summary>
	/// Unlike the stats section, no child is spared by name here; only active children are
	/// destroyed.
	/// </summary>
	private void DeleteChildren(Transform t)
	{
		System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject>();
		foreach (Transform item in t)
		{
			list.Add(item.gameObject);
		}
		list.ForEach(delegate(GameObject child)
		{
			if (child.activeSelf)
			{
				Object.Destroy(child);
			}
		});
	}

	private void OnEnable()
	{
	}

	public override void FillData(Channel _channel, bool _findInfraction = false)
	{
		DetailsText.SetActive(value: true);
		findInfraction = _findInfraction;
		long num = (long)Engine.Get().current_day;
		if (num != last_day_update || force_update)
		{
			channel = _channel;
			DeleteChildren(videosContainer);
			UIController.instance.lastPopup = parent;
			Videos videosDone = VideoMaker.GetVideosDone(channel.Id, 25);
			foreach (Video item in (System.Collections.Generic.List<Video>)videosDone)
			{
				UIBoxVideo videoBoxItem = GetVideoBoxItem();
				videoBoxItem.Init(item, UIController.instance.popup_resolve, parent, resolve_strike_pad_info, DetailsText, findInfraction);
				// A strike stays unresolved while Strike_fixed is below 3, the value that
				// ButtonPay and a successful ButtonNetwork write. Each such box is moved first, so
				// later ones end up above earlier ones.
				if (item.Strike > 0 && item.Strike_fixed < 3)
				{
					videoBoxItem.transform.SetAsFirstSibling();
				}
			}
			last_day_update = num;
			force_update = false;
		}
		if (GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.ResetPanel();
		}
		else
		{
			Debug.LogError("GamepadGUIController NULL! en " + base.gameObject.name);
		}
	}

	/// <summary>
	/// Waits 0.08 s of real time, unaffected by pause or time scale. It then either gives gamepad
	/// focus to the box's Button, or passes the box's rect (in viewport space) and the viewport
	/// rect to moveScroll. The second branch requires parent to be a UIChannelScreen.
	/// </summary>
	private IEnumerator DealyPos(UIBoxVideo selectedbox)
	{
		yield return new WaitForSecondsRealtime(0.08f);
		if (InputEventManager.IsGamePadControlled && GamepadGUIController.instance != null)
		{
			Button component = selectedbox.GetComponent<Button>();
			GamepadGUIController.instance.SetFirstItem(component);
		}
		else
		{
			ScrollRect component2 = ((UIChannelScreen)parent).VideoScroll.GetComponent<ScrollRect>();
			RectTransform viewport = component2.viewport;
			RectTransform rect = (RectTransform)selectedbox.gameObject.transform;
			Rect viewRect = viewport.rect;
			Rect rect2 = RectHelper.RectRelativeTo(rect, viewport);
			GamepadGUIController.moveScroll(component2, rect2, viewRect);
		}
	}

	private UIBoxVideo GetVideoBoxItem()
	{
		GameObject obj = Object.Instantiate(boxVideoPrefab, Vector3.zero, Quaternion.identity);
		// worldPositionStays false keeps the prefab's local layout under the container.
		obj.transform.SetParent(videosContainer, worldPositionStays: false);
		obj.SetActive(value: true);
		return obj.GetComponent<UIBoxVideo>();
	}
}
