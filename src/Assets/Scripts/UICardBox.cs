/*
 * Displays one action card as a UI box, used both in the album and in the card-picking game. Fill
 * must run first: it stores the card, callbacks and mode flags, sets ownership and availability
 * from CardsDAO and the engine's level and personality points, loads the card art, and wires the
 * button to either CardClicked or OnBuyButton. setSkillPoints draws the one or two skills,
 * optionally scaled by situation modifiers. In game mode, pointer hover plays the Selected and
 * Idle animations until AnimAddCard starts the AddCard animation, which locks hover until
 * EnableCard resets it.
 */
using System;
using System.Text;
using DAO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICardBox : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Image marco;
	public Text energyPoints;
	public Image skill;
	public Text skillPoints;
	public Image skill2;
	public Text skill2Points;
	public Text desc;
	public Sprite[] skillIcons;
	public Image[] skillImageColor;
	public Sprite[] skillColor;
	public Image cardIcon;
	public Text numCard;
	/// <summary>
	/// Frame colours per section, read by UISituationBox with index Section - 1, so sections 1 to 4
	/// map to these four entries.
	/// </summary>
	public static Color[] marco_colors = new Color[] { new Color(0f, 0.72f, 1f), new Color(1f, 0.4f, 0f), new Color(0.83f, 0.38f, 0.94f), new Color(0.1f, 0.72f, 0.094f) };
	public Color color_energy_normal;
	public Color color_energy_disabled;
	public Image energy_icon;
	public Sprite energy_icon_normal;
	public Sprite energy_icon_disabled;
	public Text cardLevelReq;
	public GameObject copyrightGO;
	public Action_card card;
	/// <summary>
	/// Ownership record from CardsDAO, set only in album mode; it is null when the player lacks the
	/// card.
	/// </summary>
	private Action_card_owned owned;
	public GameObject isNewImage;

    public bool isFriendGiven = false;
    /// <summary>
    /// Click callback stored by Fill; CardClicked invokes it whenever it is set.
    /// </summary>
    private Callback_OnCardClicked callbackClick;
    /// <summary>
    /// Optional callback run by EndCardDestroy.
    /// </summary>
    private Callback_OnCardClicked clickCallbackEnd;

    public GameObject blockerNotAvailable;
    public GameObject lockImage;

    public GameObject objDisabled;
    public GameObject notAvaible;

    public Text CardsPrice;
    public GameObject NotEnoughtMoneyPanel;

    public Animator anim;
    private Outline outline;

    private Color bgTitleColor = new Color(0.235f, 0.31f, 0.345f);

    private bool isAlbum;

    private bool isPopupNew;

    public bool isOwned;
    public bool isAvailable;
    public bool isActive;
    public bool isNew = false;

    [HideInInspector]
    public UIAlbum album;

    private UIVideoCardsGame cardsGame;

    private Button myButton;

    /// <summary>
    /// Set by AnimAddCard and cleared by EnableCard and Fill; while it is true, the hover handlers
    /// skip their Selected and Idle animations so the AddCard animation isn't interrupted.
    /// </summary>
    private bool isAnimatingSelected;

    public delegate void Callback_OnCardClicked();

    /// <summary>
    /// Fetches the Animator early so it exists if Fill or a hover event arrives before Start.
    /// </summary>
    void Awake ()
    {
        anim = GetComponent<Animator>();
    }
    void Start ()
    {
        anim = GetComponent<Animator>();
    }
    /// <summary>
    /// Resets the box for a new card. Only album mode computes ownership, lock state, price and
    /// button wiring; outside it, those fields and the button listeners keep their previous values,
    /// and only art, texts and skills are refreshed.
    /// </summary>
    public void Fill(DAO.Action_card _card, Callback_OnCardClicked _callback, bool _isAlbum=false, bool _isPopupNew=false, int cardNum=0, Callback_OnCardClicked _callbackEndClick = null, UIVideoCardsGame _cardsGame = null, UIAlbum _album=null)
	{
		StringBuilder sb = new StringBuilder ();
        myButton = GetComponent<Button>();
        card = _card;
        isAlbum = _isAlbum;
        album = _album;
        isPopupNew = _isPopupNew;
        callbackClick = _callback;
        clickCallbackEnd = _callbackEndClick;

        // New-card and animation state start cleared on every fill, so a reused box doesn't keep
        // the previous card's flags.
        isNew = false;
        isAnimatingSelected = false;

        // Level used for unlock and buy checks, clamped to at least 1, so a main level of 0 counts
        // as 1.
        int level = Math.Max(1, Engine.Get().youtuber.mainLevel);

		if (isAlbum) {
            outline = GetComponent<Outline>();
            if(outline!=null)
                outline.enabled=false;
            isNewImage.SetActive (false);
            isAvailable = _card.Min_level <= Engine.Get ().youtuber.GetLevel ();
			owned = CardsDAO.GetIfCardOwned (card);

			if (owned != null) {
				isOwned = true;
                if (owned.Active > 0)
                {
                    isActive = true;
                }
                else
                {
                    isActive = false;
                }
				// A card never read is marked as read in the DAO right away, but it still shows
				// the new badge and sets isNew for this fill.
				if (owned.Card_read <= 0) {
					CardsDAO.markCardAsRead (owned);
                    isNewImage.SetActive (true);
                    isNew = true;
				}
			} else
				isOwned = false;

			// Unlocked card: an unowned one shows the not-available overlay with its price, plus
			// the not-enough-money panel when the cost exceeds the current personality points. For
			// example, a cost of 500 with 300 points shows the panel, and with 500 points it
			// doesn't.
			if (card.Min_level <= level) {
                notAvaible.SetActive(!isOwned);
                blockerNotAvailable.SetActive(false);

                CardsPrice.text = LocaleManager.formatNumber(card.Personality_cost);
                if(card.Personality_cost <= Engine.Get().Personality_Points)
                {
                    NotEnoughtMoneyPanel.SetActive(false);
                }
                else
                {
                    NotEnoughtMoneyPanel.SetActive(true);
                }
            }
			else {
                // Locked by level: no price panel, the album's buy legend is hidden, and unowned
                // cards get the blocker instead.
                NotEnoughtMoneyPanel.SetActive (false);
                if(album != null)
                    album.leyendaBuyCard.SetActive(false);
                blockerNotAvailable.SetActive (!isOwned);
                notAvaible.SetActive(false);
			}

			// The lock text names the required level, and an available but unowned card shows the
			// not-found text instead; owned cards leave cardLevelReq unchanged.
			if (!isAvailable) {
                lockImage.SetActive (true);
                cardLevelReq.text = LocaleManager.getLiteral("card_back_bloq", "level", card.Min_level.ToString());
			} 
			else if (!isOwned) {
                lockImage.SetActive (false);
                cardLevelReq.text = LocaleManager.getLiteral ("_card_not_found");
			}
		}

        sb.Length = 0;
		// Art is loaded from Resources by card id, so id 12 gives Cards/action_card_12. The first
		// sprite found is used, and if none is found the previous sprite stays.
		sb.Append ("Cards/action_card_").Append (card.Id);
        Sprite[] list = Resources.LoadAll<Sprite>(sb.ToString());
        if(list != null && list.Length > 0) {
            cardIcon.sprite = list[0];
        }

        this.cardsGame = _cardsGame;

        energyPoints.text = card.Energy_cost.ToString ();
        desc.text = CardsDAO.GetCardName (card.Id);
		if (card.Copyright > 0) {
			copyrightGO.SetActive (true);
		} else
			copyrightGO.SetActive (false);

        // The count label is optional in the prefab and is skipped when unassigned.
        if(numCard!=null)
        	numCard.text = cardNum.ToString ();

        if (isAlbum) {
            // Listeners are cleared before wiring so a refilled box never fires handlers left over
            // from an earlier card.
            myButton.onClick.RemoveAllListeners();
            if (myButton != null)
            {
                if (isPopupNew || (isAlbum && isOwned))
                {
                    myButton.interactable = true;
                    myButton.enabled = true;
                    myButton.onClick.AddListener(CardClicked);
                }
                else
                {
                    // Other album cards stay clickable, but they only get the buy handler when
                    // unlocked by level and affordable; otherwise a click does nothing.
                    myButton.interactable = true;
                    myButton.enabled = true;
                    if (card.Min_level <= level && (card.Personality_cost <= Engine.Get().Personality_Points))
                            myButton.onClick.AddListener(OnBuyButton);
                }
            }
        }

        // Skills are drawn here without situation modifiers; callers pass modifiers later through
        // setSkillPoints.
        setSkillPoints(null, null);
		
        ChangeColorsAlbum ();
	}

    /// <summary>
    /// Fills each of the two skill slots from the card's Skill and Skill2 indices, where 1 picks
    /// the first icon and colour sprite. A slot whose skill matches modifier1 uses it, otherwise
    /// one matching modifier2; modifier1 wins if both match. A skill of 0 or less hides the slot
    /// and clears its text.
    /// </summary>
    public void setSkillPoints(CardsDAO.SituationModifier modifier1, CardsDAO.SituationModifier modifier2)
    {
        if (card.Skill > 0)
        {
            long skillP = card.Skill_points;
            if (modifier1 != null && card.Skill == modifier1.skill)
            {
                skillP = modifier1.CalculateSkillModified(skillP);
            }
            else if (modifier2 != null && card.Skill == modifier2.skill)
            {
                skillP = modifier2.CalculateSkillModified(skillP);
            }
            skill.gameObject.SetActive(true);
            skill.sprite = skillIcons[card.Skill - 1];
            // The possibly modified points are cast to int before locale formatting.
            skillPoints.text = getPoints((int)skillP);
            skillImageColor[0].sprite = skillColor[card.Skill - 1];
            // Unowned album cards get a half-transparent black tint on the skill colour.
            if (isAlbum && !isOwned) {
                skillImageColor[0].color = new Color(0f, 0f, 0f, 0.5f);
            }
            else
                skillImageColor[0].color = Color.white;
        }
        else
        {
            skillImageColor[0].gameObject.SetActive(false);
            skill.gameObject.SetActive(false);
            skillPoints.text = string.Empty;
            skillImageColor[0].color = new Color32(239, 239, 239, 255);
        }
        if (card.Skill2 > 0)
        {
            long skillP2 = card.Skill2_points;
            if (modifier1 != null && card.Skill2 == modifier1.skill)
            {
                skillP2 = modifier1.CalculateSkillModified(skillP2);
            }
            else if (modifier2 != null && card.Skill2 == modifier2.skill)
            {
                skillP2 = modifier2.CalculateSkillModified(skillP2);
            }
            skill2.gameObject.SetActive(true);
            skill2.sprite = skillIcons[card.Skill2 - 1];
            skill2Points.text = getPoints((int)skillP2);
            skillImageColor[1].sprite = skillColor[card.Skill2 - 1];
            if (isAlbum && !isOwned)
            {
                skillImageColor[1].color = new Color(0f, 0f, 0f, 0.5f);
            }
            else
                skillImageColor[1].color = Color.white;
        }
        else
        {
            skillImageColor[1].gameObject.SetActive(false);
            skill2.gameObject.SetActive(false);
            skill2Points.text = string.Empty;
            skillImageColor[1].color = new Color32(239, 239, 239, 255);
        }
    }
    private String getPoints(int points)
    {
        return LocaleManager.formatNumber(points);
    }

	/// <summary>
	/// Only owned album cards are recoloured; other boxes keep the colours setSkillPoints gave
	/// them.
	/// </summary>
	private void ChangeColorsAlbum()
	{
        if (isAlbum && isOwned)
        {

            SetColorsActive ();
        }

	}

    /// <summary>
    /// Rechecks affordability at click time, then asks for confirmation. After a successful
    /// CardsDAO.BuyCard, a linked album is flagged to refill, rebuilt by a coroutine started on
    /// this box, and has its points refreshed; a failed purchase shows the no-money alert.
    /// </summary>
    public void OnBuyButton()
    {
        if (card.Personality_cost <= Engine.Get().Personality_Points)
        {
            UIController.instance.ShowConfirmPopup(LocaleManager.getLiteral("_confirm_personality_points"), LocaleManager.getLiteral("_aceptar"), LocaleManager.getLiteral("_cancelar"), delegate (bool ok)
            {
                if (ok)
                {
                    if (CardsDAO.BuyCard(card))
                    {
                        if (album != null)
                        {
                            album.refill = true;
                            StartCoroutine(album.FillAlbum());
                            album.refresh_points();
                        }
                    }
                    else
                    {
                        UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_money_desc"), null);
                    }
                }
            });
        }
    }

	/// <summary>
	/// Normal energy look; an empty skill slot gets a fully transparent colour.
	/// </summary>
	private void SetColorsActive()
	{
		energyPoints.color = color_energy_normal;
		energy_icon.sprite = energy_icon_normal;
        if (card.Skill > 0)
        {
            skillImageColor[0].sprite = skillColor[card.Skill - 1];
            skillImageColor[0].color = Color.white;
        }
        else
            skillImageColor[0].color = new Color32(239, 239, 239, 0);

        if (card.Skill2 > 0)
        {
            skillImageColor[1].sprite = skillColor[card.Skill2 - 1];
            skillImageColor[1].color = Color.white;
        }
        else
            skillImageColor[1].color = new Color32(239, 239, 239, 0);
	}


	/// <summary>
	/// Disabled energy look, with the same half-transparent black tint used for unowned skills.
	/// </summary>
	private void SetColorsInactive()
	{
		energyPoints.color = color_energy_disabled;
		energy_icon.sprite = energy_icon_disabled;
        if (card.Skill > 0)
            skillImageColor[0].color = new Color(0f, 0f, 0f, 0.5f);
        else
            skillImageColor[0].color = new Color32(239, 239, 239, 0);

        if (card.Skill2 > 0)
            skillImageColor[1].color = new Color(0f, 0f, 0f, 0.5f);
        else
            skillImageColor[1].color = new Color32(239, 239, 239, 0);
    }
    /// <summary>
    /// Relies on myButton, which only Fill assigns.
    /// </summary>
    public void DisableCard()
    {
        myButton.interactable = false;
        objDisabled.SetActive(true);
    }

    /// <summary>
    /// Also clears isAnimatingSelected so hover animations work again.
    /// </summary>
    public void EnableCard()
    {
        isAnimatingSelected = false;
        myButton.interactable = true;
        objDisabled.SetActive(false);            
    }

    public void RenoveCard()
    {
        myButton.interactable = false;
    }

    /// <summary>
    /// The click sound plays even when the button is not interactable. Otherwise every card in
    /// cardsGame is disabled, then AddCard plays and hover animations are locked.
    /// </summary>
    public void AnimAddCard()
    {
        SoundManager.playSound("click", 0f);
        if (!myButton.interactable)
        {
            return;
        }
        if(cardsGame != null)
        {
            cardsGame.DisableCards();
        }

        anim = GetComponent<Animator>();
        anim.Play("AddCard");
        isAnimatingSelected = true;
    }    

	/// <summary>
	/// Each branch invokes callbackClick when it is set; afterwards the new badge is hidden.
	/// </summary>
	public void CardClicked() {
        if (isAlbum && isOwned)
        {
            if (callbackClick != null)
            {
                callbackClick.Invoke();
            }
        }
        else
        {
            if (isPopupNew)
            {
                if (callbackClick != null)
                {
                    callbackClick.Invoke();
                }
            }
            else
            {
                if (callbackClick != null)
                {
                    callbackClick.Invoke();
                }
            }
        }
        if (isNewImage != null)
        {
            isNewImage.SetActive(false);
        }
    }

    public void EndCardDestroy()
    {
        if (clickCallbackEnd != null)
        {
            clickCallbackEnd.Invoke();
        }
    }

    /// <summary>
    /// Hover in game mode plays Selected unless AddCard is running. When an album is linked, an
    /// unowned, unlocked card whose cost is below the personality points also shows the album's buy
    /// legend.
    /// </summary>
    private void OnPointerEnterCardsGame()
    {
        if (isAnimatingSelected)
        {
            return;
        }
        anim.Play("Selected");
        if (album != null)
        {
            int level = Math.Max(1, Engine.Get().youtuber.mainLevel);
            if (!isOwned && card.Min_level <= level && card.Personality_cost < Engine.Get().Personality_Points)
            {
                album.leyendaBuyCard.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns to Idle unless AddCard is running.
    /// </summary>
    private void OnPointerExitCardsGame()
    {
        if (isAnimatingSelected)
        {
            return;
        }
        anim.Play("Idle");
        if (isAlbum)
        {
            album.leyendaBuyCard.SetActive(false);
        }
    }

    /// <summary>
    /// Hover is handled only outside album mode.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isAlbum)
        {
            OnPointerEnterCardsGame();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isAlbum)
        {
            OnPointerExitCardsGame();
        }
    }

}
