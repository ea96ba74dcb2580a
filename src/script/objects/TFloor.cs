/*
 * A click on the floor queues a walk order to the clicked point for the selected player, falling
 * back to player 0. The walk tutorial objective completes only when EnqueueAction accepts the
 * order.
 */
using UnityEngine;

/// <summary>
/// The floor of the house: a click on it sends the selected youtuber walking to that point
/// </summary>
public class TFloor : TActionObject
{
    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("floor");
    }

    /// <summary>
    /// The floor is never highlighted, whatever the hover state.
    /// </summary>
    public override bool CheckOutline()
    {
        return false;
    }

    public override void ClickedObject(Vector3 world)
    {
        base.ClickedObject(world);
        // Unlike the other objects, the base click runs before the engine check, and a null Engine
        // is tolerated.
        if (!canDoClick || Engine.Get() == null || !Engine.Get().IsSelectedYoutuberInteractable())
        {
            return;
        }

        PlayerStateManager player = Game.instance.GetSelectedPlayerStateManager();
        if (player == null)
        {
            player = Game.instance.player[0];
        }
        if (player == null)
        {
            return;
        }

        if (player.EnqueueAction(new OrderQueue(EOrderActions.OA_WalkTo, player, this, world)))
        {
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.MuevePersonaje);
        }
    }
}
