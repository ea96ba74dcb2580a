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

    Transform originalParent;
    Vector3 originalPosition;
    Quaternion originalRotation;
    Vector3 originalScale;
    bool inHand;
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
        BipedBones bones = player.GetComponentInChildren<BipedBones>();
        if (bones == null || goMobile == null)
        {
            return;
        }
        if (!inHand)
        {
            originalParent = goMobile.transform.parent;
            originalPosition = goMobile.transform.localPosition;
            originalRotation = goMobile.transform.localRotation;
            originalScale = goMobile.transform.localScale;
            inHand = true;
        }
        goMobile.transform.SetParent(bones.handBoneR, false);
        goMobile.transform.localPosition = Vector3.zero;
        goMobile.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// The player leaves the mobile where it was
    /// </summary>
    public void LeaveMobile()
    {
        if (!inHand || goMobile == null)
        {
            return;
        }
        goMobile.transform.SetParent(originalParent, false);
        goMobile.transform.localPosition = originalPosition;
        goMobile.transform.localRotation = originalRotation;
        goMobile.transform.localScale = originalScale;
        inHand = false;
    }
}
