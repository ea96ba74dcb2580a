/*
 * Puts the character in the closet view. Entry plays the dressing idle pose, switches to the
 * closet camera, prepares any MirrorEffect under the object and disables movement. It also opens
 * the closet screen and starts a coroutine that slides the character onto the object's start
 * point. The coroutine runs on UIController.instance, so exit stops it there after restoring the
 * main camera, mirror, stand idle pose, agent movement and screens. The state holds while the
 * action is PA_UseCloset.
 */
using System;
using UnityEngine;

public class PlayerClosetUseState : BasePlayerState
{
    public PlayerClosetUseState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        this.tObject = this.manager.currentOrderQueue.targetObject;
        if (this.manager.previousStateEnum == EPlayerStates.PS_Idle || this.manager.previousStateEnum == EPlayerStates.PS_Walk)
        {
            // Plays the pose directly from its start instead of by trigger, and only when coming
            // from idle or walk.
            this.manager.AnimatorPlay("Base Layer.Cloth.anim_dressing_idle", 0, 0f);
        }
        Game.instance.cameras.SetCamera(Game.instance.cameras.closetCamera);
        this.mirrorEffect = this.tObject.gameObject.GetComponentInChildren<MirrorEffect>();
        if (this.mirrorEffect)
        {
            this.mirrorEffect.Prepare();
        }
        this.manager.chrMoveto.Disable();
        UIController.instance.HideActiveScreen(true);
        UIController.instance.ShowScreen(UIController.EPopup.Closet, null);
        Debug.Log("entrando en el estado closet");
        // The handle is kept so OnExitState can stop this exact coroutine.
        this.c = this.reposicionar();
        UIController.instance.StartCoroutine(this.c);
    }

    public override void OnExitState()
    {
        Game.instance.cameras.SetMainCamera();
        if (this.mirrorEffect)
        {
            this.mirrorEffect.Release();
        }
        this.manager.AnimatorPlay("Base Layer.Idle.anim_stand_idle", 0, 0f);
        this.manager.chrMoveto.MakeAgent();
        UIController.instance.HideActiveScreen(true);
        if (this.c != null)
        {
            UIController.instance.StopCoroutine(this.c);
        }
    }

    public override void OnUpdate()
    {
        if (this.manager.currentAction == EPlayerActions.PA_UseCloset)
        {
            return;
        }
        this.manager.ChangeState(EPlayerStates.PS_Idle);
    }

    private System.Collections.IEnumerator reposicionar()
    {
        // Each guard ends the coroutine quietly when something it needs is missing.
        if (this.tObject == null)
        {
            yield break;
        }
        if ((this.tObject as TActionObject).trStart == null)
        {
            yield break;
        }
        if (this.manager == null)
        {
            yield break;
        }
        Vector3 wantedPos = (this.tObject as TActionObject).trStart.position;
        Quaternion wantedRot = Quaternion.LookRotation((this.tObject as TActionObject).trStart.forward);
        // Exact Vector3 equality is the stop test; each pass closes about deltaTime*10 of the
        // remaining gap.
        while (!this.manager.transform.position.Equals(wantedPos))
        {
            this.manager.transform.position = Vector3.Lerp(this.manager.transform.position, wantedPos, Time.deltaTime * 10f);
            this.manager.transform.rotation = Quaternion.Lerp(this.manager.transform.rotation, wantedRot, Time.deltaTime * 10f);
            yield return null;
        }
        yield break;
    }

    private TObject tObject;

    private MirrorEffect mirrorEffect;

    private System.Collections.IEnumerator c;
}
