/*
 * Implements a dropdown list. SetData stores the item data, and Fill rebuilds the rows from a
 * template object. OpenPopup toggles the panel with an iTween height animation. ItemClicked
 * updates the check mark and the label and raises eventClickedItem with the row's index. Update
 * closes the list once the event system's selection moves off both this object and every row.
 * isAnimating blocks a new show or hide while one is running, and the iTween completion callbacks
 * clear it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPopupList : MonoBehaviour 
{
	public float itemHeight = 40f;
	public Text mainLabel;
	public Image panelList;
	public RectTransform trpanelContent;
	public GameObject itemInstace;

	public UIPopupItemData[] data;

	public int currentSelected = -1;
	public GameObject goCheckMark;
	public RectTransform rectPanel;

	private string default_text = string.Empty;
	private bool isAnimating = false;
	/// <summary>
	/// Rows built by Fill; null until the first Fill runs.
	/// </summary>
	private UIPopupItem[] items;

	private float wantedSizeDeltaY;

	public event System.Action<int> eventClickedItem = null;

	void Awake()
	{
		// The label's starting text becomes the key passed to LocaleManager.getLiteral whenever
		// nothing is selected.
		default_text = mainLabel.text;
	}

	void OnEnable()
	{
		isAnimating = false;
	}

	#region UI Animations

	void OnUpdateSizeDeltaY(float value)
	{
		rectPanel.sizeDelta = new Vector2(rectPanel.sizeDelta.x, value);
	}

	void OnCompleteHide()
	{
		isAnimating = false;
		panelList.gameObject.SetActive(false);
	}

	void OnCompleteShow()
	{
		isAnimating = false;
	}

	void ShowItems()
	{
		if(isAnimating) return;

		// The panel height is 45 units per item plus one spare row, capped at 450: 3 items give
		// 180, and 12 items give 585, which is clamped to 450.
		wantedSizeDeltaY = (data.Length + 1) * 45f;
		wantedSizeDeltaY = Mathf.Clamp(wantedSizeDeltaY, 0f, 450f);

		isAnimating = true;

		panelList.gameObject.SetActive(true);
		// Starts at zero height so the tween grows the panel from nothing.
		rectPanel.sizeDelta = new Vector2(rectPanel.sizeDelta.x, 0f);
		iTween.ValueTo(gameObject, iTween.Hash("name", "itween", "from", 0f, "to", wantedSizeDeltaY, "time", 0.2f, "onupdatetarget", gameObject, "onupdate", "OnUpdateSizeDeltaY", "oncompletetarget", gameObject, "oncomplete", "OnCompleteShow"));

	}

	public void HideItems()
	{
		if(isAnimating) return;

		isAnimating = true;
		wantedSizeDeltaY = 0f;

		// Shrinks from the current height in 0.1 s; the panel object is deactivated only when
		// OnCompleteHide runs.
		iTween.ValueTo(gameObject, iTween.Hash("name", "itween", "from", rectPanel.sizeDelta.y, "to", wantedSizeDeltaY, "time", 0.1f, "onupdatetarget", gameObject, "onupdate", "OnUpdateSizeDeltaY", "oncompletetarget", gameObject, "oncomplete", "OnCompleteHide"));
	}


	#endregion

	bool ClickedAnyItem()
	{
		bool clickedItem = false;
		if (items != null)
		{
			foreach (var item in items)
			{
				if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == item.gameObject)
				{
					clickedItem = true;
					break;
				}

			}
		}
		return clickedItem;
	}


	void Update()
	{
		// Closes only while the list is open and the selection is neither the dropdown itself nor
		// any of its rows.
		if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject && !ClickedAnyItem() && panelList.gameObject.activeSelf)
		{
			HideItems();
		}
	}

	void Fill()
	{
		goCheckMark.SetActive(false);
		// Falls back to the current label text if Awake recorded an empty string.
		if(default_text == string.Empty) default_text = mainLabel.text;
		mainLabel.text = LocaleManager.getLiteral(default_text) ;

		if(items != null)
		{
			for(int i = 0; i < items.Length; i++)
			{
				// Old rows are destroyed before rebuilding, so repeated SetData calls do not pile
				// up rows.
				Destroy(items[i].gameObject);	
			}
		}
		items = new UIPopupItem[data.Length];
		for(int i = 0; i < data.Length; i++)
		{
			items[i] = ((GameObject)Instantiate(itemInstace, Vector3.zero, Quaternion.identity)).GetComponent<UIPopupItem>();
			items[i].transform.SetParent(trpanelContent);
			items[i].transform.localPosition = Vector3.zero;
			items[i].transform.localScale = Vector3.one;
			items[i].transform.localRotation = Quaternion.identity;
			items[i].gameObject.GetComponent<Toggle>().isOn = false;
			items[i].index = data[i].indexer;
			items[i].label.text = data[i].displayText;

		}
		// The template is hidden after cloning, and OpenPopup activates each row whenever the list
		// is toggled.
		itemInstace.SetActive(false);
		panelList.gameObject.SetActive(false);
	}

	public void SetData(UIPopupItemData[] newData)
	{
		data = newData;
		Fill();
	}

	public UIPopupItem[] GetItems()
	{
		return items;
	}

	public void OpenPopup()
	{
		if (panelList.gameObject.activeSelf)
		{
			HideItems();
		}else{
			ShowItems();
		}

		foreach(var item in items)
		{
			item.gameObject.SetActive(true);
		}
	}

	public void ItemClicked(UIPopupItem item)
	{
		// The check mark shows if any row's Toggle is on; if none is on, the label reverts to the
		// localized default text. The event is raised with item.index in both cases.
		bool haveSelected = false;
		foreach(var miItem in items)
		{
			if (miItem == null) continue;
			GameObject g = miItem.gameObject;
			if (!g) continue;
			Toggle t = g.GetComponent<Toggle>();
			if (t.isOn)
			{
				haveSelected = true;
			}
		}

		if (haveSelected)
		{
			goCheckMark.SetActive(true);
		}else{
			goCheckMark.SetActive(false);
			mainLabel.text = LocaleManager.getLiteral(default_text) ;
		}
		if(eventClickedItem != null)
		{
			eventClickedItem(item.index);
		}
	}
}
