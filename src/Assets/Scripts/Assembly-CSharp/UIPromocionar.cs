/*
 * Shows the video in promoted_video, the player's money and the price of three promotion
 * campaigns, and buys one of them. FillData prices each campaign from the channel's subscribers
 * with GetPromoPrice and keeps the prices in promoPrices. It enables a button only when the video
 * can still be promoted, is published and the money covers that price. OnButtonPromote spends the
 * stored price, applies it with setPromoPercent and closes the screen. promoted_video is static
 * and must be set before the screen fills its data.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Promotion of a published video: three campaigns (social networks, influencers, ads), dearer and stronger
/// the bigger the channel. Buying one pays its price and sets the video's promotion through setPromoPercent;
/// a video is promoted once.
/// </summary>
public class UIPromocionar : UIClosableScreen
{
    public static VideoMaker promoted_video;

    // base price and price per subscriber of each campaign
    private static readonly float[] basePrices = { 50f, 250f, 1000f };
    /// <summary>
    /// Indexes 0, 1 and 2 of both arrays are the three campaigns, matching buttonPromo1 to 3 and
    /// promotype.
    /// </summary>
    private static readonly float[] subscriberPrices = { 0.01f, 0.05f, 0.2f };

    [Header("Video")]
    public Text videoTitle;
    public Text videoViews;
    public Text money;

    [Header("Campaigns")]
    public Button buttonPromo1;
    public Button buttonPromo2;
    public Button buttonPromo3;
    public Text pricePromo1;
    public Text pricePromo2;
    public Text pricePromo3;
    public Text alertText;

    [Header("Close")]
    public Button buttonClose;

    private Button[] buttons;
    private Text[] prices;
    /// <summary>
    /// Prices from the last FillData; OnButtonPromote charges these instead of recomputing them.
    /// </summary>
    private int[] promoPrices = new int[3];

    void Awake()
    {
        buttons = new Button[] { buttonPromo1, buttonPromo2, buttonPromo3 };
        prices = new Text[] { pricePromo1, pricePromo2, pricePromo3 };
        for (int i = 0; i < buttons.Length; i++)
        {
            // Copied into a local so each listener keeps its own index rather than the shared loop
            // variable's final value.
            int type = i;
            buttons[i].onClick.AddListener(() => OnButtonPromote(type));
        }
        buttonClose.onClick.AddListener(ButtonClose);
    }

    protected override void FillData()
    {
        if (promoted_video == null || promoted_video.data == null)
        {
            return;
        }

        videoTitle.text = promoted_video.data.Title;
        videoViews.text = LocaleManager.formatNumber(promoted_video.data.Views);
        money.text = LocaleManager.formatMoney(Engine.Get().Money, 0);
        alertText.text = promoted_video.isPromobable ? string.Empty : LocaleManager.getLiteral("_video_already_promoted");

        Channel channel = ChannelDAO.getChannel(promoted_video.data.Id_channel);
        // A missing channel prices the campaigns as for zero subscribers, that is, at their base
        // price.
        long subscribers = channel != null ? channel.Subscribers : 0;

        for (int i = 0; i < buttons.Length; i++)
        {
            promoPrices[i] = GetPromoPrice(i, subscribers);
            prices[i].text = LocaleManager.formatMoney(promoPrices[i], 0);
            buttons[i].interactable = promoted_video.isPromobable && promoted_video.status == VideoMaker.EState.Published && Engine.Get().Money >= promoPrices[i];
        }
    }

    public static int GetPromoPrice(int promotype, long subscribers)
    {
        // Base plus per-subscriber price, rounded: with 10000 subscribers the campaigns cost
        // 50+100=150, 250+500=750 and 1000+2000=3000.
        return Mathf.RoundToInt(basePrices[promotype] + subscribers * subscriberPrices[promotype]);
    }

    public void OnButtonPromote(int promotype)
    {
        if (promoted_video == null || !promoted_video.isPromobable)
        {
            return;
        }

        int price = promoPrices[promotype];
        // When SpendMoney returns false, the no-money alert is shown and the video is left
        // unpromoted.
        if (!Engine.Get().SpendMoney(price))
        {
            UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_money_desc"), null);
            return;
        }

        promoted_video.setPromoPercent(promotype, price);
        SoundManager.playSound("buy");
        Out();
    }

    public override void ButtonClose()
    {
        // this == null uses Unity's destroyed-object check, so a call on a destroyed screen
        // returns early.
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        // While the gamepad controller reports this screen through InItem, closing is ignored.
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
        {
            return;
        }
        Out();
    }
}
