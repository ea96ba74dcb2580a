/*
 * Shows one perk's name, its good and bad hover texts, and the paired left and right icons. A
 * static perk set in the inspector is applied in Start; a dynamic one is applied by calling
 * SetPerk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UIMyInfoPerk : MonoBehaviour 
{
    [Header("Only if it's not dynamic")]
    public YoutuberDAO.Perks perk;

    public Color color2;

    [Header("General")]
    public bool isDynamic = true;

    public Text labelPerk;

    public Image imag1;
    public Image imag2;

    public List<Sprite> spritePerksLeft; 
    public List<Sprite> spritePerksRight;

    [Header("Hover")]
    public Text labelHoverLeft;
    public Text labelHoverRight;

    public Image imgHoverLeft;
    public Image imgHoverRight;

    [Header("UI")]
    public Color colorWhite = Color.white;

    void Start()
    {
        if(isDynamic == false)
        {
            SetPerk(perk);
        }
    }

    public void SetPerk(YoutuberDAO.Perks _perk)
    {
        perk = _perk;

        // Literal keys are the lowercase perk name, plus "_hover_good" and "_hover_bad" for the
        // hover texts.
        labelPerk.text = LocaleManager.getLiteral(_perk.ToString().ToLower());

        labelHoverLeft.text = LocaleManager.getLiteral(_perk.ToString().ToLower() + "_hover_good");
        labelHoverRight.text = LocaleManager.getLiteral(_perk.ToString().ToLower() + "_hover_bad");

        if (_perk == YoutuberDAO.Perks.Ninguno)
        {
            imag1.sprite = null;
            imag2.sprite = null;

            imgHoverLeft.sprite = null;
            imgHoverRight.sprite = null;
        }
        else
        {
            // The sprite lists are indexed from the first perk after Ninguno, e.g. enum value 3
            // uses index 2, so each list needs an entry for every such perk.
            int index = ((int)_perk - 1);

            imag1.sprite = spritePerksLeft[index];
            imag2.sprite = spritePerksRight[index];

            imgHoverLeft.sprite = spritePerksLeft[index];
            imgHoverRight.sprite = spritePerksRight[index];

            // Only the first perk's left icon gets color2. The others are set back to white,
            // because the component can be reused for a different perk.
            if(index == 0)
            {
                imag1.color = color2;
                imgHoverLeft.color = color2;
            }
            else
            {
                imag1.color = colorWhite;
                imgHoverLeft.color = colorWhite;
            }
        }
    }
}
