using System.Collections;
using UnityEngine;

/// <summary>
/// The gala of the subscriber trophies: the player goes on stage and gets the trophy he has won
/// (prize, set by SubscriberTrophies), then goes back home.
/// </summary>
public class PrizeGiveAway : Place
{
    public static int prize = 0;

    public GameObject[] prizes;
    public float ceremonyTime = 8f;

    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(false);

        // Every trophy starts hidden so only the one won shows later.
        for (int i = 0; prizes != null && i < prizes.Length; i++)
        {
            if (prizes[i] != null)
                prizes[i].SetActive(false);
        }

        DAO.Event party = Engine.Get().youtuber.GetFutureParty();
        if (party != null)
        {
            // Marks the pending party attended, so the event system hears about it.
            party.Assisted = 1;
            party.Save();
            Engine.Get().events.PlayerAssistedToEvent((int)party.Id);
        }

        if (Game.instance.player != null && Game.instance.player.Length > 0 && Game.instance.player[0] != null)
        {
            Game.instance.player[0].AnimatorSetTrigger("prize");
        }

        // The two half waits split ceremonyTime: with 8 s the trophy appears at 4 s and the place
        // ends at 8 s.
        yield return new WaitForSeconds(ceremonyTime * 0.5f);

        // the trophy in his hands (the animation shows it when it gets there)
        if (prizes != null && prize >= 0 && prize < prizes.Length && prizes[prize] != null && !prizes[prize].activeSelf)
        {
            prizes[prize].SetActive(true);
        }
        SubscriberTrophies.SetCompletePendingPrized();

        yield return new WaitForSeconds(ceremonyTime * 0.5f);

        StartCoroutine(cEnd());
    }
}
