/*
 * Fills a hover panel for one life objective: its title and description, the perk's reward type
 * and percentage, and the milestone for the current tier.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UILifeObjHover : MonoBehaviour {



    public Text title;


    public Text statType;
    public Text statReward;
    public Text description;
    public Text objective;
    public Text progress;

	public void FillData(Life_objective lobj)
	{
		title.text = LocaleManager.getLiteral (lobj.Objetivo + "_title");
		description.text = LocaleManager.getLiteral (lobj.Objetivo + "_desc");
        statType.text = this.getRewardText().ToString();
        // Example: a perk reward of 0.15 becomes 15%.
        statReward.text = Game.instance.GetEngine().lifeObjectives.GetPerkreward(true) * 100f + "%";
        objective.text = LocaleManager.getLiteral (lobj.Objetivo + "_title");
		// Milestone holds one value per tier separated by semicolons. Example: "10;50;200" at tier
		// 1 shows 50.
		progress.text = lobj.Milestone.Split(';')[Game.instance.GetEngine().lifeObjectives.GetObjectiveTier(lobj.Objetivo)];
	}

    /// <summary>
    /// Maps the player's perk to the reward enum whose member name is shown; unlisted perks fall
    /// back to PercentageVideoViews.
    /// </summary>
    private LifeObjectivesDAO.Recompensas getRewardText()
    {

        YoutuberDAO.Perks perk = Game.instance.GetEngine().youtuber.perks;
        switch (perk)
        {
            case YoutuberDAO.Perks.Superstar:
                return LifeObjectivesDAO.Recompensas.PercentageVideoViews;
            case YoutuberDAO.Perks.Ricachon:
                return LifeObjectivesDAO.Recompensas.VideoRewrds;
            case YoutuberDAO.Perks.Enrollado:
                return LifeObjectivesDAO.Recompensas.FriendsProgress;
            case YoutuberDAO.Perks.Lumbreras:
                return LifeObjectivesDAO.Recompensas.StudyTime;
            case YoutuberDAO.Perks.Juerguista:
                return LifeObjectivesDAO.Recompensas.PartyReward;
            case YoutuberDAO.Perks.Romantico:
                return LifeObjectivesDAO.Recompensas.MoreThanFriendsProgress;
            default:
                return LifeObjectivesDAO.Recompensas.PercentageVideoViews;
        }
    }


}
