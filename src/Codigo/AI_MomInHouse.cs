/*
 * Runs a short in-house visit in which the character in `manager` cleans random cleanable objects
 * and then leaves. Init resets `end`, draws a lifetime of 0.1–0.2 in engine delta_time units and
 * starts cUpdate. cUpdate runs cStep to completion on each unpaused frame. cStep counts the
 * lifetime down, sends the idle character to clean and clears the action once the cleaning
 * animation settles. After `end` is set, it sends the character to the door and parks.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.UI;

public class AI_MomInHouse : AI_Base
{
    float timeIdle;
    public bool end = false;

    private TObject lastcleaned;

    private float time;

    public override void Init()
    {
        base.Init();

        end = false;
        timeIdle = float.MaxValue;
        time = UnityEngine.Random.Range(0.1f, 0.2f);

        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if(Game.instance.GetEngine().game_paused == false)
            {
                // Waiting on cStep means that once cStep parks after `end`, cUpdate stops stepping
                // as well.
                yield return StartCoroutine(cStep());
            }
            yield return null;
        }
    }

    IEnumerator cStep()
    {
        if (end)
        {
            OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, manager, Game.instance.tObjects.Find(o => o is TDoor));
            newOrder.wantedState = EPlayerStates.PS_ExitHouse;
            manager.currentOrderQueue = newOrder;
            manager.currentAction = EPlayerActions.PA_ExitHouse;

            manager.chrMoveto.GetAgent().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

            while (true)
            {
                yield return null;
            }
        }


        // The lifetime uses the engine's delta_time rather than Unity's Time.deltaTime.
        time -= Engine.Get().delta_time;

        if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction != EPlayerActions.PA_Clean)
        {
            timeIdle += Time.deltaTime;
            GoClean();
        }
        else if (manager.currentStateEnum == EPlayerStates.PS_Clean)
        {
            AnimatorStateInfo info = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            if (info.IsTag("idle") && !manager.root_animator_player.IsInTransition(0))
            {
                manager.currentAction = EPlayerActions.PA_None;
            }
        }

        // `end` set here is acted on in the next cStep, which issues the exit order.
        if (time <= 0)
        {
            end = true;
        }

        yield break;
    }

    private void GoClean()
    {
        // The last cleaned object is excluded so the same object is not picked twice in a row. If
        // it is the only cleanable, nothing is ordered and the next idle frame retries.
        TObject[] cleanables = Game.instance.tObjects.FindAll(o => o is TCleanable && o != lastcleaned).ToArray();

        if (cleanables.Length == 0)
        {
            return;
        }

        TObject target = cleanables[UnityEngine.Random.Range(0, cleanables.Length)];
        
        if (target != null)
        {
            lastcleaned = target;

            OrderQueue order = new OrderQueue(EOrderActions.OA_None, manager, target);
            order.wantedState = EPlayerStates.PS_Clean;
            manager.currentOrderQueue = order;
            manager.currentAction = EPlayerActions.PA_Clean;

            timeIdle = 0f;
        }
    }
}
