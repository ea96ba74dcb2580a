/*
 * A kitchen desk whose menu, outside the tutorial, offers the pantry, ingredient shopping and
 * utensil shopping. During the tutorial the menu is empty and no outline is drawn. Both shop
 * entries set the static store type and then queue a shop order for the first player.
 */
using System.Collections.Generic;
using UnityEngine;

public class TChefDesk : TGenericUtensilio
{
    public override void Start()
    {
        base.Start();
		literalName = LocaleManager.getLiteral("chef_desk");
    }
    public override void ClickedObject(Vector3 world)
    {
        // Returns before the base handling when the selected youtuber cannot interact.
        if (!Engine.Get().IsSelectedYoutuberInteractable())
        {
            return;
        }
        base.ClickedObject(world);
        if (!canDoClick)
        {
            return;
        }

        List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();

        // While the tutorial runs, CreateMenu is still called but with an empty item list.
        if (!Engine.Get().tutorial.istutorialActive)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_company_type_Ingredientes"), 1));
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("cook_buy_ingredients"), 2, true));
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("update_pc"), 3, true));
        }

        UISpawner.CreateMenu(world, items.ToArray(), OnActionClicked, this);
    }
    public override bool CheckOutline()
    {
        // Adds the tutorial check on top of the base outline rules.
        if ((Engine.Get() != null && !Engine.Get().IsSelectedYoutuberInteractable()) || !canDoClick || Engine.Get().tutorial.istutorialActive)
        {
            return false;
        }
        return true;
    }

    private void OnActionClicked(int index)
    {
        NotClickedObject();
        if (index == -1)
        {
            return;
        }
        if (index == 1)
        {
            UIController.instance.ShowScreen(UIController.EPopup.Despensa);
        }
        else if (index == 2)
        {
            // Closes all screens before queueing the order, unlike the pantry entry, which shows a
            // screen directly.
            UIController.instance.HideAllScreens();
            UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Ingredients;
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
        }
        else if (index == 3)
        {
            UIController.instance.HideAllScreens();
            // Works like the ingredients entry but selects the utensil store.
            UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Utensilios;
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
        }
    }
}
