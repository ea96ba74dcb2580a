using System.Collections;
using UnityEngine;

/// <summary>
/// A friend who came to the event with the player: he walks beside him wherever he goes, and stays where he is
/// once told to stop (exitNow).
/// </summary>
public class AI_FollowPlayer : AI_Guest
{
    //distance he keeps from the player
    const float kFollowDistance = 1.5f;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (!exitNow)
        {
            // Paused, busy or moving, he gets no order this frame; the loop still checks exitNow
            // every frame.
            if (!Game.instance.GetEngine().game_paused && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
            {
                GoNearPlayer(kFollowDistance);
            }
            yield return null;
        }
        // When told to stop he drops his current action, and nothing gives him orders again, so he
        // stays there.
        manager.currentAction = EPlayerActions.PA_None;
    }
}
