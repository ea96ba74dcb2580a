using System.Collections;
using UnityEngine;

/// <summary>
/// The player's partner visiting him: now and then, when the player stands free, he comes to talk sweetly to
/// him; the rest of the time he keeps close. When his visit is over (or exitNow) he leaves.
/// </summary>
public class AI_Lover : AI_Guest
{
    //how long he stays, in days of the game
    const float kMinStay = 0.2f;
    const float kMaxStay = 0.4f;

    //time between two sweet talks, in days of the game
    const float kMinTimeLove = 0.02f;
    const float kMaxTimeLove = 0.05f;

    //distance he keeps from the player
    const float kNearDistance = 1.5f;

    float stay;
    float timeLove;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        stay = Random.Range(kMinStay, kMaxStay);
        // His first sweet talk also waits a random interval.
        timeLove = Random.Range(kMinTimeLove, kMaxTimeLove);
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                bool busy = manager.currentAction.ToString().Contains("Interaction");
                // Both timers run even while he is busy.
                stay -= Engine.Get().delta_time;
                timeLove -= Engine.Get().delta_time;
                // The time checks run every frame, but he leaves only when he is out of any
                // interaction.
                if ((exitNow || stay <= 0f) && !busy)
                {
                    GoExit();
                    yield break;
                }
                if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    PlayerStateManager player = GetActivePlayer();
                    if (player != null)
                    {
                        // He talks only when both of them are idle and free. Otherwise timeLove
                        // stays at or below zero, so he talks the first time the player is free.
                        if (timeLove <= 0f && player.currentStateEnum == EPlayerStates.PS_Idle && player.currentAction == EPlayerActions.PA_None)
                        {
                            // The timer is reset before the talk is ordered, so the next one waits
                            // a full interval.
                            timeLove = Random.Range(kMinTimeLove, kMaxTimeLove);
                            TalkTo(player, PlayerTalkState.ETalkSubject.Dating);
                        }
                        else
                        {
                            GoNear(player, kNearDistance);
                        }
                    }
                }
            }
            yield return null;
        }
    }
}
