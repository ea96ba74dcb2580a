using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Xaxa, the dog of the house: he trots from one place of the house to another and rests a while at each, until
/// he is sent out (exitNow).
/// </summary>
public class AI_Xaxa : AI_Guest
{
    //rest at each place, in days of the game
    const float kMinRest = 0.01f;
    const float kMaxRest = 0.04f;

    /// <summary>
    /// Time left at the current place. It only runs down while he is idle with no action.
    /// </summary>
    float rest;

    public override void Init()
    {
        base.Init();
        manager.isXaxa = true;
        manager.isFriend = true;
        // The first rest is below kMinRest, so he sets off soon after arriving.
        rest = Random.Range(0f, kMinRest);
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                if (exitNow)
                {
                    GoExit();
                    yield break;
                }
                if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    rest -= Engine.Get().delta_time;
                    if (rest <= 0f)
                    {
                        // The next rest is drawn before he leaves, so if no place is found he
                        // waits that long again.
                        rest = Random.Range(kMinRest, kMaxRest);
                        GoSomewhere();
                    }
                }
            }
            yield return null;
        }
    }

    void GoSomewhere()
    {
        List<TObject> places = Game.instance.tObjects.FindAll(o => o is TActionObject && (o as TActionObject).trStart != null && o.gameObject.activeInHierarchy);
        if (places.Count == 0)
        {
            return;
        }
        Vector3 dest = (places[Random.Range(0, places.Count)] as TActionObject).trStart.position;
        // He stops up to half a unit off on x and z, not on the exact start point.
        dest += new Vector3(Random.Range(-0.5f, 0.5f), 0f, Random.Range(-0.5f, 0.5f));
        WalkTo(dest);
    }

    /// <summary>
    /// Without a door he only drops his action. cUpdate has already stopped, so he stays.
    /// </summary>
    protected override void GoExit()
    {
        TObject door = Game.instance.tObjects.Find(o => o is TDoor);
        if (door == null)
        {
            manager.currentAction = EPlayerActions.PA_None;
            return;
        }
        ExitThrough(door);
    }
}
