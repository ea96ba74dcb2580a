/*
 * Fills the channel-specific skill tab for music and cooking channels. initialize stores the
 * youtuber, loads their skill records, shows the box and fills one bar per record, hiding any
 * extra bars. Music bars get instrument family names and icons loaded from Resources, and a
 * highlight box shows the favourite family. Cooking bars get up to three utensil icons, one per
 * utensil family, each with hover text. hide only hides the box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DAO;
using System.Linq;


public class UIMyInfoScreenSpecific : MonoBehaviour
{
	public GameObject BoxSkillsGO;
    public UICustomBar[] skills;

    public GameObject boxDestacado;
	public Image imageDestacado;
	public Text textDestacado;

    public Text[] skillAmount;

    public Image[] skillIcons;

    public Text[] skillName;

    public Text[] hoverUtensilios;
    public Text[] hoverUso;

    public ChangeHovers[] hoversText;

    private YoutuberController youtuber;

    private Youtuber_skills youtuberSkills;

    /// <summary>
    /// Reloads the skill records on every call, so each call shows the youtuber's current values.
    /// </summary>
    public void initialize(YoutuberController _youtuber)
    {
        youtuber = _youtuber;
        youtuberSkills = YoutuberSkillDAO.getAllYoutuberSkills(youtuber.GetID());

        BoxSkillsGO.SetActive(true);
        fillUI();
    }

    public void hide()
    {
        BoxSkillsGO.SetActive(false);
    }


    private void fillUI()   
    {
        // Bar slot i shows skill record i; slots beyond the record count are hidden.
        for (int i = 0; i < skills.Count(); i++)
        {
			// For cooking, all three utensil slots are hidden first, so slots from an earlier fill
			// do not linger when a skill has fewer families.
			if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
			{
				skills[i].skillAffect[0].gameObject.SetActive(false);
				skills[i].skillAffect[1].gameObject.SetActive(false);
				skills[i].skillAffect[2].gameObject.SetActive (false);
			}
            if (i < youtuberSkills.Count())
            {
                skills[i].SetPercent(youtuberSkills[i].Skill_amount, youtuberSkills[i].Skill_cap);
                skills[i].gameObject.SetActive(true);

                skillAmount[i].text = LocaleManager.formatNumberShort(youtuberSkills[i].Skill_amount, 0);

				if(Engine.GetChannelType() == ChannelDAO.ChannelType.Music){
					skillName[i].text = InstrumentDAO.GetFamilyName((InstrumentDAO.InstrumentFamilyType)youtuberSkills[i].Skill_type);
					skillIcons[i].sprite = Resources.Load<Sprite>("InstrumentFamilyIcons/" + ((InstrumentDAO.InstrumentFamilyType)youtuberSkills[i].Skill_type).ToString());
				} else if(Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina){
					List<long> utensilioFamilies = IconosUtensilioSkills (youtuberSkills [i].Skill_type);

					for (int g = 0; g < utensilioFamilies.Count; g++) {
						// Each bar has three utensil slots, so only the first three families are
						// shown.
						if (g < 3) {
							skills[i].skillAffect[g].gameObject.SetActive(true);
							skills[i].skillAffectIcon[g].sprite = UtensilioDAO.getUtensilioIcon (utensilioFamilies [g]);
							hoversText [i].HoverText (UtensilioDAO.GetFamilyLiteralName (utensilioFamilies [g]),g);
						}
					}
				}

            }
            else
            {
                skills[i].gameObject.SetActive(false);
            }
        }

		// The cooking branch leaves the highlight box as it is. The box is hidden only when
		// neither music nor cooking with skills applies.
		if (Engine.GetChannelType () == ChannelDAO.ChannelType.Music && youtuberSkills.Count() != 0) {
			loadFavouriteInstrument ();
			boxDestacado.SetActive (true);
		} else if (Engine.GetChannelType () == ChannelDAO.ChannelType.Cocina && youtuberSkills.Count () != 0) {
			
		} else {
			if(boxDestacado != null)
			boxDestacado.SetActive (false);
		}

	}

	/// <summary>
	/// Keeps the first utensil seen for each family and returns their IDs in order. For example,
	/// utensils A and B in family 1 and C in family 2 give A and C.
	/// </summary>
	List<long> IconosUtensilioSkills(long skilltype){
		List<long> elementosToIcon = new List<long> ();

		List<long> playedFamilyTypes = new List<long> ();
		List<Cocina_utensilio_skill> utensilios = UtensilioDAO.GetSkillUtensilios (skilltype);
		foreach (Cocina_utensilio_skill ut in utensilios) {
			Cocina_utensilio_data cud = UtensilioDAO.GetUtensilio(ut.Id_utensilio);
			if (!playedFamilyTypes.Contains (cud.Id_family)) {
				playedFamilyTypes.Add (cud.Id_family);
				elementosToIcon.Add (cud.Id);
			}
		}
		return elementosToIcon;
	}

	void loadFavouriteInstrument()
	{
		InstrumentDAO.InstrumentFamilyType family;

		// The main youtuber uses the stored favourite family. Others use the skill with the
		// highest amount, and a tie keeps the earliest record.
		if(youtuber.GetID () == Engine.Get ().youtuber.GetID ()){
			family = InstrumentDAO.getFavouriteInstrumentFamily ();
		}else{
			int maxSkill = 0;
			for (int i = 0; i < youtuberSkills.Count (); i++) {
				if (youtuberSkills [i].Skill_amount > youtuberSkills [maxSkill].Skill_amount) {
					maxSkill = i;
				}
			}
			family = (InstrumentDAO.InstrumentFamilyType)youtuberSkills [maxSkill].Skill_type;
		}


        // The key is "name_family_" plus the enum name, and the same name is used as the icon
        // path.
        textDestacado.text = LocaleManager.getLiteral("name_family_" + family);
        
        Sprite sprite = Resources.Load<Sprite>("InstrumentFamilyIcons/" + family);
		imageDestacado.sprite=sprite;
		
	}
}
