/*
 * Offers a play-or-shop circular menu for a house instrument when it is clicked. ClickedObject
 * builds the menu and OnActionClicked acts on the choice. Playing goes through
 * Engine.StartPlayingInstrument. The shop choice opens the web shop on its instruments store by
 * queuing a shop order for the first player.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A music instrument of the house. To play it the player takes a free seat of the music zone (assignedPlaySeat):
/// trStart is where the player plays and trDuoPassive where a second player joins him.
/// </summary>
public class TGenericInstrument : TActionObject
{
    [Header("Instrument")]
    public InstrumentDAO.Instrument instrument;
    public Transform trDuoPassive;

    /// <summary>
    /// Hidden from the inspector, so it is expected to be set from code rather than in the scene.
    /// </summary>
    [HideInInspector]
    public ObjectsLoaderMusic_SeatDefinition assignedPlaySeat;

    /// <summary>
    /// Ids given to the menu entries; OnActionClicked compares the chosen index against them.
    /// </summary>
    const int ACTION_PLAY = 0;
    const int ACTION_SHOP = 1;

    public override void Start()
    {
        base.Start();
        literalName = InstrumentDAO.GetInstrumentName(instrument);
    }

    /// <summary>
    /// An instrument in use loses its outline even when the base check allows it.
    /// </summary>
    public override bool CheckOutline()
    {
        return base.CheckOutline() && !isBeingUsed;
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
        // The player counts as free only if this instrument is not in use and the player has no
        // other instrument of this group in use.
        bool free = !isBeingUsed && Game.instance.GetUsedInstrumentInGroup(player, this) == null;
        // The play entry is passed false while the instrument is not free or a play order is
        // already queued.
        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_PlayMusic.ToString()), ACTION_PLAY, free && !player.IsOrderEnqueued(EOrderActions.OA_PlayMusic)));
        // The shop entry is left out during the tutorial and until the MusicShop progress element
        // is reached.
        if (!Engine.Get().tutorial.istutorialActive && Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.MusicShop))
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Shop.ToString()), ACTION_SHOP, true));
        }
        UISpawner.CreateMenu(world, items.ToArray(), OnActionClicked, this);
    }

    private void OnActionClicked(int index)
    {
        // Runs before the cancel check, so the object is released even when no entry was chosen
        // (-1).
        NotClickedObject();
        if (index == -1)
        {
            return;
        }
        PlayerStateManager player = Game.instance.player[0];
        if (index == ACTION_PLAY)
        {
            Engine.Get().StartPlayingInstrument(player, this);
        }
        else if (index == ACTION_SHOP)
        {
            UIController.instance.HideAllScreens();
            // Set before the shop order is queued so the shop opens straight on the instruments
            // store.
            UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Instruments;
            player.EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, player));
        }
    }
}
