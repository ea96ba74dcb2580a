/*
 * Has Mom take the active monitor from the computer group of the order's target. Entering looks
 * for an active TMonitor in that group and goes straight to idle if there is none; otherwise it
 * disables the navigation agent. Each update slides her to the target's start point, turns her,
 * and fires the steal_pc trigger once. The state ends when the stealPC-tagged animation has been
 * entered and finishes, or when duration runs out. GrabMonitor then hides a still-active monitor,
 * records it on AI_Mom and puts a copy in her left hand.
 */
using UnityEngine;

/// <summary>
/// Mom takes the monitor of the player's computer away (punishment for a failed exam).
/// The animation event OnAnimationEventGrapMonitor puts the copy of the monitor in her hand; if the animation
/// ends without it, the state takes the monitor itself.
/// </summary>
public class PlayerStealPC : BasePlayerState
{
    //seconds the animation lasts if the animator does not end it before
    public float duration = 3f;

    private TObject tObject;

    private TMonitor activeMonitor;

    /// <summary>
    /// Made on first request by GetMonitorCopy and cleared on each entry, so each steal gets its
    /// own copy.
    /// </summary>
    private GameObject monitorCopy;

    private bool started;

    private bool didEnter;

    private float animationTime;

    public PlayerStealPC(PlayerStateManager m) : base(m)
    {
    }

    public TMonitor GetOriginalMonitor()
    {
        return activeMonitor;
    }

    public GameObject GetMonitorCopy()
    {
        if (monitorCopy == null && activeMonitor != null)
        {
            // The copy starts inactive; GrabMonitor shows it only after parenting it to the hand.
            monitorCopy = Object.Instantiate<GameObject>(activeMonitor.gameObject);
            monitorCopy.SetActive(false);
        }
        return monitorCopy;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        didEnter = false;
        animationTime = 0f;
        monitorCopy = null;
        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject : null;
        activeMonitor = null;
        if (tObject != null)
        {
            // Only an active monitor in the same group as the target qualifies, and Find returns
            // the first match.
            activeMonitor = Game.instance.tObjects.Find((TObject o) => o is TMonitor && o.GetGroup() == tObject.GetGroup() && o.gameObject.activeSelf) as TMonitor;
        }
        if (activeMonitor == null)
        {
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        manager.chrMoveto.Disable();
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.chrMoveto.MakeAgent();
        manager.AnimatorResetTrigger("steal_pc");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        TActionObject tile = tObject as TActionObject;
        if (tile != null && tile.trStart != null)
        {
            manager.transform.position = Vector3.Lerp(manager.transform.position, tile.trStart.position, Time.deltaTime * 10f);
            Quaternion to = Quaternion.LookRotation(tile.trStart.forward);
            if (!started && (RotateUpdate(to) || timeInState > 1f))
            {
                started = true;
                manager.AnimatorSetTrigger("steal_pc");
            }
        }
        else if (!started)
        {
            started = true;
            manager.AnimatorSetTrigger("steal_pc");
        }
        if (!started)
        {
            return;
        }

        // Counted with animation time from the trigger, so duration (3 seconds by default) caps
        // the state even if the animator never reaches a stealPC-tagged state.
        animationTime += AnimationDeltaTime();
        AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        // didEnter makes IsAnimationFinished count only after the steal animation has begun, so an
        // earlier animation ending cannot end the state.
        if (!didEnter && currentAnimatorStateInfo.IsTag("stealPC"))
        {
            didEnter = true;
        }
        if ((didEnter && IsAnimationFinished()) || animationTime >= duration)
        {
            GrabMonitor();
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    //what the animation event does when the animation has not done it
    private void GrabMonitor()
    {
        // A monitor that is already hidden is left as it is, so the grab is not repeated.
        if (activeMonitor == null || !activeMonitor.gameObject.activeSelf)
        {
            return;
        }
        activeMonitor.gameObject.SetActive(false);
        AI_Mom mom = manager.gameObject.GetComponent<AI_Mom>();
        if (mom != null)
        {
            mom.monitorToSteal = activeMonitor;
        }
        GameObject copy = GetMonitorCopy();
        BipedBones bones = manager.GetComponentInChildren<BipedBones>();
        // The copy appears only if a left hand bone is found; otherwise the monitor is still
        // hidden and recorded, but no copy is shown.
        if (copy != null && bones != null && bones.handBoneL != null)
        {
            copy.transform.SetParent(bones.handBoneL);
            copy.transform.localPosition = Vector3.zero;
            copy.transform.localRotation = Quaternion.identity;
            copy.transform.localScale = Vector3.one;
            copy.SetActive(true);
        }
    }
}
