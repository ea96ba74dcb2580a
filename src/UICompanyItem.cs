/*
 * Shows one company entry in the channel's company list: initialize fills the icon, name and
 * affinity text, then either shows the rank with an enabled button or an unknown rank with the
 * button disabled and candadoImage shown. A click, or a gamepad pointer entering, marks the item
 * active and reports its index and company to UIChannelSectionCompanies; under gamepad control a
 * pointer leaving clears the mark.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine.Networking;



public class UICompanyItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Image companyIcon;

	public Text companyName;

	public Text companyRank;
	public Text companyLevel;

	public Button companyButton;
	public GameObject active;
	public GameObject candadoImage;
	int index;

	UIChannelSectionCompanies uiCompanies;

	bool isEnabled;

	Company_data company;

	public void initialize(UIChannelSectionCompanies _uiCompanies, Company_data _company, int _index, bool _enabled)
	{
		active.SetActive(false);
		uiCompanies = _uiCompanies;
		index = _index;
		isEnabled = _enabled;
		company = _company;
		// The level text is filled from the unlocked company record's Affinity but then kept
		// hidden.
		companyLevel.text =  CompanyDAO.getUnlockedCompanyById((int)company.Id).Affinity.ToString();
		companyLevel.gameObject.SetActive(false);
		companyIcon.sprite = CompanyDAO.GetCompanyImage(company);
		companyName.text = CompanyDAO.GetCompanyName(company);

		if (isEnabled) {
			int companyLvl = CompanyDAO.getCompanyLevel((int)company.Id);
			companyRank.text = LocaleManager.getLiteral("rank") + ": " + companyLvl;
			companyButton.interactable = true;
			candadoImage.SetActive(false);
		} 
		else
		{
			companyRank.text = LocaleManager.getLiteral("unknown");
			companyButton.interactable = false;
			candadoImage.SetActive(true);
		}
	}

	public void onClickCompany()
    {
		active.SetActive(true);
		uiCompanies.SelectCompany(index, company);
		Debug.Log("s2: Click!!!");
	}

	public void setNotSelected()
    {
		active.SetActive(false);
	}

	private void OnClickPAD()
	{
		active.SetActive(true);
		uiCompanies.SelectCompany(index, company);
	}
	/// <summary>
	/// With a gamepad, focus acts as selection: entering selects the company and exiting deselects
	/// it.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		if (InputEventManager.IsGamePadControlled)
		{
			OnClickPAD();
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (InputEventManager.IsGamePadControlled)
		{
			setNotSelected();
		}
	}


}
