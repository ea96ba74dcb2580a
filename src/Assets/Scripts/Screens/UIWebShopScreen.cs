/*
 * Web shop screen with a main page of store icons, per-store shop panels loaded on demand, and a
 * text results panel driven by a search bar. CustomFillData lays out the icons from channel and
 * progress rules. It then either opens the store queued in the static directOpenStore or shows the
 * main page. ShowShop switches panels and, the first time a store is needed, instantiates its
 * prefab from Resources and caches the object and its UIGenericShop. current_screen and StoreDepth
 * drive cancel, back and home navigation. Closing first checks every cached shop's cart and asks
 * for confirmation when any holds items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWebShopScreen : UIGenericScreen
{
    private string basePath = "New_GUI/UIShop/Tiendas/";
    /// <summary>
    /// Relative prefab paths under basePath for each store; None, Main and TextResults map to no
    /// prefab because they are shown through uiMain or the results panel.
    /// </summary>
    private Dictionary<StoreType, string> storePrefabPaths = new Dictionary<StoreType, string> {
        {StoreType.None, string.Empty},
        {StoreType.Games, "UIAmazon"},
        {StoreType.Decoration, "UIIdea"},
        {StoreType.Technology, "UINewejj"},
        {StoreType.Food, "UISuperFood"},
        {StoreType.Clothing, "UITobby"},
        {StoreType.Consoles, "UIAllConsoles"},
        {StoreType.Main, string.Empty},
        {StoreType.Music, "UIRadiofy" },
        {StoreType.Instruments, "UIAllInstruments" },
        {StoreType.Ingredients, "Cocina/UIMarketChef" },
        {StoreType.Utensilios, "Cocina/UICookingGadgets" },
        {StoreType.TextResults, string.Empty },


    };

    /// <summary>
    /// Caches filled by InstantiateNewShop and keyed by store, so each store prefab is instantiated
    /// once and reused; both dictionaries get their entry together.
    /// </summary>
    private Dictionary<StoreType, GameObject> uiShopObjects;
    private Dictionary<StoreType, UIGenericShop> uiShopsScript;
    public GameObject uiMain;

    public GameObject uiPanelTextResults;
   
    public Text textResults;
    public Image imageResults;
    public InputField searchBar;
    //shops will appear only in array order. the will be first the active buttons
    public GameObject[] shopIconsActive;
    //and then blockers
    public GameObject[] shopIconsBlocker;
    //list that will contain an ordered of the active stores in this version of Videotubers, right order based on arrays before (not the same than storetype)
    private List<StoreType> activeStores;
    [Header("Legend")]
    //==LOCAL INFORMATION FOR MAIN CANVAS
    public Text actionButtonUIMainText; 
    /// <summary>
    /// current_screen is the type last passed to ShowShop, or None after CustomFillData shows the
    /// main page; lastOpenStore is the last real store opened and is used by the forward button.
    /// </summary>
    private StoreType current_screen = StoreType.Main;
    private StoreType lastOpenStore = StoreType.Main;
   

    /// <summary>
    /// Static request for the store to open on the next CustomFillData; None and Main both lead to
    /// the main page, and CustomFillData resets it to None after opening a real store.
    /// </summary>
    public static StoreType directOpenStore = StoreType.None;

   
	/// <summary>
	/// Values from 0 up are used as indices into shopIconsActive and shopIconsBlocker in
	/// CustomFillData, so those arrays must follow this order; None is -1 so it can mean no store.
	/// </summary>
	public enum StoreType
	{
		None = -1,
		Games = 0,
		Decoration = 1,
		Technology = 2,
		Food = 3,
		Clothing = 4,
		Consoles = 5,
		Main = 6,
		Music = 7,
		Instruments = 8,
		Ingredients = 9,
		Utensilios = 10,
        TextResults =11,
	}

    /// <summary>
    /// StoreType values from EnumUtil, which the search bar compares against localized shop names.
    /// </summary>
    private List<StoreType> _storeTypeList;

    private int _storeDepth;
    public int StoreDepth
    {
        get
        {
            return _storeDepth;
        }
        set
        {
            // Depth inside the current shop's own navigation; negative values are clamped, so
            // setting -1 stores 0 and OnButtonBack cannot take it below zero.
            _storeDepth = Mathf.Max(0, value);
        }
    }

    private void Awake()
    {
        // The lists and caches are created here, so ShowShop and CustomFillData must not run
        // before Awake.
        _storeTypeList = EnumUtil.GetValueList<StoreType>();
        uiShopObjects = new Dictionary<StoreType, GameObject>();
        uiShopsScript = new Dictionary<StoreType, UIGenericShop>();
        activeStores = new List<StoreType>();
        StoreDepth = 0;
    }

	public override void OnDisable ()
	{
		base.OnDisable();
		// Removes the cancel handler that In added.
		InputEventManager.OnCancel -= OnCancel;
	}

    private void HideAll()
    {
        // Deactivates every cached store panel, the main page and the results panel; the caller
        // then activates the one to show.
        foreach (GameObject so in uiShopObjects.Values)
        {
            so.SetActive(false);
        }
        uiMain.SetActive(false);
        uiPanelTextResults.SetActive(false);
    }

    public void  ShowShop(int shop){
        // Int overload for UI event wiring; the int is cast to StoreType, so 3 opens Food and -1
        // is ignored as None.
        ShowShop((StoreType)shop);
    }

    public void ShowShop(StoreType shop)
    {
        if( shop == StoreType.None)
        {
            return;
        }

        uiMain.SetActive(false);
        uiPanelTextResults.SetActive(false);
        HideAll();
        StoreDepth = 0;

        // A store that progress has not unlocked falls back to the main page, as Main does, and
        // the search bar is cleared there.
        if (shop == StoreType.Main || !ShopEnabled(shop))
        {
            uiMain.SetActive(true);
            searchBar.text = string.Empty;
        } else if (shop == StoreType.TextResults)
        {
            uiPanelTextResults.SetActive(true);
        } else
        {
            // The first visit instantiates and caches the store; later visits reuse the same
            // object.
            if (!uiShopObjects.ContainsKey(shop))
            {
                InstantiateNewShop(shop);
            }

            uiShopObjects[shop].SetActive(true);
            // Each time a store is shown it is reset to its first tab and filter, initialised
            // again with this screen as owner, and refilled.
            uiShopsScript[shop].currentTab = 0;
            uiShopsScript[shop].InitShop(this);
            uiShopsScript[shop].ResetFilter();
            uiShopsScript[shop].FillShop();
            lastOpenStore = shop;
        }

        // current_screen records the requested type even when the main page was shown instead;
        // OnCancel and In read it later.
        current_screen = shop;
        if (shop != StoreType.TextResults && shop != StoreType.Main)
        {
            // The search bar shows the store's localized name from _shop_name_ plus the enum name,
            // e.g. _shop_name_Food; SearchBarEndEdit matches typed text against the same keys.
            searchBar.text = LocaleManager.getLiteral("_shop_name_" + shop.ToString());

        }
    }

    private GameObject InstantiateNewShop(StoreType shop)
    {
        GameObject newShop;
        if (storePrefabPaths.ContainsKey(shop))
        {
            // For Ingredients this loads New_GUI/UIShop/Tiendas/Cocina/UIMarketChef.
            string path = basePath + storePrefabPaths[shop];
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab != null)
            {
                newShop = Instantiate(prefab, Vector3.zero, Quaternion.identity);
                // Parenting with worldPositionStays false keeps the prefab's local UI layout, and
                // sibling index 0 makes it draw behind the screen's other children.
                newShop.transform.SetParent(transform, false);
                newShop.transform.SetSiblingIndex(0);
                uiShopObjects.Add(shop, newShop);
                uiShopsScript.Add(shop, newShop.GetComponent<UIGenericShop>());
                return newShop;
            }
        }

        // Returns null when the store has no path entry or the prefab is not found, and nothing is
        // cached then.
        return null;
    }
    //return true if can buy it
    public bool ShopEnabled(StoreType shop)
    {
        // Decoration, Food and Clothing depend on progress elements; every other store counts as
        // enabled.
        switch (shop)
        {
            case StoreType.Decoration:
                return (Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.DecoShop));
            case StoreType.Food:
                return (Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.FoodShop));
            case StoreType.Clothing:
                return (Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.ClothShop));
            default:
                return true;
        }
    }
    
    //return true if have the channel to buy this type of store
    private bool ShopActive(StoreType shop)
    {
       
        ChannelDAO.ChannelType currentChannelType = Engine.GetChannelType();

        // Games and Consoles need the Gaming channel, Music and Instruments the Music channel, and
        // Utensilios and Ingredients the Cocina channel; other stores are active on every channel.
        switch (shop)
        {
            case StoreType.Games:
                return (currentChannelType == ChannelDAO.ChannelType.Gaming);
            case StoreType.Consoles:
                return (currentChannelType == ChannelDAO.ChannelType.Gaming);
            case StoreType.Music:
                return (currentChannelType == ChannelDAO.ChannelType.Music);
            case StoreType.Instruments:
                return (currentChannelType == ChannelDAO.ChannelType.Music);
            case StoreType.Utensilios:
                return (currentChannelType == ChannelDAO.ChannelType.Cocina);
            case StoreType.Ingredients:
                return (currentChannelType == ChannelDAO.ChannelType.Cocina);
            default:
                return true;
        }
    }

    public void CustomFillData()
    {
      
        activeStores.Clear();
        // activeStores starts with None at index 0, followed by the active stores in icon array
        // order.
        activeStores.Add(StoreType.None);
        
        // All blockers start hidden; BlockStore shows again the ones for stores progress has not
        // unlocked.
        for (int i = 0; i < shopIconsBlocker.Length; i++)
        {
            if (shopIconsBlocker[i])
            {
                shopIconsBlocker[i].SetActive(false);
            }
        }
        for (int i = 0; i < shopIconsActive.Length; i++)
        {
       
            if (shopIconsActive[i])
            {
                shopIconsActive[i].SetActive(true);

                // The array index is read as a StoreType, e.g. i = 7 checks Music; a store for
                // another channel has its icon's parent hidden, so its slot leaves the main page.
                if (!ShopActive((StoreType)i))
                {
                    HideStoreIcon(shopIconsActive[i]);
                }
                else
                {
                    activeStores.Add((StoreType)i);
                }

                // An icon whose store is locked is swapped for the blocker at the same index, so
                // shopIconsBlocker must cover every index used here.
                if (!ShopEnabled((StoreType)i))
                {
                    BlockStore((StoreType)i);
                }
            }
        }
        
        // A queued store opens directly and the request is cleared; otherwise the main page is
        // shown with current_screen set to None, which OnCancel treats as a reason to close.
        if (directOpenStore != StoreType.None && directOpenStore != StoreType.Main)
        {
            ShowShop(directOpenStore);
            directOpenStore = StoreType.None;
           
        } else
        {
            current_screen = StoreType.None;
            HideAll();
            uiMain.SetActive(true);

            searchBar.text = string.Empty;
        }

    }

    private void HideStoreIcon(GameObject active_button)
    {
        // The parent is hidden rather than the button, so the whole slot holding the icon
        // disappears.
        active_button.transform.parent.gameObject.SetActive(false);
       
    }

    private void BlockStore(StoreType shoptype)
    {

        shopIconsActive[(int)shoptype].SetActive(false);
        shopIconsBlocker[(int)shoptype].SetActive(true);
    }

    //When press key cancel
	public void OnCancel()
	{
        // Cancel is ignored while the gamepad controller is inside an item of this screen or a
        // popup is open.
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(this.gameObject))
        {
            return;
        }

        if (UIController.instance.IsTherePopupVisible())
        {
            return;
        }

        // On the main page, with nothing open, or with a type that has no cached shop such as
        // TextResults, cancel closes the whole screen.
        if (current_screen == StoreType.None || current_screen == StoreType.Main || !uiShopsScript.ContainsKey(current_screen))
        {
            OnButtonClose();
            return;
        }
      
        // While the current shop's loading object is active, cancel does nothing.
        if (uiShopsScript[current_screen].loading.activeSelf)
        {
            return;
        }

        OnButtonBack();
    }

    public void OnButtonClose()
    {
        // c stays true only if no cached shop has items in its cart.
        bool c = true;
        foreach (UIGenericShop shop in uiShopsScript.Values)
        {
            if (shop != null && shop.itemsOnCart())
                c = false;
        }

        // With items in any cart, closing outside the tutorial needs confirmation: the profile
        // photo is fetched first, and its callback opens the confirm popup. Accepting clears all
        // carts, hides the screen and cancels player 0's action; in the tutorial these steps run
        // without asking. This path returns early, so the HUD and story steps below run only when
        // all carts are empty.
        if (!c)
        {
            if (!UIController.instance.IsTherePopupVisible())
            {

                //======= TUTORIAL, CLOSE SHOP TRYING TO BUY ===========

                if (!Engine.Get().tutorial.istutorialActive)
                {
                    UIController.instance.GetOldMeFace((sProfilePhoto, data) =>
                       UIController.instance.ShowConfirmPopup(LocaleManager.getLiteral("_text_close_shop"), LocaleManager.getLiteral("_aceptar"), LocaleManager.getLiteral("_cancelar"),
                           (ok) =>
                           {
                               if (ok)
                               {
                                   ClearAllCarts();
                                   Out();
                                   Game.instance.player[0].CancelCurrentAction();
                               }
                               return;
                           }));

                }
                else
                {
                    ClearAllCarts();
                    Out();
                    Game.instance.player[0].CancelCurrentAction();
                }


                //======= FIN DE TUTORIAL ===========
            }
        
            return;
        }
        
        // A tutorial popup still open is confirmed before the screen closes.
        if (UIController.instance != null && UIController.instance.tutorial.popup.activeInHierarchy)
            UIController.instance.tutorial.ButtonPopupOK();

        Out();
        Game.instance.player[0].CancelCurrentAction();
        Game.instance.GetEngine().miniHistorias.CheckKeyPoint(MiniHistorias.KeyPoint.AfterTienda);
        UIController.instance.uiGame.EnableHUD(true);

        UIController.instance.screenLoadingAlert.SetActive(false);
        // Player 0 is skipped. Any other player with a create-video order who is in PA_StandThink
        // has all orders cancelled and goes idle. It then gets a new create-video order queue and
        // starts CreateVideo again.
        for (int i = 0; i < Game.instance.player.Length; i++)
        {
            if (i != 0 && Game.instance.player[i].currentOrder == EOrderActions.OA_CreateVideo && Game.instance.player[i].currentAction == EPlayerActions.PA_StandThink)
            {
                Game.instance.player[i].CancelAllOrders();
                Game.instance.player[i].ChangeState(EPlayerStates.PS_Idle);
                EOrderActions auto = EOrderActions.OA_CreateVideo;
                OrderQueue oq = new OrderQueue(auto, Game.instance.player[i]);
                Game.instance.player[i].currentOrderQueue = oq;
                Debug.Log("frito estoy");
                Game.instance.player[i].CreateVideo();
            }

        }
    }

    public void OnButtonBack()
    {
        // At depth 0 back goes to the main page; deeper, the current shop steps back and the depth
        // drops by one, so from depth 2 two presses reach the shop's top level and a third goes
        // home.
        if (StoreDepth == 0)
        {
            OnButtonHome();
        }
        else
        {
            uiShopsScript[current_screen].backClicked();
            StoreDepth--;
        }
    }

    public void OnButtonForward()
    {
        // Reopens the last real store; directOpenStore is left holding that store afterwards.
        directOpenStore = lastOpenStore;
        ShowShop(directOpenStore);
        StoreDepth = 0;
    }

    public void OnButtonHome()
    {
        // Leaving a store on the Music channel stops the channel's audio core and starts the
        // general music if it is not playing.
        if (Engine.GetChannelType()== ChannelDAO.ChannelType.Music)
        {
            Engine.Get().audioCore.StopMusic();
        }

        if (!SoundManager.isMusicPlaying())
        {
            SoundManager.playMusic();
        }

        // A single backClicked is sent whatever the depth, then the depth is reset.
        if (StoreDepth != 0)
        {
            uiShopsScript[current_screen].backClicked();
            StoreDepth = 0;
        }
        // Setting Main makes CustomFillData rebuild the icons and show the main page.
        directOpenStore = StoreType.Main;
        CustomFillData();

    }

    public override void In(UIGenericScreen.delegate_InFinished callback = null)
    {
        base.In();
        if (callback != null) callback();
        InputEventManager.OnCancel += OnCancel;
        // Entering hides the controls info, sends the missions animator its out trigger and hides
        // the upper HUD canvas; Out reverses these.
        UIController.instance.uiGame.uiControlsInfo.SetActive(false);

        UIController.instance.uiGame.animatorMissions.ResetTrigger("in");
        UIController.instance.uiGame.animatorMissions.SetTrigger("out");
        UIController.instance.HideSupCanvasHUD();
      
        PlayerStateManager player1 = Game.instance.player[0];
        // The computer is taken from player 0's current object only when it is a TComputer;
        // otherwise null is passed on.
        TComputer computer = null;
        if (player1 != null && player1.currentObject != null && player1.currentObject is TComputer)
            computer = (TComputer)player1.currentObject;



        // current_screen keeps its value between openings, so reopening on the Technology store
        // while that computer is rendering or uploading shows an alert whose callback returns to
        // the main page.
        if (current_screen == StoreType.Technology && Game.instance.IsComputerRenderingOrUploading(computer))
        {
            //bloquear el pc
           
            UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_computer_working_desc"), (ok) =>
            {
                OnButtonHome();
            });
         }

    }

    public override void Out(UIGenericScreen.delegate_OutFinished callback = null)
    {
        base.Out();
        // On the Music channel, closing stops the channel's audio core if present and starts the
        // general music if it is not playing.
        if(Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            if (Engine.Get().audioCore != null)
            {
                Engine.Get().audioCore.StopMusic();
            }

            if (!SoundManager.isMusicPlaying())
            {
                SoundManager.playMusic();
            }
        }
        if (callback != null) callback();
        UIController.instance.uiGame.animatorMissions.ResetTrigger("out");
        UIController.instance.uiGame.animatorMissions.SetTrigger("in");
        UIController.instance.ShowSupCanvasHUD();
     
    }

    private void ClearAllCarts()
    {
        // Clears the cart of every cached shop, including ones not currently shown.
        foreach (UIGenericShop shop in uiShopsScript.Values)
        {
            shop.ClearCart();
        }
    }

    public void SearchBarEndEdit()
    {
        imageResults.gameObject.SetActive(false);
        // The text is trimmed and lower-cased, then compared with each store's localized name in
        // lower case, so surrounding spaces and letter case do not matter.
        string search = searchBar.text.Trim().ToLower();
        StoreType storeEncountered = StoreType.None;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < _storeTypeList.Count; i++)
        {
            sb.Length = 0;
            sb.Append("_shop_name_").Append(_storeTypeList[i].ToString());
            if (search.ToLower() == (LocaleManager.getLiteral(sb.ToString())).ToLower())
            {
                storeEncountered = _storeTypeList[i];
                break;
            }
        }
        // A match opens that store; no match opens the results panel.
        if (storeEncountered != StoreType.None)
        {
            ShowShop(storeEncountered);
        } else
        {
            ShowShop(StoreType.TextResults);

            //cheats
            if (search == "heal me")
            {
                // The phrases heal me and feed me add 100 to the selected youtuber's energy or
                // hunger and print Done.
                Game.instance.GetEngine().GetSelectedYoutuber().energy += 100;
                textResults.text = "Done.";
            } else if (search== "feed me")
            {
                Game.instance.GetEngine().GetSelectedYoutuber().hunger += 100;
                textResults.text = "Done.";
            } else
            { 

                // Any other text is looked up as a sprite under Store/Buscador with spaces turned
                // into underscores, e.g. red car loads Store/Buscador/red_car; a miss shows the
                // 404 text, a hit shows the image with no text.
                Sprite spr = Resources.Load<Sprite>("Store/Buscador/" + search.Replace(" ", "_"));
                if (spr == null)
                {
                    textResults.text = "404 Page not found";
                } else
                {
                    imageResults.sprite = spr;
                    imageResults.gameObject.SetActive(true);
                    textResults.text = string.Empty;
                }
            }

        }
    }

    public void OnResultsImageClick()
    {

    }

    public UIGenericShop getCurrentGenericShop()
    {
        // Valid only while current_screen is a cached store; for Main, None or TextResults the
        // dictionary lookup throws KeyNotFoundException.
        return uiShopsScript[current_screen];
    }
    
}
