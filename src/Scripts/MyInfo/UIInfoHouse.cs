/*
 * Shows the current house next to the next one in the HouseData tables and lets the player pay to
 * move up one house. FillData reads Engine's current_house, fills both cards through FillHouse and
 * decides whether moving is allowed. OnButtonMove confirms, spends HouseData.moneyReq of the next
 * house, closes the screen and hands the move to the narrative. The HouseData arrays are all read
 * with the same house index, and the length of alquiler sets how many houses exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInfoHouse : UIClosableScreen
{
    // Nos acabamos de mudar: al cargar la casa nueva se hace la entrada por la puerta
    public static bool changeHouse = false;

    [Header("Current house")]
    public Image houseImage;
    public Text houseName;
    public Text rentText;
    public Text placesText;
    public Text guestsText;
    public Text internetText;

    [Header("Next house")]
    public GameObject nextHouseGo;
    public Image nextHouseImage;
    public Text nextHouseName;
    public Text nextRentText;
    public Text nextPlacesText;
    public Text nextGuestsText;
    public Text nextInternetText;
    public Text nextPriceText;
    public Text lockedText;
    public GameObject maxHouseGo;

    [Header("Buttons")]
    public Button moveButton;
    public Button closeButton;

    /// <summary>
    /// Set by FillData and read by OnButtonMove to know which house comes next.
    /// </summary>
    private int currentHouse;

    void Awake()
    {
        moveButton.onClick.AddListener(OnButtonMove);
        closeButton.onClick.AddListener(ButtonClose);
    }

    protected override void FillData()
    {
        if (Game.instance.loading)
            return;

        // An out-of-range saved house is pinned to the table: with 5 houses, a value of 7 shows
        // house 4.
        currentHouse = Mathf.Clamp(Engine.Get().current_house, 0, HouseData.alquiler.Length - 1);
        FillHouse(currentHouse, houseImage, houseName, rentText, placesText, guestsText, internetText);

        int next = currentHouse + 1;
        // With 5 houses and current house 4, next is 5, so the max-house panel replaces the next
        // card and the move button is hidden.
        bool hasNext = next < HouseData.alquiler.Length;
        nextHouseGo.SetActive(hasNext);
        maxHouseGo.SetActive(!hasNext);
        if (!hasNext)
        {
            moveButton.gameObject.SetActive(false);
            return;
        }

        FillHouse(next, nextHouseImage, nextHouseName, nextRentText, nextPlacesText, nextGuestsText, nextInternetText);
        nextPriceText.text = LocaleManager.formatMoney(HouseData.moneyReq[next], 0);

        // Being allowed to move and affording it are checked separately: lack of money only turns
        // the price red, but the button needs both.
        bool unlocked = Engine.Get().narrativa.CanAccessChangeHouse(currentHouse) && !Engine.Get().tutorial.istutorialActive;
        bool money = Engine.Get().narrativa.HaveMoneyToMoveFrom(currentHouse);
        nextPriceText.color = money ? Color.white : Color.red;

        lockedText.gameObject.SetActive(!unlocked);
        lockedText.text = LocaleManager.getLiteral("_house_locked");
        moveButton.gameObject.SetActive(true);
        moveButton.interactable = unlocked && money;

        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
            // Gamepad focus starts on the move button when it can be pressed, otherwise on close.
            GamepadGUIController.instance.SetFirstItem(moveButton.interactable ? moveButton : closeButton);
        }
    }

    void FillHouse(int house, Image image, Text title, Text rent, Text places, Text guests, Text internet)
    {
        // House 0 uses its own sprite; others are numbered, e.g. house 3 loads store_home_03.
        image.sprite = AssetsLoader.Instance.GetImage("Store/Places", house == 0 ? "store_party_Home" : "store_home_0" + house).sprite;
        // Literal keys count from 1, so house 0 reads _house_name_1.
        title.text = LocaleManager.getLiteral("_house_name_" + (house + 1));
        rent.text = LocaleManager.formatMoney(HouseData.alquiler[house], 0);
        places.text = HouseData.puestos[house].ToString();
        guests.text = HouseData.guests[house].ToString();
        internet.text = "x" + HouseData.internet[house];
    }

    // Pagamos la entrada de la casa siguiente y nos mudamos
    public void OnButtonMove()
    {
        int next = currentHouse + 1;
        // Checked again because the method is public and the state may have changed since
        // FillData.
        if (next >= HouseData.moneyReq.Length || !moveButton.interactable)
            return;

        UIController.instance.ShowConfirmPopup(
            LocaleManager.getLiteral("_house_move_confirm", "money", LocaleManager.formatMoney(HouseData.moneyReq[next], 0)),
            LocaleManager.getLiteral("_aceptar"),
            LocaleManager.getLiteral("_cancelar"),
            (ok) =>
            {
                if (!ok)
                    return;

                // The money is spent only after confirmation; if SpendMoney fails, the screen
                // stays open with an alert.
                if (!Engine.Get().SpendMoney(HouseData.moneyReq[next]))
                {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_money_desc"), null);
                    return;
                }

                // The screen closes and the flag is set before the narrative events run the move.
                Out();
                changeHouse = true;
                Engine.Get().narrativa.OnChangeHouseEvent(next);
                Engine.Get().narrativa.ChangeYoutuberHouse(next);
            });
    }

    public override void ButtonClose()
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        Out();
    }
}
