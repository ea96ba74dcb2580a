using UnityEngine;
using UnityEngine.UI;

// The tooltip of a relation icon: it names the relation (FriendData.EFriendRelation) kept in relationYoutuber.
public class HoverRelations : NewHover
{
    public int relationYoutuber;
    public Text relationText;

    public override void ActiveHover()
    {
        if (relationText != null)
        {
            int index = Mathf.Clamp(relationYoutuber, 0, FriendData.SFriendRelationDescriptions.Length - 1);
            relationText.text = LocaleManager.getLiteral(FriendData.SFriendRelationDescriptions[index]);
        }
        base.ActiveHover();
    }
}
