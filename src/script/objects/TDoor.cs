/*
 * A click on the door builds a menu of ways out of the house, and OnActionClicked turns the chosen
 * index into a screen or a queued order. Every way-out entry is disabled rather than removed while
 * another outing order is queued or a party is on. Which entries appear depends on the tutorial
 * state, the house number, whether a fridge exists, exam availability and the channel type. At
 * most one of the concert and cooking-challenge entries is added, chosen by the channel type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The house door: the player leaves by it to work, eat out, sit an exam, play a concert or cook in a challenge,
/// and comes back in by it. trStart is the inner side, trStartOuter the outer side and trEndPosition where the
/// player disappears out of the house (and where visitors appear).
/// </summary>
public class TDoor : TActionObject
{
    [Header("Door")]
    public Transform trStartOuter;
    public Transform trEndPosition;

    /// <summary>
    /// Menu indices shared by the menu builder and OnActionClicked; they must stay distinct.
    /// </summary>
    const int ACTION_WORK = 0;
    const int ACTION_EAT = 1;
    const int ACTION_EXAM = 2;
    const int ACTION_CONCERT = 3;
    const int ACTION_DESAFIO = 4;

    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("door");
        // The three points fall back in a chain: with none set, all three end up on the door's own
        // transform.
        if (!trStart) trStart = transform;
        if (!trStartOuter) trStartOuter = trStart;
        if (!trEndPosition) trEndPosition = trStartOuter;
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

        Engine engine = Engine.Get();
        PlayerStateManager player = Game.instance.player[0];
        // The tutorial objective completes on any click that passes canDoClick, before any choice
        // is made.
        engine.tutorial.CompleteObjective(TutorialState.EObjective.ComePuerta1);

        // An outing order already in the queue blocks a second one.
        bool goingOut = player.IsOrderEnqueued(EOrderActions.OA_Job) ||
                        player.IsOrderEnqueued(EOrderActions.OA_GoParty) ||
                        player.IsOrderEnqueued(EOrderActions.OA_GoExam) ||
                        player.IsOrderEnqueued(EOrderActions.OA_VideoOutside);
        // Entries built with canGoOut stay visible, but they carry it as their flag, so they are
        // off together.
        bool canGoOut = !goingOut && !Game.instance.isParty && !Game.instance.isPartyOutside;

        List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();

        // During the tutorial, work shows only while its objective is the active one.
        if (!engine.tutorial.istutorialActive || engine.tutorial.IsActiveObjective(TutorialState.EObjective.Trabajar))
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Job.ToString()), ACTION_WORK, canGoOut));
        }

        // Without a fridge the player eats out
        if (engine.current_house == 0 || Game.instance.tObjects.Find(o => o is TFreezer) == null)
        {
            // In house 0 the eat entry shows even when a fridge exists; it is off while an eat
            // order is already queued.
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Eat.ToString()), ACTION_EAT, canGoOut && !player.is_action_in_queue(EOrderActions.OA_Eat)));
        }

        // The exam entry needs both the player's flag and a next exam from ExamDAO.
        if (player.canGoToExam && ExamDAO.GetNext() != null)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_GoExam.ToString()), ACTION_EXAM, canGoOut));
        }

        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("concert"), ACTION_CONCERT, canGoOut));
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("desafio_cocina"), ACTION_DESAFIO, canGoOut));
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

        PlayerStateManager player = Game.instance.player[0];
        // A real choice ends any tutorial highlight on the door; closing the menu with no choice
        // leaves it on.
        OutlineObject outline = GetComponent<OutlineObject>();
        if (outline != null)
        {
            outline.DisableTutorialOutline();
        }

        if (index == ACTION_WORK)
        {
            // The door is kept in a static field of UIWork before the work screen opens.
            UIWork.lastSelectedDoor = this;
            UIController.instance.ShowScreen(UIController.EPopup.Work);
            // The work objective completes as soon as the screen opens, not when the work is done.
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Trabajar);
        }
        else if (index == ACTION_EAT)
        {
            player.EnqueueAction(new OrderQueue(EOrderActions.OA_Eat, player, this));
        }
        else if (index == ACTION_EXAM)
        {
            player.EnqueueAction(new OrderQueue(EOrderActions.OA_GoExam, player, this, YoutuberController.YoutuberAction.Exam));
        }
        else if (index == ACTION_CONCERT)
        {
            UIController.instance.ShowScreen(UIController.EPopup.Concert);
        }
        else if (index == ACTION_DESAFIO)
        {
            UIController.instance.ShowScreen(UIController.EPopup.DesafioCocina);
        }
    }
}
