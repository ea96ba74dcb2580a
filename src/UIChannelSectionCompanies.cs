/*
 * Shows the list of companies and a profile of the one the player selects. FillData rebuilds one
 * prefab item per entry of CompanyDAO.Companies, enables each item whose matching unlocked-company
 * record has Unlocked equal to 1, and shows the empty profile. SelectCompany, called with an
 * item's index and data, stores the selection. For an unlocked company it fills three boxes:
 * general info, affinity rank with the reward button, and good and bad actions.
 * OnClickCollectReward sends a present according to the channel type.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIChannelSectionCompanies : UIChannelScreenSection
{
	[Header("Box1")]
	public Text representanteTitle;

	public Text representanteName;

	public Image avatar;

	public Text companyType;

	public Image companyTypeIcon;

	public Image companyIcon;

	public Text companyName;

	[Header("Box2")]
	public Text titleBox2;

	public Text rank;

	public Text nextRank;

	public Slider sliderValue;

	public Text[] Textos;

	[Header("Box3")]
	public Text titleBox3;

	public Text[] goodTexts;

	public Text[] badTexts;

	public Button collectReward;

	public Text collectRewardText;

	[Header("Other")]
	public GameObject companyPrefab;

	public GameObject listContent;

	public GameObject boxProfile;

	public GameObject boxEmptyProfile;

	/// <summary>
	/// Item objects kept in the same order as CompanyDAO.Companies, so one index is valid for both
	/// lists.
	/// </summary>
	private System.Collections.Generic.List<GameObject> companiesGO;

	/// <summary>
	/// -1 means no item is selected.
	/// </summary>
	private int indexSelected;

	private Company_data companyDataSelected;

	/// <summary>
	/// The unlocked-company record for companyDataSelected. The Fill methods read both fields, so
	/// SelectCompany must set them first.
	/// </summary>
	private Company companyAffinity;

	public override void FillData(Channel _channel, bool findInfraction = false)
	{
		FillCompanies();
		boxEmptyProfile.SetActive(value: true);
		if ((bool)boxProfile)
		{
			boxProfile.SetActive(value: false);
		}
		indexSelected = -1;
	}

	private void FillCompanies()
	{
		InstantiateCompanies();
		Company_datas companies = CompanyDAO.Companies;
		for (int i = 0; i < companiesGO.Count; i++)
		{
			// Every company needs a matching record in UnlockedCompanies, because the result of
			// Find is read directly.
			if (((System.Collections.Generic.List<Company>)CompanyDAO.UnlockedCompanies).Find((Company uc) => uc.Id_company == companies[i].Id).Unlocked == 1)
			{
				companiesGO[i].GetComponent<UICompanyItem>().initialize(this, companies[i], i, _enabled: true);
			}
			else
			{
				companiesGO[i].GetComponent<UICompanyItem>().initialize(this, companies[i], i, _enabled: false);
			}
		}
	}

	private void InstantiateCompanies()
	{
		DestroyChildren(listContent.transform);
		Company_datas companies = CompanyDAO.Companies;
		companiesGO = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < ((System.Collections.Generic.List<Company_data>)companies).Count; i++)
		{
			GameObject gameObject = Object.Instantiate(companyPrefab, Vector3.zero, Quaternion.identity);
			gameObject.transform.SetParent(listContent.transform, worldPositionStays: false);
			companiesGO.Add(gameObject);
		}
	}

	private void DestroyChildren(Transform transform)
	{
		// Destroy only takes effect at the end of the frame. DetachChildren empties the transform
		// right away, so only the new items are counted as children.
		for (int num = transform.childCount - 1; num >= 0; num--)
		{
			Object.Destroy(transform.GetChild(num).gameObject);
		}
		transform.DetachChildren();
	}

	public void SelectCompany(int index, Company_data _companySelected)
	{
		// When a different item was selected before, that item is reset. Otherwise, with the same
		// index or with indexSelected reset to -1 by FillData, the profile is reopened if the
		// previous company is unlocked.
		if (companyDataSelected != null)
		{
			if (indexSelected != -1 && indexSelected != index)
			{
				companiesGO[indexSelected].GetComponent<UICompanyItem>().setNotSelected();
			}
			else if (boxProfile != null && ((System.Collections.Generic.List<Company>)CompanyDAO.UnlockedCompanies).Find((Company uc) => uc.Id_company == companyDataSelected.Id) != null)
			{
				boxProfile.SetActive(value: true);
			}
		}
		companyDataSelected = _companySelected;
		indexSelected = index;
		Company company = ((System.Collections.Generic.List<Company>)CompanyDAO.UnlockedCompanies).Find((Company uc) => uc.Id_company == companyDataSelected.Id);
		// Only an unlocked company fills the profile. Otherwise the empty box is shown and
		// companyAffinity keeps its previous value.
		if (company != null && company.Unlocked == 1)
		{
			companyAffinity = ((System.Collections.Generic.List<Company>)CompanyDAO.UnlockedCompanies).Find((Company uc) => uc.Id_company == companyDataSelected.Id);
			FillCompanyInfo();
			boxEmptyProfile.SetActive(value: false);
			boxProfile.SetActive(value: true);
		}
		else
		{
			boxEmptyProfile.SetActive(value: true);
			boxProfile.SetActive(value: false);
		}
	}

	public void OnClickCollectReward()
	{
		bool flag = false;
		// Channel type 0 sends through the gaming library and Music through the music library. For
		// Cocina, company type 9 sends an ingredient and types 7 or 8 a recipe. Any other case
		// sends nothing and leaves the button untouched.
		switch (Engine.GetChannelType())
		{
		case (ChannelDAO.ChannelType)0:
			if (GamingGameLibraryDAO.SendCompanyPresent((int)companyDataSelected.Id))
			{
				flag = true;
			}
			break;
		case ChannelDAO.ChannelType.Music:
			if (MusicLibraryDAO.SendCompanyPresent((int)companyDataSelected.Id))
			{
				flag = true;
			}
			break;
		case ChannelDAO.ChannelType.Cocina:
			if (companyDataSelected.Company_type == 9)
			{
				IngredienteDAO.sendCompanyPresentIngredient((int)companyDataSelected.Id);
				flag = true;
			}
			else if (companyDataSelected.Company_type == 7 || companyDataSelected.Company_type == 8)
			{
				CocinaLibraryDAO.sendCompanyPresentReceta((int)companyDataSelected.Id);
				flag = true;
			}
			break;
		}
		if (flag)
		{
			collectReward.interactable = false;
			collectRewardText.text = LocaleManager.getLiteral("return_at_day", "day", companyDataSelected.Delivery_delay.ToString());
		}
	}

	private void FillCompanyInfo()
	{
		FillGeneralInfo();
		fillRankInfo();
		fillActionsInfo();
	}

	private void FillGeneralInfo()
	{
		YoutuberController youtuberControlerCompany = CompanyDAO.GetYoutuberControlerCompany(companyAffinity.Id_company);
		Youtuber youtuber = YoutuberDAO.GetYoutuber(companyAffinity.Id_npc);
		representanteName.text = youtuber.Name;
		Game.instance.youtubeGen.GetPhoto(youtuberControlerCompany, delegate(Sprite s, Object d)
		{
			if (avatar != null)
			{
				avatar.sprite = s;
			}
		}, null);
		companyType.text = LocaleManager.getLiteral("_company_type_" + ((CompanyDAO.CompanyType)(int)companyDataSelected.Company_type).ToString());
		companyName.text = LocaleManager.getLiteral(companyDataSelected.Name);
		companyTypeIcon.sprite = CompanyDAO.GetCompanyTypeImage(companyDataSelected);
		companyIcon.sprite = CompanyDAO.GetCompanyImage(companyDataSelected);
	}

	private void fillRankInfo()
	{
		// Affinity is drawn against a fixed cap of 149. For example, 74 gives a slider value of
		// about 0.497 and the label "74/149".
		sliderValue.value = companyAffinity.Affinity / 149f;
		nextRank.text = companyAffinity.Affinity + "/" + 149;
		collectReward.interactable = false;
		collectRewardText.text = LocaleManager.getLiteral("collect_present");
		// The button is enabled only when the present is uncollected (0) and the company level is
		// at least 3. A collected present (1) shows the return-day text instead. Every other state
		// keeps the button disabled with the collect label.
		if (companyAffinity.Present_collected == 0L && CompanyDAO.getCompanyLevel((int)companyAffinity.Id_company) >= 3)
		{
			collectReward.interactable = true;
			collectRewardText.text = LocaleManager.getLiteral("collect_present");
		}
		else if (companyAffinity.Present_collected == 1)
		{
			collectReward.interactable = false;
			collectRewardText.text = LocaleManager.getLiteral("return_at_day", "day", companyDataSelected.Delivery_delay.ToString());
		}
		// Each of the four texts is fully opaque once the level reaches its index plus 1, and
		// dimmed to 0.4 below that. For example, level 2 lights Textos[0] and Textos[1]. Each text
		// needs a CanvasGroup.
		int companyLevel = CompanyDAO.getCompanyLevel((int)companyDataSelected.Id);
		if (companyLevel >= 1)
		{
			Textos[0].GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			Textos[0].GetComponent<CanvasGroup>().alpha = 0.4f;
		}
		if (companyLevel >= 2)
		{
			Textos[1].GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			Textos[1].GetComponent<CanvasGroup>().alpha = 0.4f;
		}
		if (companyLevel >= 3)
		{
			Textos[2].GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			Textos[2].GetComponent<CanvasGroup>().alpha = 0.4f;
		}
		if (companyLevel >= 4)
		{
			Textos[3].GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			Textos[3].GetComponent<CanvasGroup>().alpha = 0.4f;
		}
	}

	private void fillActionsInfo()
	{
		int[] companyCompetency = CompanyDAO.getCompanyCompetency((int)companyDataSelected.Id);
		// A non-zero first entry is a company id, and that company's localized name goes into
		// goodTexts[4] and badTexts[2] through action literals 8 and 7. Zero hides both lines.
		if (companyCompetency[0] == 0)
		{
			goodTexts[4].gameObject.SetActive(value: false);
			badTexts[2].gameObject.SetActive(value: false);
		}
		else
		{
			string liter = LocaleManager.getLiteral(CompanyDAO.GetCompanyById(companyCompetency[0]).Name);
			goodTexts[4].text = LocaleManager.getLiteral(CompanyDAO.companyActionLiterals[8], "companyName", liter);
			badTexts[2].text = LocaleManager.getLiteral(CompanyDAO.companyActionLiterals[7], "companyName", liter);
			goodTexts[4].gameObject.SetActive(value: true);
			badTexts[2].gameObject.SetActive(value: true);
		}
		// The four fixed good texts and two fixed bad texts use action literals 1 to 6 in order.
		goodTexts[0].text = LocaleManager.getLiteral(CompanyDAO.companyActionLiterals[1]);
		goodTexts[1].text = LocaleManager.getLiteral(CompanyDAO.companyActionLiterals[2]);
		goodTexts[2].text = LocaleManager.getLiteral(CompanyDAO.companyActionLiterals[3]);
		goodTexts[3].text = LocaleManager.getLiteral(CompanyDAO.companyActionLiterals[4]);
		badTexts[0].text = LocaleManager.getLiteral(CompanyDAO.companyActionLiterals[5]);
		badTexts[1].text = LocaleManager.getLiteral(CompanyDAO.companyActionLiterals[6]);
	}
}
