/*
 * A click on the shelf builds a circular menu with up to two entries, and the index the player
 * picks comes back to OnActionClicked, which queues either the collection order or the shop order
 * for the main player. The collection entry is left out while a manual video runs or a
 * create-video order is already queued. The shop entry is left out during the tutorial or while
 * the channel's shop is still locked. GetShop is read twice: once to decide whether the entry
 * shows, and again to tell the shop screen which store to open.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shelf with the youtuber's collection (games, songs or recipes): it opens the collection to choose what the
/// next video is about (PlayerStateManager.CollectionEnter, GameShelf) and the shop of its items.
/// </summary>
public class TCollectionGames : TActionObject
{
    /// <summary>
    /// Menu indices: they must match the values OnActionClicked compares against.
    /// </summary>
    const int ACTION_COLLECTION = 0;
    const int ACTION_SHOP = 1;

    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("collection_games");
    }

    public override void ClickedObject(Vector3 world)
    {
        // This check comes before base.ClickedObject, so none of the base click runs when the
        // selected youtuber can't be interacted with.
        if (!Engine.Get().IsSelectedYoutuberInteractable())
        {
            return;
        }

        base.ClickedObject(world);
        // canDoClick is read right after the base click, which comes first so the flag is current
        // for this click.
        if (!canDoClick)
        {
            return;
        }

        Engine engine = Engine.Get();
        List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();
        if (!engine.IsManualVideoInProgress() && !Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_CreateVideo))
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Collection.ToString()), ACTION_COLLECTION, true));
        }
        if (!engine.tutorial.istutorialActive && GetShop() != UIWebShopScreen.StoreType.None)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Shop.ToString()), ACTION_SHOP, true));
        }
        // If both checks failed the menu is created with no entries.
        UISpawner.CreateMenu(world, items.ToArray(), OnActionClicked, this);
    }

    // The store of what the channel collects, once it is unlocked
    UIWebShopScreen.StoreType GetShop()
    {
        // One progress flag per channel type, and every channel type that is neither Music nor
        // Cocina falls back to the games shop.
        ProgressController progress = Engine.Get().progress;
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            return progress.CheckProgressElement(ProgressController.ProgressElement.MusicShop) ? UIWebShopScreen.StoreType.Music : UIWebShopScreen.StoreType.None;
        }
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            return progress.CheckProgressElement(ProgressController.ProgressElement.CookShop) ? UIWebShopScreen.StoreType.Ingredients : UIWebShopScreen.StoreType.None;
        }
        return progress.CheckProgressElement(ProgressController.ProgressElement.GamesShop) ? UIWebShopScreen.StoreType.Games : UIWebShopScreen.StoreType.None;
    }

    private void OnActionClicked(int index)
    {
        NotClickedObject();
        // NotClickedObject has already run at this point; -1 means the menu closed without a
        // choice.
        if (index == -1)
        {
            return;
        }
        PlayerStateManager player = Game.instance.player[0];
        if (index == ACTION_COLLECTION)
        {
            // All three pending multiplayer flags are cleared whatever the channel type, so no
            // collection screen starts in its multiplayer mode.
            UIGamesCollection.MultiplayerGamePending = false;
            UISongsCollection.MultiplayerGamePending = false;
            UICookingCollection.MultiplayerVideoPending = false;
            player.EnqueueAction(new OrderQueue(EOrderActions.OA_Collection, player, this, Engine.Get().youtuber.GetID()));
        }
        else if (index == ACTION_SHOP)
        {
            UIController.instance.HideAllScreens();
            // The store is written to a static field before the shop order is queued, with the
            // same channel and progress check used to build the menu.
            UIWebShopScreen.directOpenStore = GetShop();
            player.EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, player));
        }
    }
}
