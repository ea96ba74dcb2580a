using System.Collections;
using UnityEngine;

/// <summary>
/// A youtuber who drops in unexpectedly: he comes in, goes up to the player and waits there for a while (the
/// player can talk to him) and then leaves.
/// </summary>
public class AI_Dummy : AI_Guest
{
    //how long he stays, in days of the game
    const float kMinStay = 0.05f;
    const float kMaxStay = 0.1f;

    //distance at which he waits for the player
    const float kNearDistance = 1.5f;

    float stay;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        stay = Random.Range(kMinStay, kMaxStay);
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                bool busy = manager.currentAction.ToString().Contains("Interaction");
                if (!busy)
                {
                    // His stay does not run down during an interaction, so talking to the player
                    // does not shorten his visit.
                    stay -= Engine.Get().delta_time;
                }
                // Once his time is up he never follows the player again; while busy he just waits,
                // and he leaves on the first free frame.
                if (exitNow || stay <= 0f)
                {
                    if (!busy)
                    {
                        GoExit();
                        yield break;
                    }
                }
                else if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    GoNearPlayer(kNearDistance);
                }
            }
            yield return null;
        }
    }
}
