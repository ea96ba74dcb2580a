/*
 * Offers a choice among newly awarded cards and keeps offering more until none remain. FillData
 * fills one card box per offered card and gives each a pick callback. A pick rewards that card,
 * locks the choice and, one second later, calls OnButtonOk, which opens another new-card popup if
 * further cards are available or closes the screen otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINewCard : UIGenericScreen {

    public Text textTitle;
    public UICardBox[] cardBoxes;

    public DAO.Action_cards cards;

    public override void OnDisable() {
        base.OnDisable();
        InputEventManager.OnHUDOption -= OnHUDOption;
        InputEventManager.OnCancel -= OnButtonCancel;
    }

    protected override void FillData() {

        Animator anim = GetComponent<Animator>();

        // The trigger is set only once the animator is initialized.
        if (anim.isInitialized) { anim.SetTrigger("showcard"); }

        textTitle.text = LocaleManager.getLiteral("_new_card_awarded") + "\n" + LocaleManager.getLiteral("_escoge_carta_reaccion");
        // Card i goes into box i; boxes beyond the number of offered cards are hidden, and offered
        // cards beyond the number of boxes are not shown.
        for (int i = 0; i < cardBoxes.Length; i++) {
            if (i < cards.Count) {
                // A per-iteration copy, because a C# for-loop variable is shared across iterations
                // and the lambdas would otherwise all see its final value.
                int index_card = i;
                cardBoxes[i].gameObject.SetActive(true);
                cardBoxes[i].Fill(cards[i], () => {
                    CardsDAO.rewardCard(Engine.GetSavegame(), cardBoxes[index_card].card.Id);
                    for (int j = 0; j < cardBoxes.Length; j++) {
                        if (j != index_card) {
                            cardBoxes[j].gameObject.SetActive(false);
                        }
                        // Every button, including the picked one, is made non-interactable so only
                        // one card can be chosen.
                        cardBoxes[j].transform.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    }
                    cardBoxes[index_card].AnimAddCard();
                    Invoke("OnButtonOk", 1f);
                }, false, true);
            } else {
                cardBoxes[i].gameObject.SetActive(false);
            }
        }

        // Gives gamepad focus to the first box, which requires at least one box in cardBoxes.
        GamepadGUIController.instance.SetFirstItem(cardBoxes[0].transform.GetComponent<Button>());
    }

    public override void In(delegate_InFinished callback) {
        base.In(callback);

        FillData();
        InputEventManager.OnHUDOption += OnHUDOption;
        InputEventManager.OnCancel += OnButtonCancel;

        if (callback != null) { callback(); }
    }

    public override void Out(delegate_OutFinished callback) {

        base.Out(null);

        InputEventManager.OnCancel -= OnButtonCancel;
        if (callback != null) { callback(); }
    }

    public void OnButtonOk() {
        // Asks for up to 3 further new cards for the youtuber's main level.
        DAO.Action_cards playableCards = CardsDAO.getNewCardsIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 3);
        if (playableCards.Count > 0) {
            UIController.instance.ShowPopupNewCard(playableCards);
        } else {
            Out(null);
        }
    }

    public void OnHUDOption(UIGame.HUDOptions op) {
        if (op == UIGame.HUDOptions.Cards) {
            OnButtonCancel();
        }
    }

    public void OnButtonCancel() {
        if (UIController.instance.uiGame.fromMenuHud) {
            UIController.instance.uiGame.ShowBoxOptions();
        }
        Out(null);
    }

    /// <summary>
    /// Counts the given seconds down and then closes the screen. While the game is paused it yields
    /// without subtracting, so paused time does not count.
    /// </summary>
    IEnumerator cWaitAndClose(float seconds) {
        float t = seconds;

        while (t >= 0) {
            if (Game.instance.GetEngine().game_paused) {
                yield return null;
            } else {
                t -= Time.deltaTime;
            }

            yield return null;
        }

        Out(null);
    }

}
