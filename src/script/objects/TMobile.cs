using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The youtuber's mobile phone: a click opens it; while it records a mobile game it goes to the hand of the player
/// (animation events of PlayerUseMobileState) and back to its place.
/// </summary>
public class TMobile : TGenericConsole
{
    [Header("Mobile")]
    public GameObject goMobile;

    HandHeld held;
    List<EOrderActions> actions;

    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("mobile");
        if (goMobile == null)
        {
            goMobile = gameObject;
        }
    }

    public override bool CheckOutline()
    {
        return (Engine.Get() == null || Engine.Get().IsSelectedYoutuberInteractable()) && canDoClick;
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

        actions = new List<EOrderActions>();
        actions.Add(EOrderActions.OA_Mobile);
        string[] data = new string[actions.Count];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = LocaleManager.getLiteral(actions[i].ToString());
        }
        UISpawner.CreateMenu(world, data, OnActionClicked, this);
    }

    private void OnActionClicked(int index)
    {
        NotClickedObject();
        if (index == -1)
        {
            return;
        }
        if (actions[index] == EOrderActions.OA_Mobile)
        {
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Mobile, Game.instance.player[0], this));
        }
    }

    /// <summary>
    /// The player takes the mobile in his hand
    /// </summary>
    public void SetToPlayer(PlayerStateManager player)
    {
        held.Take(goMobile, player, true);
    }

    /// <summary>
    /// The player leaves the mobile where it was
    /// </summary>
    public void LeaveMobile()
    {
        held.Leave(goMobile);
    }
}
