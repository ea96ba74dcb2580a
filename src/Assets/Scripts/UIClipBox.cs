/*
 * Shows a compact view of one action card: its name and up to two skills with icons and points.
 * Passing null hides the whole card and leaves the stored card unchanged.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIClipBox : MonoBehaviour {
	
	public Image skill;
	public Text skillPoints;

	public Image skill2;
	public Text skill2Points;

	public Text desc;

	public Sprite[] skillIcons;

	public GameObject cardFull;

	public Action_card card;

	public void Fill(Action_card _card)
	{
		if ((_card == null)) {
			cardFull.SetActive (false);
			return;
		}
		
		cardFull.SetActive (true);

		card = _card;

        desc.text = CardsDAO.GetCardName(card.Id);

		// A skill index of 1 picks the first icon; a skill of 0 or less hides the icon and shows a
		// dash instead of points.
		if (card.Skill > 0) {
			skill.gameObject.SetActive(true);
			skill.sprite = skillIcons [card.Skill - 1];
            skillPoints.text = string.Empty + card.Skill_points;
        } else {
			skill.gameObject.SetActive(false);
			skillPoints.text = "-";
		}
		if (card.Skill2 > 0) {
			skill2.gameObject.SetActive (true);
			skill2.sprite = skillIcons [card.Skill2 - 1];
            skill2Points.text = string.Empty + card.Skill2_points;
        } else {
			skill2.gameObject.SetActive (false);
			skill2Points.text = "-";
		}

	}

}
