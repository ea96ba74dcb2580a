using System.Collections;
using UnityEngine;

/// <summary>
/// The friend of the story who keeps the player company at home: he follows him around until he is sent away
/// (exitNow) and leaves.
/// </summary>
public class AI_Companion : AI_Guest
{
    //distance he keeps from the player
    const float kFollowDistance = 1.2f;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                // He never leaves in the middle of a talk or other interaction; exitNow stays set,
                // so he leaves on the first frame he is free.
                if (exitNow && !manager.currentAction.ToString().Contains("Interaction"))
                {
                    GoExit();
                    yield break;
                }
                // He only gets a new order when he has none, so a walk in progress is not
                // restarted every frame.
                if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    GoNearPlayer(kFollowDistance);
                }
            }
            yield return null;
        }
    }
}
