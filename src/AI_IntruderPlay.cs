using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A friend the player invited home: he comes in and spends his visit playing a free console of the house (or,
/// with none, wandering around and having a drink); when his time is over (or exitNow) he leaves.
/// </summary>
public class AI_IntruderPlay : AI_Guest
{
    //how long he stays, in days of the game
    const float kMinStay = 0.1f;
    const float kMaxStay = 0.2f;

    //time between two things he does, in days of the game
    const float kMinTimeAction = 0.01f;
    const float kMaxTimeAction = 0.03f;

    float stay;
    float timeAction;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        stay = Random.Range(kMinStay, kMaxStay);
        timeAction = 0f;
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                // His stay runs down whatever he is doing, console use included.
                stay -= Engine.Get().delta_time;
                if (exitNow || stay <= 0f)
                {
                    // While he is still busy he only drops the action and waits a frame; GoExit is
                    // given once he is idle or has no action.
                    if (manager.currentAction != EPlayerActions.PA_None && manager.currentStateEnum != EPlayerStates.PS_Idle)
                    {
                        //stops playing first
                        manager.currentAction = EPlayerActions.PA_None;
                        yield return null;
                        continue;
                    }
                    GoExit();
                    yield break;
                }

                // The timer also runs during console use, so it decides how long one game lasts.
                timeAction -= Engine.Get().delta_time;
                if (timeAction <= 0f && manager.currentStateEnum == EPlayerStates.PS_ConsoleUse)
                {
                    //enough of this game
                    manager.currentAction = EPlayerActions.PA_None;
                }
                else if (timeAction <= 0f && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    NewAction();
                    // The timer is reset only when a new action starts; after a game is stopped it
                    // is still at or below zero, so he picks a new action as soon as he is idle.
                    timeAction = Random.Range(kMinTimeAction, kMaxTimeAction);
                }
            }
            yield return null;
        }
    }

    void NewAction()
    {
        // Only free, active consoles with a start point can be picked.
        List<TObject> consoles = Game.instance.tObjects.FindAll(o => o is TConsole && !o.isBeingUsed && o.gameObject.activeInHierarchy && (o as TConsole).trStart != null);
        // With a free console: 60% play, 20% drink, 20% walk; with none: 50% drink, 50% walk.
        if (consoles.Count > 0 && Random.Range(0f, 1f) < 0.6f)
        {
            TObject console = consoles[Random.Range(0, consoles.Count)];
            OrderQueue play = new OrderQueue(EOrderActions.OA_None, manager, console);
            play.wantedState = EPlayerStates.PS_ConsoleUse;
            manager.currentOrderQueue = play;
            manager.currentAction = EPlayerActions.PA_UseConsole;
        }
        else if (Random.Range(0f, 1f) < 0.5f)
        {
            OrderQueue drink = new OrderQueue(EOrderActions.OA_None, manager, null, manager.transform.position);
            drink.wantedState = EPlayerStates.PS_Drink;
            manager.currentOrderQueue = drink;
            // The drink goes through the PA_DanceFloor action, as in AI_Party; the wanted state
            // makes it a drink.
            manager.currentAction = EPlayerActions.PA_DanceFloor;
        }
        else
        {
            WalkAround();
        }
    }

    void WalkAround()
    {
        // Doors are left out, so wandering never takes him to the exit.
        List<TObject> places = Game.instance.tObjects.FindAll(o => o is TActionObject && (o as TActionObject).trStart != null && o.gameObject.activeInHierarchy && !(o is TDoor));
        // With no place he does nothing this round and tries again when the timer runs out.
        if (places.Count == 0)
        {
            return;
        }
        WalkTo((places[Random.Range(0, places.Count)] as TActionObject).trStart.position);
    }
}
