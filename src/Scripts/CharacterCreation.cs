/*
 * The choices are kept in fields until OnCreateClicked. That method builds the youtuber and passes
 * it, the channel name and the channel type through static fields to the first house scene.
 */
using UnityEngine;
using UnityEngine.UI;

// The character creation: the youtuber's name and personality, the channel's name and its type; creating them starts
// the new game in the first house.
public class CharacterCreation : MonoBehaviour
{
	public InputField youtuberName;
	public InputField channelName;
	public Text message;

	private ChannelDAO.ChannelType channelType = ChannelDAO.ChannelType.Gaming;
	private YoutuberDAO.Perks perk = YoutuberDAO.Perks.Ninguno;

	private void Start()
	{
		UILoading.instance.HideLoading();
	}

	public void OnGamingSelected()
	{
		SelectChannel(ChannelDAO.ChannelType.Gaming);
	}

	public void OnMusicSelected()
	{
		SelectChannel(ChannelDAO.ChannelType.Music);
	}

	public void OnCookingSelected()
	{
		SelectChannel(ChannelDAO.ChannelType.Cocina);
	}

	private void SelectChannel(ChannelDAO.ChannelType type)
	{
		// Gaming is always available, while other types need a purchase; a locked pick keeps the
		// earlier type.
		if (type != ChannelDAO.ChannelType.Gaming && !Purchaser.instance.IsChannelPurchased(type))
		{
			message.text = LocaleManager.getLiteral("_channel_locked");
			return;
		}
		channelType = type;
		message.text = LocaleManager.getLiteral("_channel_" + type);
	}

	// The youtuber's personality (YoutuberDAO.Perks), whose life objectives he will follow
	public void OnPerkSelected(int value)
	{
		// The value arrives as an int and is cast to the enum; its lowercased name is the literal
		// key.
		perk = (YoutuberDAO.Perks)value;
		message.text = LocaleManager.getLiteral(perk.ToString().ToLower());
	}

	public void OnCreateClicked()
	{
		// Both names are required; otherwise nothing is created.
		if (string.IsNullOrEmpty(youtuberName.text) || string.IsNullOrEmpty(channelName.text))
		{
			message.text = LocaleManager.getLiteral("_character_name_empty");
			return;
		}
		YoutuberController youtuber = new YoutuberController();
		youtuber.Init(youtuberName.text, AvatarData.CreateRandom(), perk);
		// These static fields carry the new game's data across the scene load.
		Game.createdYoutuber = youtuber;
		Game.newChannelName = channelName.text;
		Engine.InitialChannelType = channelType;
		Game.slotToLoad = -1;
		Loader.LoadScene("habitacio_marc_house0");
	}
}
