/*
 * Shows the player's relation with a youtuber. SetRelation stores the youtuber and its friend
 * data, writes the relation label (with the avatar's sex appended for Married and Dating), and
 * turns on one status image. Update then refreshes the progress bar and its label every frame,
 * skipping while the game is loading or before SetRelation has stored data. The player's own
 * youtuber is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UIMyInfoRelation : MonoBehaviour {

    /// <summary>
    /// Indexes 0 to 7 are used below, so the array needs at least eight entries.
    /// </summary>
    public GameObject[] imgsFriendStatus;
    public Text labelRelationType;

    public Image imageBarRelation;
    public Text imageBarLabel;

    Friend_data friend;
    YoutuberController youtuber;

    void Update()
    {
        if (Game.instance.loading)
            return;

        if (youtuber == null)
            return;

        if (friend == null)
            return;

        // Level is clamped at 0 and truncated for the label, e.g. 12.7 with next level 50 shows
        // "12 / 50".
        imageBarLabel.text = ((int)(Mathf.Max(friend.Level, 0f))) + " / " + ((int)(FriendData.GetNextLevel(friend)));
        imageBarRelation.fillAmount = friend.Level / FriendData.GetNextLevel(friend);
    }  

    /// <summary>
    /// Refreshes all UI elements related to the friend status according to the friend data of the given youtuber.
    /// </summary>
    public void SetRelation(YoutuberController youtuber)
    {
        if(youtuber.GetID() == Game.instance.GetEngine().youtuber.GetID())
        {
            return;
        }
        this.youtuber = youtuber;

        SocialNetworkFriend networkFriend = Game.instance.GetEngine().socialNetworkDAO.GetFollower(youtuber.GetID());

        friend = FriendData.GetByYoutuber(youtuber.GetID());

        if(friend.Relation == (long)FriendData.EFriendRelation.Married || friend.Relation == (long)FriendData.EFriendRelation.Dating)
        {
            // Married and Dating use gendered literal keys: the relation name, "_", then the
            // avatar's sex.
            labelRelationType.text = LocaleManager.getLiteral(((FriendData.EFriendRelation)friend.Relation).ToString() + "_" + youtuber.avatar.sex);
        }
        else
        {
            labelRelationType.text = LocaleManager.getLiteral(((FriendData.EFriendRelation)friend.Relation).ToString());
        }

        // All status images are hidden first, so exactly one shows for a listed relation and none
        // for any other.
        for (int i = 0; i < imgsFriendStatus.Length; i++)
        {
            imgsFriendStatus[i].SetActive(false);
        }

        if(friend.Relation == (long)FriendData.EFriendRelation.Red)
        {
            imgsFriendStatus[1].SetActive(true);
        }
        else if(friend.Relation == (long)FriendData.EFriendRelation.Yellow)
        {
            imgsFriendStatus[2].SetActive(true);
        }
        else if(friend.Relation == (long)FriendData.EFriendRelation.Yellow_5)
        {
            imgsFriendStatus[4].SetActive(true);
        }
        else if(friend.Relation == (long)FriendData.EFriendRelation.Pink_to_Green)
        {
            imgsFriendStatus[5].SetActive(true);
        }
        else if(friend.Relation == (long)FriendData.EFriendRelation.Green_to_Pink)
        {
            // Green_to_Pink and Red_5 both use image 6.
            imgsFriendStatus[6].SetActive(true);
        }
        else if(friend.Relation == (long)FriendData.EFriendRelation.Green)
        {
            imgsFriendStatus[0].SetActive(true);
        }
        else if(friend.Relation == (long)FriendData.EFriendRelation.Pink)
        {
            imgsFriendStatus[3].SetActive(true);
        }
        else if (friend.Relation == (long)FriendData.EFriendRelation.Pink_to_pinkFlag)
        {
            imgsFriendStatus[7].SetActive(true);
        }
        else if (friend.Relation == (long)FriendData.EFriendRelation.Red_5)
        {
            imgsFriendStatus[6].SetActive(true);
        }
    }
}
