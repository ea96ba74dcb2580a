/*
 * One collaborator slot in the assignment panel. Init shows a filled or an empty avatar. It
 * disables the slot while the collaborator is busy and loads their photo asynchronously. A click
 * writes the collaborator's id into the parent panel and then asks the parent to assign.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAssignEncargoCollaboratorButton : MonoBehaviour
{
	public Button button;
	public Image avatar;
	public Text nameText;
	public GameObject filledAvatar;
	public GameObject emptyAvatar;

	public GameObject workingBox;

	private YoutuberController youtuber;
	private UIAssignEncargo parent;

	public void Init(YoutuberController _youtuber, UIAssignEncargo _parent)
	{
		youtuber = _youtuber;
		parent = _parent;

		if (youtuber != null)
		{
			emptyAvatar.SetActive(false);
			filledAvatar.SetActive(true);

			VideoMaker _vm = Engine.Get().GetCurrentWorkingVideo(youtuber.GetID());
			PlayerStateManager _player = Game.instance.GetPlayerFromId(youtuber.GetID(), false);

            // This counts as editing only in the house, when a current video exists, is not marked
            // publish-asap and has a status that blocks a new video.
            bool _inEditing = (_vm != null && Loader.IsInHouse() && _vm.data.Publish_asap == 0 && VideoMaker.CanCreateNewVideo(_vm.status) == false);
			// This counts as filming when this collaborator's own current video is still Pending
			// and not publish-asap.
			bool _isbeingFilmed = (Loader.IsInHouse() && _vm != null && _vm.data.Id_youtuber == youtuber.GetID()
                && _vm.status == VideoMaker.EState.Pending && _vm.data.Publish_asap == 0);

            // Mientras grabo si está haciendo un video, o está cabreado no le puedo asignar un encargo!!
            if (_inEditing || _isbeingFilmed || (_player != null && _player.currentAction == EPlayerActions.PA_StandAngry))
			{
				button.interactable = false;
				workingBox.SetActive(true);
			}
			else
			{
				button.interactable = true;
				workingBox.SetActive(false);
			}

			Game.instance.youtubeGen.GetPhoto(youtuber, (Sprite photo, Object data) =>
			{
				// The photo may arrive after the slot has been destroyed, so the avatar is checked
				// before use.
				if (avatar != null)
				{
					avatar.sprite = photo;
				}
			}, null);

			nameText.text = youtuber.name;
		}
		else
		{
			emptyAvatar.SetActive(true);
			filledAvatar.SetActive(false);
		}

		gameObject.SetActive(true);
	}

    public bool IsActive()
    {
        // This is true when the slot holds a collaborator, whether or not the slot is visible.
        return youtuber != null;
    }

	public void OnSelectButton()
	{
		if (youtuber != null)
		{
			// The id must be set before Assign is called, because Assign reads it from the parent.
			parent.colaboratorSelectedId = youtuber.GetID();
			parent.Assign();
		}
	}
}
