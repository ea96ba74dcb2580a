/*
 * A console shelf with two always-enabled entries: one queues a collection order for the first
 * player, and the other opens the consoles store through a shop order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TCollectionConsoles : TActionObject
{
    List<EOrderActions> actions;
    List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();

    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("collection_consoles");
    }

    public override void ClickedObject(Vector3 world)
    {
        base.ClickedObject(world);
        if (!canDoClick)
        {
            return;
        }

        // The list is a field reused across clicks, so it is cleared each time to keep entries
        // from piling up.
        items.Clear();
        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("OA_Collection_consoles"), 0, true));
        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("OA_Shop"), 1, true));
        UISpawner.CreateMenu(world, items.ToArray(), index =>
            {
                // The menu closes before any choice is handled, including a dismissal that matches
                // neither index.
                NotClickedObject();
                if (index == 0)
                {
                    Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Collection, Game.instance.player[0], this));
                }
                else if (index == 1)
                {
                    UIController.instance.HideAllScreens();
                    UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Consoles;
                    Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
                }
            }, this, null);
    }
}
