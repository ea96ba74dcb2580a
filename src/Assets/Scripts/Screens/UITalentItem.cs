using UnityEngine;
using UnityEngine.UI;

// A talent of the talents screen (UITalents): its name, the ranks learned, the level it needs and the button that
// spends a talent point on its next rank (TalentTreeController.rankUp).
public class UITalentItem : MonoBehaviour
{
    public TalentTree.TalentType talent;

    public Text labelName;
    public Text labelRank;
    public Text labelLevel;
    public Button buttonLearn;

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (Engine.Get() == null || Engine.Get().talentController == null || Engine.Get().talentController.talentTree == null)
            return;

        TalentTree.TalentData data = Engine.Get().talentController.talentTree.GetTalent((int)talent);
        if (data == null)
            return;

        YoutuberController youtuber = Engine.Get().youtuber;
        labelName.text = LocaleManager.getLiteral("_talent_" + talent);
        labelRank.text = data.rank + " / " + data.numRanks;
        labelLevel.text = LocaleManager.getLiteral("level_n", "n", data.conditions.requirementLevel.ToString());
        buttonLearn.interactable = data.rank < data.numRanks && youtuber.talentPoints > 0 && youtuber.mainLevel >= data.conditions.requirementLevel;
    }

    public void OnButtonLearn()
    {
        if (!Engine.Get().talentController.rankUp((int)talent))
            return;

        foreach (UITalentItem item in transform.parent.GetComponentsInChildren<UITalentItem>())
        {
            item.Refresh();
        }
        UIController.instance.uiGame.UpdateBoxOptionsAlerts();
    }
}
