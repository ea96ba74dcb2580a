/*
 * Sends the technician, once inside, to repair the computer given by SetObj. A coroutine started
 * from Init issues one repair order, watches the manager's states for its end, then sends him out
 * the door. exitNow or a missing computer send him out the same way.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The technician the player pays to repair a computer: he comes in, repairs it at its repair point and leaves.
/// </summary>
public class AI_Technician : AI_Guest
{
    TComputer computer;
    bool _once = false;
    bool end = false;

    public void SetObj(TComputer _computer)
    {
        computer = _computer;
    }

    public override void Init()
    {
        base.Init();
        manager.isTechnician = true;
        _once = false;
        end = false;
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                // With no computer set by SetObj, he leaves at once.
                if (end || exitNow || computer == null)
                {
                    GoExit();
                    yield break;
                }

                // Waits while he walks in, without checking for pause, so the order is not given
                // before he is inside.
                while (manager.currentStateEnum == EPlayerStates.PS_EnterHouse)
                {
                    yield return null;
                }

                if (!_once)
                {
                    _once = true;
                    // Uses the repair point, else the computer's start point, else the computer
                    // itself.
                    Transform trRepair = computer.trStartRepair != null ? computer.trStartRepair : computer.trStart;
                    Vector3 pos = trRepair != null ? trRepair.position : computer.transform.position;
                    OrderQueue order = new OrderQueue(EOrderActions.OA_Repair, manager, computer, pos);
                    order.wantedState = EPlayerStates.PS_Repair;
                    manager.currentOrderQueue = order;
                    manager.currentAction = EPlayerActions.PA_Repair;
                }
                else if (manager.previousStateEnum == EPlayerStates.PS_Repair && manager.currentStateEnum == EPlayerStates.PS_Idle)
                {
                    // Repair just left for Idle means the repair is done, and he leaves on the
                    // next frame.
                    end = true;
                }
                else if (manager.currentAction == EPlayerActions.PA_None && manager.currentStateEnum == EPlayerStates.PS_Idle)
                {
                    //the repair could not be done (someone uses the computer): he tries again
                    _once = false;
                }
            }
            yield return null;
        }
    }
}
