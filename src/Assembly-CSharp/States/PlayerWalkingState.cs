/*
 * Moves the player along the NavMesh to the target of the current order and hands over to the
 * order's wanted state on arrival. OnEnterState makes the agent, picks a destination with
 * SetDestinationFromOrder and starts the walk animation. OnUpdate re-reads the destination when
 * the order or go-to position changes and keeps chasing a followed player. It checks arrival each
 * frame before driving speed, rotation and the vely and velx animator floats. order, followPlayer,
 * destination and arrivalDistance are shared by these methods and reset together by
 * SetDestinationFromOrder.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The player walks with his NavMeshAgent to the target of his current order (the other player of an
/// interaction, the start point of an object, or a position) and, on arrival, enters the order's wanted state.
/// </summary>
public class PlayerWalkingState : BasePlayerState
{
    //distance at which the player has arrived to an object or a position
    public const float ARRIVAL_DISTANCE = 0.075f;

    /// <summary>
    /// The order whose destination is currently set; comparing it with currentOrderQueue in
    /// OnUpdate detects a new order.
    /// </summary>
    OrderQueue order;
    PlayerStateManager followPlayer;
    Vector3 destination;
    float arrivalDistance;
    /// <summary>
    /// Position at the previous frame, used to measure the real speed fed to the vely animator
    /// parameter.
    /// </summary>
    Vector3 lastPosition;

    public PlayerWalkingState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        manager.chrMoveto.MakeAgent();
        lastPosition = manager.transform.position;
        // Cleared so no order from an earlier walk is kept if this entry bails out to idle.
        order = null;

        if (manager.currentOrderQueue == null)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        SetDestinationFromOrder();

        if (manager.isXaxa)
        {
            manager.AnimatorSetTrigger("XaxaWalk");
        }
        else
        {
            manager.AnimatorSetTrigger("walk");
        }
        // Only an Idle youtuber is switched to Walking, so one busy with another action keeps it;
        // OnExitState undoes only the Walking case.
        if (!manager.isFriend && manager.youtuber != null && manager.youtuber.action == YoutuberController.YoutuberAction.Idle)
        {
            manager.youtuber.setAction(YoutuberController.YoutuberAction.Walking);
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        NavMeshAgent agent = manager.chrMoveto.GetAgent();
        if (agent != null && agent.isOnNavMesh)
        {
            agent.isStopped = true;
            agent.ResetPath();
        }
        manager.AnimatorResetTrigger("walk");
        manager.AnimatorSetFloat("vely", 0f);
        if (!manager.isFriend && manager.youtuber != null && manager.youtuber.action == YoutuberController.YoutuberAction.Walking)
        {
            manager.youtuber.setAction(YoutuberController.YoutuberAction.Idle);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        //the order was cancelled or paused
        if (manager.currentAction == EPlayerActions.PA_None || manager.currentOrderQueue == null || !manager.currentOrderQueue.isActive)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        NavMeshAgent agent = manager.chrMoveto.GetAgent();
        // A disabled agent is recreated and the rest of this frame is skipped, so the agent calls
        // below run only on an enabled agent.
        if (!agent.enabled)
        {
            manager.chrMoveto.MakeAgent();
            return;
        }

        //a new order or a new position to go to
        if (manager.currentOrderQueue != order || manager.didUpdateGoToPosition)
        {
            SetDestinationFromOrder();
        }

        if (followPlayer != null)
        {
            destination = followPlayer.transform.position;
            // The agent is re-pathed only when the followed player is more than 0.1 units (0.01
            // squared) from the agent's current destination, avoiding a new path every frame.
            if ((agent.destination - destination).sqrMagnitude > 0.01f)
            {
                agent.SetDestination(destination);
            }
        }

        if (HasArrived(agent))
        {
            Arrive();
            return;
        }

        agent.isStopped = false;
        UpdateSpeed(agent);

        Vector3 velocity = agent.velocity;
        if (velocity.magnitude > 0.01f)
        {
            manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, Quaternion.LookRotation(velocity.normalized), Time.deltaTime * 5f);
        }
        float vely = 0f;
        // Guarded because deltaTime is 0 when the time scale is 0; otherwise vely is distance
        // moved over frame time, e.g. 0.05 units in 0.02 s gives 2.5.
        if (Time.deltaTime != 0f)
        {
            vely = (manager.transform.position - lastPosition).magnitude / Time.deltaTime;
        }
        // Both animator floats move toward their targets by 4 times deltaTime per frame; velx is
        // always eased toward 0.
        manager.AnimatorSetFloat("vely", Mathf.Lerp(manager.root_animator_player.GetFloat("vely"), vely, Time.deltaTime * 4f));
        manager.AnimatorSetFloat("velx", Mathf.Lerp(manager.root_animator_player.GetFloat("velx"), 0f, Time.deltaTime * 4f));
        lastPosition = manager.transform.position;
    }

    void SetDestinationFromOrder()
    {
        order = manager.currentOrderQueue;
        manager.didUpdateGoToPosition = false;
        followPlayer = null;
        arrivalDistance = ARRIVAL_DISTANCE;

        // The order of branches decides the target: a target player, unless the order carries an
        // explicit position. Then a walk-to order or explicit position, then the object's start
        // point, then the object itself, and last the current spot.
        if (order.targetPlayer != null && order.targetPlayer != manager && !order.hasTargetPosition)
        {
            //interactions: walk up to the other player
            followPlayer = order.targetPlayer;
            destination = followPlayer.transform.position;
            // A followed player who sells stuff is approached only to the black market distance,
            // anyone else to the talk distance.
            arrivalDistance = followPlayer.sellsStuff ? PlayerStateManager.DISTANCE_BLACKMARKET : PlayerStateManager.DISTANCE_TALK;
        }
        else if (order.order == EOrderActions.OA_WalkTo || order.hasTargetPosition)
        {
            destination = order.targetPosition;
        }
        else if (order.targetObject is TActionObject && (order.targetObject as TActionObject).trStart != null)
        {
            destination = (order.targetObject as TActionObject).trStart.position;
        }
        else if (order.targetObject != null)
        {
            destination = order.targetObject.transform.position;
        }
        else
        {
            //nowhere to go: the order is carried out where the player stands
            destination = manager.transform.position;
        }

        NavMeshAgent agent = manager.chrMoveto.GetAgent();
        // The destination field is set either way; the agent only receives it when enabled.
        if (agent.enabled)
        {
            agent.SetDestination(destination);
            agent.isStopped = false;
        }
    }

    bool HasArrived(NavMeshAgent agent)
    {
        // Arrival is measured on the horizontal plane, so a height difference does not prevent it;
        // the agent's remaining path length is the fallback while the straight distance is still
        // larger.
        Vector3 offset = destination - manager.transform.position;
        offset.y = 0f;
        if (offset.magnitude <= arrivalDistance)
        {
            return true;
        }
        return agent.isOnNavMesh && !agent.pathPending && agent.hasPath && agent.remainingDistance <= arrivalDistance;
    }

    void Arrive()
    {
        NavMeshAgent agent = manager.chrMoveto.GetAgent();
        agent.isStopped = true;
        agent.speed = 0f;

        EPlayerStates wanted = order.wantedState;
        // None, Idle and Walk mean the order was only movement, so the action is cleared before
        // going idle; any other wanted state takes over.
        if (wanted == EPlayerStates.PS_None || wanted == EPlayerStates.PS_Idle || wanted == EPlayerStates.PS_Walk)
        {
            //the order was only to go there
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        manager.ChangeState(wanted);
    }

    void UpdateSpeed(NavMeshAgent agent)
    {
        // While the game is paused the agent keeps its path but moves at speed 0.
        if (Game.instance.GetEngine().game_paused)
        {
            agent.speed = 0f;
            return;
        }
        // Xaxa walks at 0.6, isArrow at 2, and any other player with a youtuber below 20 energy at
        // half the default, except friends, mom and the technician. The result is scaled by the
        // animator speed: 2 with an animator at 0.5 gives 1.
        float speed = PlayerStateManager.defaultSpeed;
        if (manager.isXaxa)
        {
            speed = 0.6f;
        }
        else if (manager.isArrow)
        {
            speed = 2f;
        }
        else if (!manager.isFriend && !manager.isMom && !manager.isTechnician && manager.youtuber != null && manager.youtuber.energy < 20f)
        {
            speed = PlayerStateManager.defaultSpeed / 2f;
        }
        agent.speed = speed * manager.root_animator_player.speed;
    }
}
