using System.Collections;
using UnityEngine;

/// <summary>
/// The wedding: the player and his fiancé(e) (the friend he went with) get married. The relation becomes
/// married in the Game (justMarriedYoutuberID) and, after the ceremony, the player goes back home.
/// </summary>
public class Wedding : Place
{
    public static int justMarriedYoutuberID = -1;

    public float ceremonyTime = 10f;

    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(false);

        YoutuberController player = Engine.Get().youtuber;
        DAO.Event party = player.GetFutureParty();
        if (party != null)
        {
            party.Assisted = 1;
            party.Save();
            Engine.Get().events.PlayerAssistedToEvent((int)party.Id);
        }

        int partner = -1;
        if (player.currentFriendsParty != null && player.currentFriendsParty.Length > 0)
        {
            partner = (int)player.currentFriendsParty[0].Youtuber;
        }

        // Ids of 0 or below, as the -1 kept when the friends' party is empty, mean nobody to
        // marry, and justMarriedYoutuberID keeps whatever value it had before.
        if (partner > 0)
        {
            DAO.Youtuber partnerData = YoutuberDAO.GetYoutuber(partner);
            if (partnerData != null)
            {
                yield return StartCoroutine(Game.instance.SpawnPlayer(partnerData, typeof(AI_Dummy)));
            }
            // Set even when the partner's data is missing and nobody was spawned.
            justMarriedYoutuberID = partner;
        }

        yield return new WaitForSeconds(ceremonyTime);

        // cEnd runs as its own coroutine, so this setup finishes without waiting for it.
        StartCoroutine(cEnd());
    }
}
