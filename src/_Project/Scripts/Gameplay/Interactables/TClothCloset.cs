/*
 * A closet offering an appearance change and, outside the tutorial once the ClothShop progress
 * element is reached, a clothing store entry. Both choices queue an order for the first player.
 */
using System.Collections.Generic;
using UnityEngine;

public class TClothCloset : TActionObject
{
    List<string> actions;
    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("mirror");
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
        List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();
        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("OA_ChangeAppearance"), 0));
        // The buy entry needs the tutorial to be inactive and the ClothShop progress element to be
        // unlocked.
        if (!Engine.Get().tutorial.istutorialActive && Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.ClothShop))
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("buy_clothes"), 1));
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
        if (index == 0)
        {
            // Queues the change order, completes the CambiarRopa objective, and turns off this
            // object's own tutorial outline.
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_ChangeAppearance, Game.instance.player[0], this));
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CambiarRopa);
            OutlineObject myOutline = GetComponent<OutlineObject>();
            myOutline.DisableTutorialOutline();
        }
        if (index == 1)
        {
            // The store type is set before the shop order is queued.
            UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Clothing;
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
        }
    }
}
