/*
 * Shows a situation card with two randomly picked modifiers and animates it while recording runs.
 * Fill chooses two distinct modifier numbers, turns each into a CardsDAO.SituationModifier for the
 * situation, and displays its skill colour, icon, and operation with value. The resulting public
 * modifier values can then be passed on. startRecording and stopRecording fire the Active and
 * Disable animator triggers, and endRecording hides both modifier badges.
 */
using System;
using DAO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISituationBox : MonoBehaviour {
    public static CameraWebCamRealtimeRT cameraweb;

	public Animator anim;
	public Image modifier1_bg;
	public Image modifier1_icon;
	public Text modifier1_value;

	public Image modifier2_bg;
	public Image modifier2_icon;
	public Text modifier2_value;

	public Color[] skill_colors;
	public Sprite[] skill_icons;

    [HideInInspector]
	public int modifier1 = 0;
    [HideInInspector]
    public int modifier2 = 0;

    [HideInInspector]
    public CardsDAO.SituationModifier modifier1_values;
    [HideInInspector]
    public CardsDAO.SituationModifier modifier2_values;

    [HideInInspector]
    public Situation_card situation;

	public void Fill(Situation_card sit)
	{
        situation = sit;
        if (situation != null)
        {
            // Integer Random.Range excludes its maximum, so modifier1 is 1 to 3 and modifier2
            // starts at 1 or 2; bumping modifier2 when it reaches modifier1 keeps the two
            // different. For example, with modifier1 at 2, a roll of 2 becomes 3 and a roll of 1
            // stays 1.
            modifier1 = UnityEngine.Random.Range(1, 4);
            modifier2 = UnityEngine.Random.Range(1, 3);
            if(modifier2 >= modifier1)
                modifier2 += 1;
            modifier1_values = showModifier(modifier1_bg, modifier1_icon, modifier1_value, modifier1);
            modifier2_values = showModifier(modifier2_bg, modifier2_icon, modifier2_value, modifier2);
        }
        else
        {
            modifier1_bg.gameObject.SetActive(false);
            modifier2_bg.gameObject.SetActive(false);
        }
    }

    private CardsDAO.SituationModifier showModifier(Image bg, Image icon, Text text, int modifier) 
    {
        CardsDAO.SituationModifier modifier_values = getModifierValues(modifier);
		// The badge shows only for a positive skill that has both a colour entry and an icon
		// entry.
		if (modifier_values.skill > 0 && skill_colors.Length >= modifier_values.skill && skill_icons.Length >= modifier_values.skill)
		{
			bg.gameObject.SetActive(true);
            bg.color = skill_colors [modifier_values.skill - 1];
			icon.sprite = skill_icons [modifier_values.skill - 1];
            text.text = modifier_values.operation + modifier_values.value;
		}
		else
		{
			bg.gameObject.SetActive(false);
		}
        return modifier_values;
    }

	private CardsDAO.SituationModifier getModifierValues(int modifier)
	{
        CardsDAO.SituationModifier modifier_values = new CardsDAO.SituationModifier();
        modifier_values.setSituationModifierValues(situation, modifier);
        return modifier_values;
    }

    public void endRecording()
    {
        modifier1_bg.gameObject.SetActive(false);
        modifier2_bg.gameObject.SetActive(false);
    }

    public void startRecording()
    {
        anim.SetTrigger("Active");
        // The frame colour comes from UICardBox.marco_colors by section, so Section must be 1 to 4
        // and situation must have been set by Fill.
        GetComponent<Image>().color = UICardBox.marco_colors[situation.Section - 1];
    }

    public void stopRecording()
    {
        anim.SetTrigger("Disable");
    }

}
