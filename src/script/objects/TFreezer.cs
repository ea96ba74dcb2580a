/*
 * A click on the fridge builds a menu with an eat entry and, once the food shop is unlocked, a
 * buy-food entry. OnActionClicked turns the chosen index into an eat order on this fridge or a
 * shop order for the food store.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fridge: the player eats from it (PlayerUseFreezerState) and buys food for it. prefabDish and prefabDrink
/// are what the player holds while he eats or drinks (CharacterAnimationEventsHandler).
/// </summary>
public class TFreezer : TActionObject
{
    [Header("Freezer")]
    public GameObject prefabDish;
    public GameObject prefabDrink;

    const int ACTION_EAT = 0;
    const int ACTION_BUY_FOOD = 1;

    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("freezer");
    }

    public override void ClickedObject(Vector3 world)
    {
        if (!Engine.Get().IsSelectedYoutuberInteractable())
        {
            return;
        }

        base.ClickedObject(world);
        if (!canDoClick)
        {
            return;
        }

        PlayerStateManager player = Game.instance.player[0];
        List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();
        // The eat entry always shows but is off while an eat order is queued or the fridge is in
        // use.
        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Eat.ToString()), ACTION_EAT, !player.is_action_in_queue(EOrderActions.OA_Eat) && !isBeingUsed));
        // During the tutorial, buy food shows only while its objective is active, and in every
        // case only after FoodShop is unlocked.
        if ((!Engine.Get().tutorial.istutorialActive || Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.AbreTiendaComida)) && Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.FoodShop))
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("buy_food"), ACTION_BUY_FOOD, true));
        }
        UISpawner.CreateMenu(world, items.ToArray(), OnActionClicked, this);
    }

    private void OnActionClicked(int index)
    {
        NotClickedObject();
        if (index == -1)
        {
            return;
        }
        if (index == ACTION_EAT)
        {
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Eat, Game.instance.player[0], this));
            // The tutorial highlight is turned off only when eating is chosen; buying food leaves
            // it on.
            OutlineObject myOutline = GetComponent<OutlineObject>();
            if (myOutline != null)
            {
                myOutline.DisableTutorialOutline();
            }
        }
        else if (index == ACTION_BUY_FOOD)
        {
            // The food store is set in the static field before the shop order is queued.
            UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Food;
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
        }
    }
}
