/*
 * Fills one row of a clothing hover panel from an attribute kind and two integers. For the two
 * dress-code kinds, the middle integer is read as an enum value. It picks a localized name key and
 * an icon from spriteDresscodesIcons, and the modifier and result labels are hidden. For the two
 * reward kinds, the row shows a localized stat name, the raw increase, and the result in brackets,
 * coloured by its sign, with an icon from spriteIcons. The same widgets are reused on every call,
 * so each branch re-enables the ones it needs.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class UIClothHoverAttribute : MonoBehaviour {

	public enum EAttributeType { RewardMotivation, RewardSocial, Dresscode_color, Dresscode };

	/// <summary>
	/// Reward stat icons: index 0 is used for the social reward and index 1 for the motivation
	/// reward.
	/// </summary>
	public Sprite[] spriteIcons;
	/// <summary>
	/// Dress-code and dress-code-colour icons, addressed by fixed indices inside SetAttribute. The
	/// array must hold at least nine entries, because the Deporte case reads index 8.
	/// </summary>
	public Sprite[] spriteDresscodesIcons;

	public Image imageIcon;
	public Text labelName;
	public Text labelModifier;
	public Text labelResult;

	/// <summary>
	/// Result colour when the result is above zero; colorRed is used for zero and below.
	/// </summary>
	private Color32 colorGreen = new Color32(0, 207, 7, 255);
	private Color32 colorRed = new Color32(255, 79, 88, 255);

	/// <summary>
	/// For the dress-code kinds, increase carries the enum value and result is not read. For the
	/// reward kinds, increase is shown as-is and result is shown signed.
	/// </summary>
	public void SetAttribute(EAttributeType _type, int increase, int result)
	{
		if (_type == EAttributeType.Dresscode) {
			imageIcon.enabled = true;
			labelModifier.enabled = false;
			labelResult.enabled = false;
			labelName.enabled = true;
			// The key is built from the integer, not from the enum name. For example, increase 2
			// looks up "_dress_code_2".
			labelName.text = LocaleManager.getLiteral("_dress_code_" + increase);
			labelName.fontStyle = FontStyle.Bold;
			ClothDAO.Dresscode value = (ClothDAO.Dresscode)increase;
			// undefined hides the icon. A value with no branch below keeps the icon enabled and
			// leaves whatever sprite the image held from the previous call.
			if (value == ClothDAO.Dresscode.undefined) {
				imageIcon.enabled = false;
			} else if (value == ClothDAO.Dresscode.Informal) {
				imageIcon.sprite = spriteDresscodesIcons[3];
			} else if (value == ClothDAO.Dresscode.Formal) {
				imageIcon.sprite = spriteDresscodesIcons[2];
			} else if (value == ClothDAO.Dresscode.Disfraz) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.Dresscode.Deporte) {
				imageIcon.sprite = spriteDresscodesIcons[8];
			} 

		} else if (_type == EAttributeType.Dresscode_color) {
			imageIcon.enabled = true;
			labelModifier.enabled = false;
			labelResult.enabled = false;
			labelName.enabled = true;
			// The colour key follows the same pattern, so increase 5 looks up
			// "_dress_code_color_5".
			labelName.text = LocaleManager.getLiteral("_dress_code_color_" + increase);
			labelName.fontStyle = FontStyle.Bold;
			ClothDAO.DresscodeColor value = (ClothDAO.DresscodeColor)increase;
			if (value == ClothDAO.DresscodeColor.Undefined) {
				imageIcon.enabled = false;
			} else if (value == ClothDAO.DresscodeColor.Blanco) {
				imageIcon.sprite = spriteDresscodesIcons[0];
			} else if (value == ClothDAO.DresscodeColor.Negro) {
				imageIcon.sprite = spriteDresscodesIcons[4];
			} else if (value == ClothDAO.DresscodeColor.Rojo) {
				imageIcon.sprite = spriteDresscodesIcons[5];
			} else if (value == ClothDAO.DresscodeColor.Verde) {
				imageIcon.sprite = spriteDresscodesIcons[6];
			} else if (value == ClothDAO.DresscodeColor.Chef) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Rockstar) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Gotico_1) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Gotico_2) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Gotico_3) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Karate_blanco) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Karate_rojo) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Karate_negro) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Karate_blanco_negro) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Karate_amarillo) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Superhero_antman) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Superhero_greenlantern) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Superhero_spiderman) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Superhero_maravilla) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Superhero_increible) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			} else if (value == ClothDAO.DresscodeColor.Superhero_cuadros) {
				imageIcon.sprite = spriteDresscodesIcons[1];
			}

		} else if (_type == EAttributeType.RewardSocial)
		{
			imageIcon.enabled = true;
			labelModifier.enabled = true;
			labelResult.enabled = true;
			labelName.enabled = true;
			labelName.text = LocaleManager.getLiteral("_stats_social");
			labelModifier.text = increase + "";
			// Only positive results get an explicit plus sign. Result 3 gives "(+3)" in green,
			// while 0 gives "(0)" and -2 gives "(-2)", both in red.
			string resultString = result + "";

			if (result > 0) {
				labelResult.color = colorGreen;
				resultString = "+" + result;
			} else {
				labelResult.color = colorRed;
			}
			labelResult.text = "(" + resultString + ")";
			imageIcon.sprite = spriteIcons [0];

		}  else if (_type == EAttributeType.RewardMotivation)
		{
			// Same layout as the social branch, differing only in the name key and icon index 1.
			imageIcon.enabled = true;
			labelModifier.enabled = true;
			labelResult.enabled = true;
			labelName.enabled = true;
			labelName.text = LocaleManager.getLiteral("_stats_felicidad");
			labelModifier.text = increase + "";
			string resultString = result + "";

			if (result > 0) {
				labelResult.color = colorGreen;
				resultString = "+" + result;
			} else {
				labelResult.color = colorRed;
			}
			labelResult.text = "(" + resultString + ")";
			imageIcon.sprite = spriteIcons [1];

		}

	}
}
