/*
 * Save-slot list screen. PreInit instantiates and fills one UIMainPanelSlot for each save file
 * name from SaveGameDataManager. Each In then refreshes every slot's look from its channel type
 * and the premium purchases, greying out slots whose Music or Cocina channel is not bought. The
 * slots share this screen's isLoadingSomething flag and call enableAllSlots, Init and In on it
 * after a failed load or a delete. Cancel returns to the main screen.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMainLoad : UIMainScreen
{
    public GameObject slotPrefab;
    public Transform contents;
    public UIPopupAlert popup;
    public ScrollOptimizer scrollRect;

    // Because we need to change their interactable attribute when the screen is beign animated
    private List<UIMainPanelSlot> slotList;

	[HideInInspector]
    public bool isLoadingSomething;

    void OnEnable()
    {
        InputEventManager.OnCancel += OnCancel;
    }

    void OnDisable()
    {
        InputEventManager.OnCancel -= OnCancel;
    }

    public override void PreInit()
    {
        // The list is built once; save files added later do not appear until PreInit runs again.
        List<string> slots = SaveGameDataManager.Instance.GetSlots();

        slotList = new List<UIMainPanelSlot>();
        for (int i = 0; i < slots.Count; i++)
        { 
            string filename = slots[i];

            UIMainPanelSlot item = GetBoxItem(i);
            slotList.Add(item);
            
            // The empty callback means a deleted slot triggers no extra action here.
            item.Fill(this, null, filename, popup, delegate () {
            });
        }
    }

    public override void In(DelegateOnFinish _callback = null)
    {
        base.In(_callback);

        bool premiumMusicThemePurchased = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Music);
        bool premiumCookingThemePurchased = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Cocina);
        
        for (int i = 0; i < slotList.Count; i++)
        {
            // Controlled by UI (animation process)
            slotList[i].buttonLoad.interactable = false;

            SaveGameDataManager.SaveMetadata meta = SaveGameDataManager.SaveMetadata.parse(slotList[i].filename);
            
			// Each slot prefab must have a child named DisabledMobile with an Image, or this
			// lookup throws.
			Image disabledButton = slotList[i].transform.Find("DisabledMobile").GetComponent<Image>();
			// Slots whose channel type matches none of the three branches keep their previous
			// Image and Button state.
			if (meta.channel_type == (int)ChannelDAO.ChannelType.Cocina)
            {
				slotList[i].GetComponent<Image>().enabled = premiumCookingThemePurchased;
				slotList[i].GetComponent<Button>().interactable = premiumCookingThemePurchased;
				if (!premiumCookingThemePurchased) {
					// A 0.7 grey tint marks a premium slot that cannot be loaded until its channel
					// is bought.
					disabledButton.color = new Color(0.7f,0.7f,0.7f);
				} 
				else {
					disabledButton.color = Color.white;
				}
            }
			else if (meta.channel_type == (int)ChannelDAO.ChannelType.Music)
			{
				slotList[i].GetComponent<Image>().enabled = premiumMusicThemePurchased;
				slotList[i].GetComponent<Button>().interactable = premiumMusicThemePurchased;
				if (!premiumMusicThemePurchased) {
					disabledButton.color = new Color(0.7f,0.7f,0.7f);
				} 
				else {
					disabledButton.color = Color.white;
				}
			}
			else if (meta.channel_type == (int)ChannelDAO.ChannelType.Default)
			{
				slotList[i].GetComponent<Image>().enabled = true;
				slotList[i].GetComponent<Button>().interactable = true;
				disabledButton.color = Color.white;
			}
        }

        isLoadingSomething = false;
    }

    /// <summary>
    /// Used by slots to block or restore every load button at once.
    /// </summary>
    public void disableAllSlots()
    {
        for (int i = 0; i < slotList.Count; i++)
        {
                slotList[i].buttonLoad.interactable = false;
        }
    }
    public void enableAllSlots()
    {
        for (int i = 0; i < slotList.Count; i++)
        {
                slotList[i].buttonLoad.interactable = true;
        }
    }

    private UIMainPanelSlot GetBoxItem(int listPos)
    {
        // Inserta un elemento en el visor de scroll (se creará un elemento grafico)
        GameObject boxItem = Instantiate(slotPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        boxItem.transform.SetParent(contents, false);
        boxItem.transform.localPosition = Vector3.zero;
        boxItem.transform.localScale = Vector3.one;
        // Names get a 1-based suffix: index 0 yields the clone's name followed by 1.
        boxItem.name += (listPos + 1);

        boxItem.SetActive(true);

        return boxItem.GetComponent<UIMainPanelSlot>();
    }

    public void OnCancel()
    {
        UIMainController.instance.ChangeScreen(UIMainController.MAIN_SCREEN.MAIN);
    }
}
