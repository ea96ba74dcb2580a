/*
 * Drives a character through one arrow shot and then out through a window, all from a coroutine
 * that starts in Init. The loop does nothing while the game is paused, and it waits while the
 * manager is in either arrow in or out state. It then issues a single shot order at obj and
 * watches the manager's states until the shot ends. After that it sends the character walking to
 * the window's trEndInner position, wanting PS_ArrowOut, and stops. SetObj must have run before
 * the first order is built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AI_Arrow : AI_Base
{
    bool _once = false;
    bool end = false;

    TObject obj;
    bool conditionToAttack;

    public override void Init()
    {
        base.Init();
        StartCoroutine(cUpdate());
    }

    public void SetObj(TObject _obj)
    {
        obj = _obj;
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                if (!end)
                {
                    // No order is issued while the entry or exit arrow state is still playing.
                    while (manager.currentStateEnum == EPlayerStates.PS_ArrowIn || manager.currentStateEnum == EPlayerStates.PS_ArrowOut)
                        yield return null;
                    if (!_once)
                    {
                        Debug.Log("Arrow ONCE!!!");
                        // obj must be a TComputer. The order targets its trStartShot position, and
                        // the manager's target player is copied from the order.
                        OrderQueue aux_ord = new OrderQueue(EOrderActions.OA_None, manager, obj, (obj as TComputer).trStartShot.position);
                        manager.currentOrderQueue = aux_ord;
                        manager.currentObject = obj;
                        manager.targetPlayer = aux_ord.targetPlayer;
                        manager.currentOrderQueue.wantedState = EPlayerStates.PS_ArrowShot;
                        manager.currentAction = EPlayerActions.PA_ShotArrow;
                        manager.chrMoveto.GetAgent().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                        // Without _once the shot order would be rebuilt on every loop pass. It is
                        // cleared again only when the manager is idle with no action.
                        _once = true;
                    }

                    yield return new WaitForEndOfFrame();

                    // This is checked after the end-of-frame wait, so that frame's state change is
                    // seen. The shot counts as finished only on a PS_ArrowShot to PS_Idle
                    // transition.
                    if (manager.previousStateEnum == EPlayerStates.PS_ArrowShot && manager.currentStateEnum == EPlayerStates.PS_Idle)
                    {
                        end = true;
                        manager.currentAction = EPlayerActions.PA_None;
                    }

                    if (manager.currentAction == EPlayerActions.PA_None && manager.currentStateEnum == EPlayerStates.PS_Idle)
                    {
                        _once = false;
                    }
                }

                if (end)
                {
                    // The first player is forced to idle before the exit order is built.
                    if (Game.instance.player[0].currentStateEnum != EPlayerStates.PS_Idle )
                        Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
                    
                        // The first TWindow in tObjects is both the order's object and the source
                        // of the destination.
                        OrderQueue aux_ord = new OrderQueue(EOrderActions.OA_WalkTo, manager,Game.instance.tObjects.Find(o => o is TWindow), ((TWindow)(Game.instance.tObjects.Find(o => o is TWindow))).trEndInner.position);
                        
                    aux_ord.wantedState = EPlayerStates.PS_ArrowOut;
                    manager.currentOrderQueue = aux_ord;

                    manager.currentAction = EPlayerActions.PA_ExitArrow;
                    manager.chrMoveto.GetAgent().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    // Ending the coroutine here means the exit order is issued once.
                    yield break;
                }
            }

            yield return null;
        }
    }
}
