/*
 * Builds a store page from a catalogue of ShopItem entries, lets the player tick entries into a
 * cart, and buys the whole cart with the game money. FillShop is the central refresh. It reloads
 * the catalogue through GetCatalogue, drops cart entries no longer offered and rebuilds the
 * category tabs. Then FillItems clones one toggle row per visible entry, and RefreshCart syncs the
 * totals and toggle states. Tab arrows, search edits, the back action and a purchase all end by
 * calling FillShop again. Cart entries are matched to catalogue entries by key, and each entry's
 * purchase delegate does the actual buying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

/// <summary>
/// A store of the web shop (UIWebShopScreen): it lists what its store sells, the player puts items in the
/// cart and buys them with the game money. The stores with their own screen (Radiofy) override it.
/// </summary>
public class UIGenericShop : MonoBehaviour
{
    // Un articulo de la tienda: lo que se ve y como se compra
    public class ShopItem
    {
        /// <summary>
        /// Built as a type prefix plus the row id (for example "game_" + id); cart membership,
        /// toggling and removal compare only this key, never the object.
        /// </summary>
        public string key;
        public string name;
        public Sprite sprite;
        /// <summary>
        /// The amount charged, already multiplied by the shop price factor where a branch applies
        /// it; for ingredients it is the price of a whole slot.
        /// </summary>
        public float price;
        /// <summary>
        /// Null or empty means the entry appears only under the all tab; other values become tabs
        /// in first-seen order.
        /// </summary>
        public string category;
        /// <summary>
        /// Invoked once per cart entry by OnButtonPurchase; the shop itself only checks the cart
        /// total against the money, so this delegate must do the buying and paying.
        /// </summary>
        public Action purchase;

        public ShopItem(string _key, string _name, Sprite _sprite, float _price, string _category, Action _purchase)
        {
            key = _key;
            name = _name;
            sprite = _sprite;
            price = _price;
            category = _category;
            purchase = _purchase;
        }
    }

    /// <summary>
    /// storeType selects the GetCatalogue branch; a value that matches no case, such as None,
    /// yields an empty catalogue.
    /// </summary>
    [Header("Store")]
    public UIWebShopScreen.StoreType storeType = UIWebShopScreen.StoreType.None;
    public GameObject loading;
    public Text actionButtonText;
    [HideInInspector]
    public int currentTab;

    [Header("Items")]
    public UIPopupItem originalItem;
    public Transform trItems;
    public Text noItemsText;
    public InputField searchField;
    public Text tabText;
    public Button nextTabButton;
    public Button prevTabButton;

    [Header("Cart")]
    public Text cartCountText;
    public Text cartTotalText;
    public Button purchaseButton;

    protected UIWebShopScreen webShop;
    protected List<ShopItem> items = new List<ShopItem>();
    protected List<ShopItem> cart = new List<ShopItem>();

    /// <summary>
    /// Rows currently shown; each row's index points into items, so it stays valid only until the
    /// next FillShop replaces items.
    /// </summary>
    private List<UIPopupItem> itemBoxes = new List<UIPopupItem>();
    private List<string> categories = new List<string>();
    /// <summary>
    /// True while RefreshCart writes toggle states, so the toggle listeners ignore those changes
    /// instead of calling OnItemToggled and RefreshCart again.
    /// </summary>
    private bool filling;

    void Awake()
    {
        loading.SetActive(false);
        originalItem.gameObject.SetActive(false);
        purchaseButton.onClick.AddListener(OnButtonPurchase);
        nextTabButton.onClick.AddListener(OnButtonNextTab);
        prevTabButton.onClick.AddListener(OnButtonPrevTab);
        // Filtering runs when editing ends, not per keystroke; FillItems reads the search text
        // itself.
        searchField.onEndEdit.AddListener((text) => FillShop());
    }

    public virtual void InitShop(UIWebShopScreen _webShop)
    {
        webShop = _webShop;
    }

    public virtual void ResetFilter()
    {
        currentTab = 0;
        searchField.text = string.Empty;
    }

    public virtual void FillShop()
    {
        loading.SetActive(true);

        // The catalogue is rebuilt on every fill, so the lists that exclude owned items drop what
        // was just bought.
        items = GetCatalogue();
        // lo que estaba en el carrito y ya no se vende sale del carrito
        cart.RemoveAll(c => !items.Exists(i => i.key == c.key));

        categories.Clear();
        foreach (ShopItem item in items)
        {
            if (!string.IsNullOrEmpty(item.category) && !categories.Contains(item.category))
            {
                categories.Add(item.category);
            }
        }
        // The bound is categories.Count because tabs are offset by one; a tab left over from a
        // larger catalogue falls back to 0.
        if (currentTab < 0 || currentTab > categories.Count)
        {
            currentTab = 0;
        }
        tabText.text = currentTab == 0 ? LocaleManager.getLiteral("_uiAll") : categories[currentTab - 1];
        // With no categories only the all tab exists, so both arrows are disabled.
        nextTabButton.interactable = categories.Count > 0;
        prevTabButton.interactable = categories.Count > 0;

        // FillItems must run first, because RefreshCart syncs the toggles of the rows it builds.
        FillItems();
        RefreshCart();

        loading.SetActive(false);

        // The gamepad focus is reset onto the first new row, since the previous rows were
        // destroyed.
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
            if (itemBoxes.Count > 0)
            {
                GamepadGUIController.instance.SetFirstItem(itemBoxes[0].toggle);
            }
        }
    }

    public virtual void backClicked()
    {
        ResetFilter();
        FillShop();
    }

    void FillItems()
    {
        foreach (UIPopupItem box in itemBoxes)
        {
            if (box != null)
            {
                Destroy(box.gameObject);
            }
        }
        itemBoxes.Clear();

        // Example: the search text "  Guitar " becomes "guitar" and matches any name containing it
        // in any case; empty text shows everything.
        string filter = searchField.text != null ? searchField.text.Trim().ToLower() : string.Empty;
        string category = currentTab == 0 ? null : categories[currentTab - 1];

        for (int i = 0; i < items.Count; i++)
        {
            ShopItem item = items[i];
            if (category != null && item.category != category)
                continue;
            if (filter.Length > 0 && !item.name.ToLower().Contains(filter))
                continue;

            GameObject go = Instantiate(originalItem.gameObject, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(trItems, false);
            go.name = item.name;
            go.SetActive(true);

            UIPopupItem box = go.GetComponent<UIPopupItem>();
            // Index into the full sorted items list, not into the filtered rows, so RefreshCart
            // finds the right entry.
            box.index = i;
            box.label.text = item.name + " - " + LocaleManager.formatMoney(item.price);
            // This is set before the listener is attached, so the initial state does not trigger
            // OnItemToggled.
            box.toggle.isOn = IsInCart(item);
            // item is a new local on each iteration, so each closure toggles its own entry.
            box.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (!filling)
                {
                    OnItemToggled(item, isOn);
                }
            });
            itemBoxes.Add(box);
        }

        noItemsText.gameObject.SetActive(itemBoxes.Count == 0);
    }

    bool IsInCart(ShopItem item)
    {
        return cart.Exists(c => c.key == item.key);
    }

    /// <summary>
    /// Adding ignores an entry whose key is already in the cart; removing drops every cart entry
    /// with that key.
    /// </summary>
    void OnItemToggled(ShopItem item, bool inCart)
    {
        if (inCart && !IsInCart(item))
        {
            cart.Add(item);
        }
        else if (!inCart)
        {
            cart.RemoveAll(c => c.key == item.key);
        }
        RefreshCart();
    }

    void RefreshCart()
    {
        float total = GetCartTotal();
        cartCountText.text = cart.Count.ToString();
        cartTotalText.text = LocaleManager.formatMoney(total);
        // Red warns that the cart costs more than the money, but the purchase button depends only
        // on the cart not being empty.
        cartTotalText.color = total > Engine.Get().Money ? Color.red : Color.white;
        purchaseButton.interactable = cart.Count > 0;

        filling = true;
        foreach (UIPopupItem box in itemBoxes)
        {
            // Rows of entries in the cart show as on; this also reverts a toggle when
            // OnItemToggled made no change.
            box.toggle.isOn = IsInCart(items[box.index]);
        }
        filling = false;
    }

    public float GetCartTotal()
    {
        float total = 0f;
        foreach (ShopItem item in cart)
        {
            total += item.price;
        }
        return total;
    }

    public bool itemsOnCart()
    {
        return cart.Count > 0;
    }

    public void ClearCart()
    {
        cart.Clear();
        RefreshCart();
    }

    // Compra todo el carrito si llega el dinero; cada compra paga y manda el pedido a casa
    public void OnButtonPurchase()
    {
        if (cart.Count == 0)
            return;

        // Nothing is bought when the total exceeds the money; the alert is skipped while another
        // popup is open.
        if (GetCartTotal() > Engine.Get().Money)
        {
            if (!UIController.instance.IsTherePopupVisible())
            {
                UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_money_desc"), null);
            }
            return;
        }

        // The cart is copied and cleared before the delegates run, so the purchases iterate a
        // fixed list and the cart ends empty.
        List<ShopItem> bought = new List<ShopItem>(cart);
        cart.Clear();
        foreach (ShopItem item in bought)
        {
            item.purchase();
        }
        SoundManager.playSound("tienda_comprar");

        FillShop();
    }

    public void OnButtonNextTab()
    {
        // Example with 2 categories: next goes 0, 1, 2, then back to 0.
        currentTab = currentTab < categories.Count ? currentTab + 1 : 0;
        FillShop();
    }

    public void OnButtonPrevTab()
    {
        // Example with 2 categories: prev goes 0, 2, 1, then back to 0.
        currentTab = currentTab > 0 ? currentTab - 1 : categories.Count;
        FillShop();
    }

    static float ShopPriceFactor()
    {
        // Returns 1 plus the shop price perk; a perk of 0.1 turns a price of 50 into 55, and 0
        // leaves prices unchanged. Only the food, decoration, clothing, ingredient and utensil
        // branches apply it.
        return 1 + Engine.Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
    }

    // Lo que vende la tienda de este tipo, con el precio que se cobra al comprar
    protected virtual List<ShopItem> GetCatalogue()
    {
        List<ShopItem> list = new List<ShopItem>();
        Engine engine = Engine.Get();
        // Read once here and captured by the console and technology purchase closures.
        int group = UIController.instance.pc_group_selected;

        switch (storeType)
        {
            case UIWebShopScreen.StoreType.Games:
                foreach (Gaming_game g in GamingGameLibraryDAO.GetActiveNotOwnedGamesForOwnedConsoles())
                {
                    Gaming_game game = g;
                    // When the platform is missing, the game gets an empty category and shows only
                    // under the all tab.
                    Gaming_platform platform = GamingPlatformDAO.GetPlatformById(game.Id_platform);
                    list.Add(new ShopItem("game_" + game.Id, game.Name, GamingGameLibraryDAO.GetGenereSprite(game.Id_genre), GamingGameLibraryDAO.GetEditionPrice(game),
                        platform != null ? GamingGameLibraryDAO.getConsoleFullName(platform.Name) : string.Empty, () => engine.purchaseGame(game)));
                }
                break;

            case UIWebShopScreen.StoreType.Consoles:
                foreach (Gaming_platform p in GamingGameLibraryDAO.GetActivePlatforms(engine.current_day))
                {
                    Gaming_platform platform = p;
                    // Mobile platforms, the PC and any platform not in the NotOwned state are left
                    // out.
                    if (platform.Platform_type == (long)Gaming_platform.TypeofPlatform.Mobile || platform.Id == (long)GamingPlatformDAO.GamingPlatform.PC
                        || GamingPlatformDAO.isGamingPlatformOwned((int)platform.Id) != StoreDAO.PuchaseState.NotOwned)
                        continue;
                    list.Add(new ShopItem("console_" + platform.Id, GamingGameLibraryDAO.getConsoleFullName(platform.Name), GamingPlatformDAO.GetPlatformImage(platform),
                        GamingGameLibraryDAO.GetConsolePrice(platform, engine.current_day), GamingGameLibraryDAO.getConsoleBrand(platform.Name),
                        () => engine.purchaseConsole((GamingPlatformDAO.GamingPlatform)(int)platform.Id, group)));
                }
                break;

            case UIWebShopScreen.StoreType.Technology:
                Technology_items techs = new Technology_items();
                techs.GetAll();
                foreach (Technology_item t in techs)
                {
                    Technology_item tech = t;
                    // Free technology and technology already owned are left out.
                    if (tech.Price <= 0 || TechnologyDAO.GetTechOwned(tech.Id) != null)
                        continue;
                    list.Add(new ShopItem("tech_" + tech.Id, TechnologyDAO.GetItemName(tech), TechnologyDAO.GetItemSprite(tech), TechnologyDAO.GetTechPrice(tech),
                        ((TechonolgyItem.TYPE)(int)tech.Model).ToString(), () => engine.PurchaseTech(tech, group)));
                }
                break;

            case UIWebShopScreen.StoreType.Food:
                foreach (Food_data f in FoodDAO.GetStoreFoods())
                {
                    Food_data food = f;
                    list.Add(new ShopItem("food_" + food.Id, LocaleManager.getLiteral(food.Name), FoodDAO.GetFoodSprite(food), food.Price * ShopPriceFactor(),
                        string.Empty, () => engine.PurchaseFood((FoodData.TYPE)(int)food.Type, 1)));
                }
                break;

            case UIWebShopScreen.StoreType.Decoration:
                foreach (Decoration_item d in DecorationDAO.GetAllNonSeasonNonOwnedItems())
                {
                    Decoration_item deco = d;
                    list.Add(new ShopItem("deco_" + deco.Id, DecorationDAO.GetItemName(deco), null, deco.Price * ShopPriceFactor(),
                        string.Empty, () => engine.PurchaseDecoration(deco)));
                }
                break;

            case UIWebShopScreen.StoreType.Clothing:
                foreach (Cloth_item c in ClothDAO.GetAllNotOwnedNonSeason((long)engine.youtuber.avatar.sex))
                {
                    Cloth_item cloth = c;
                    // Clothing is left out when it is free or needs a level above the youtuber's.
                    if (cloth.Price <= 0 || cloth.Level > engine.youtuber.GetLevel())
                        continue;
                    list.Add(new ShopItem("cloth_" + cloth.Id, LocaleManager.getLiteral(cloth.Title), AssetsLoader.Instance.GetImage("Store/Cloth/" + cloth.Store_icon_path, string.Empty).sprite,
                        cloth.Price * ShopPriceFactor(), ((CustomizerDAO.ClothType)(int)cloth.Type).ToString(), () => engine.PurchaseCloth(cloth)));
                }
                break;

            case UIWebShopScreen.StoreType.Instruments:
                foreach (Instrument_data i in InstrumentDAO.GetActiveNotOwnedInstruments())
                {
                    Instrument_data instrument = i;
                    list.Add(new ShopItem("instrument_" + instrument.Id, InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id), InstrumentDAO.GetInstrumentImage(instrument),
                        instrument.Price, InstrumentDAO.GetFamilyName((InstrumentDAO.InstrumentFamilyType)(int)instrument.Instrument_family), () => engine.purchaseInstrument(instrument)));
                }
                break;

            // un hueco de la despensa lleno de cada ingrediente que se vende al nivel del youtuber
            case UIWebShopScreen.StoreType.Ingredients:
                foreach (Cocina_ingrediente_data i in IngredienteDAO.GetStoreIngredients(engine.youtuber.mainLevel))
                {
                    Cocina_ingrediente_data ingredient = i;
                    // Example: 4 units per slot at a unit price of 2.5 with a factor of 1 lists
                    // "name x4" at 10; the purchase gets the amount and the unit price.
                    int amount = (int)ingredient.Cantidad_por_slot;
                    float price = ingredient.Price * ShopPriceFactor();
                    list.Add(new ShopItem("ingredient_" + ingredient.Id, IngredienteDAO.GetIngredientName(ingredient) + " x" + amount, IngredienteDAO.getIngredientIcon(ingredient.Id),
                        price * amount, string.Empty, () => engine.purchaseIngredient(ingredient, amount, price)));
                }
                break;

            case UIWebShopScreen.StoreType.Utensilios:
                foreach (Cocina_utensilio_data u in UtensilioDAO.GetActiveNotOwnedUtensilios())
                {
                    Cocina_utensilio_data utensilio = u;
                    float price = utensilio.Price * ShopPriceFactor();
                    list.Add(new ShopItem("utensilio_" + utensilio.Id, UtensilioDAO.GetUtensilioName(utensilio.Id), UtensilioDAO.GetUtensiliosImage(utensilio),
                        price, UtensilioDAO.GetFamilyLiteralName(utensilio.Id), () => engine.purchaseUtensilio(utensilio, price)));
                }
                break;
        }

        // Sorted cheapest first; the row indexes refer to this sorted order.
        list.Sort((a, b) => a.price.CompareTo(b.price));
        return list;
    }
}
