/*
 * Holds the shared base for character AI components. Init caches the PlayerStateManager on the
 * same GameObject and the scene's TFloor, and it must run before ForceWalk. ForceWalk picks a
 * random free child of the dance floor transform, meaning one with no other friend or player
 * standing near it. It then gives the manager a Goto order there that ends in Idle. The order and
 * the clearing of forceMove happen only when actionPositions and trDanceFloor exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using System.Linq;
using DAO;

public class AI_Base : MonoBehaviour
{
    protected PlayerStateManager manager;

    public bool autoExit = false;

    public float timeExit = 0f;

    public bool exitNow = false;

    public bool forceMove = false;

    protected TFloor floor;

    public virtual void Init()
    {
        manager = GetComponent<PlayerStateManager>();
        floor = FindObjectOfType<TFloor>();
    }

    public virtual void ForceWalk()
    {
        List<Transform> targets = new List<Transform>();
        bool isOcuppied = false;
        if (Game.instance.actionPositions != null && Game.instance.actionPositions.trDanceFloor != null)
        {
            // Enumerating a Transform visits its direct children, so each child of trDanceFloor is
            // a candidate spot.
            foreach (Transform tr in Game.instance.actionPositions.trDanceFloor)
            {
                bool isthere = false;
                foreach (PlayerStateManager psm in Game.instance.friends)
                {
                    if (psm == manager)
                        continue;
                    // A spot counts as taken when another character stands within 0.12 units of
                    // it.
                    if (Vector3.Distance(psm.transform.position, tr.position) < 0.12f)
                    {
                        isthere = true;
                        break;
                    }
                }
                foreach (PlayerStateManager psm in Game.instance.player)
                {
                    // Neither this character nor the first player ever blocks a spot.
                    if (psm == manager || psm == Game.instance.player[0])
                        continue;
                    if (Vector3.Distance(psm.transform.position, tr.position) < 0.12f)
                    {
                        isthere = true;
                        break;
                    }
                }
                if (!isthere)
                {
                    targets.Add(tr);
                }
                isOcuppied = isOcuppied || !isthere;
            }

            // When every spot is taken the destination stays at the current position.
            var dest = manager.transform.position;
            if (targets.Count > 0)
            {
                // The int overload excludes the upper bound, so any index in targets can be
                // picked.
                var target = UnityEngine.Random.Range(0, targets.Count);
                dest = targets[target].position;
            }

            OrderQueue aux_ord = new OrderQueue(EOrderActions.OA_None, manager, floor, dest);
            manager.currentOrderQueue = aux_ord;

            manager.currentOrderQueue.targetPosition = dest;
            manager.currentOrderQueue.wantedState = EPlayerStates.PS_Idle;

            manager.currentAction = EPlayerActions.PA_Goto;

            forceMove = false;
        }
    }
}
