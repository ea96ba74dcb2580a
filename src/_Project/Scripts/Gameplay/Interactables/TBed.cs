/*
 * A bed offering a single rest action. Choosing it queues a rest order for the first player unless
 * one is already queued, completes the sleep objective, and turns off the tutorial outline on the
 * first bed found.
 */
using System.Collections.Generic;
using UnityEngine;

public class TBed : TActionObject
{
    List<EOrderActions> actions;
    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("bed");
    }
    public override void ClickedObject(Vector3 world)
    {
        // Returns before the base click handling, so open menus stay up when the selected youtuber
        // cannot interact.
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
        actions.Clear();

        actions.Add(EOrderActions.OA_Rest);
        // The single flag is true only when neither party mode is on.
        bool[] disabled = new bool[] { !Game.instance.isParty && !Game.instance.isPartyOutside };
        string[] data = new string[actions.Count];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = LocaleManager.getLiteral(actions[i].ToString());
        }
        UISpawner.CreateMenu(world, data, OnActionClicked, this, disabled);
    }
    private void OnActionClicked(int index)
    {
        NotClickedObject();
        // An index of -1 returns after the menu has closed, without queueing anything.
        if (index == -1)
        {
            return;
        }
        // The list only ever holds OA_Rest here, so the else branch is reached only if more
        // actions are added.
        if (actions[index] == EOrderActions.OA_Rest)
        {
            if (!Game.instance.player[0].is_action_in_queue(EOrderActions.OA_Rest))
            {
                Game.instance.player[0].EnqueueAction(new OrderQueue(actions[index], Game.instance.player[0], this));
                Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Dormir);
            }
        }
        else
        {
            Game.instance.player[0].EnqueueAction(new OrderQueue(actions[index], Game.instance.player[0], this));
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Dormir);
        }

        // Takes the first TBed in the game's object list, which need not be this one.
        TBed cameras = (TBed)Game.instance.tObjects.Find((TObject item) => item is TBed);
        OutlineObject myOutline = cameras.GetComponent<OutlineObject>();
        myOutline.DisableTutorialOutline();
    }
}
