/*
 * Shows the best owned phone on a HUD button and opens the phone screen on click. The view
 * refreshes when loading completes and every two unscaled seconds while the game is loaded. The
 * button works only in the house.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameBoxMobile : MonoBehaviour
{
	public Button buttonMobile;
	public Image imageMobile;

	//del mejor al peor, se muestra el mejor que tengamos
	private static readonly TechnologyDAO.EMobiles[] mobilesByLevel =
	{
		TechnologyDAO.EMobiles.Samsung,
		TechnologyDAO.EMobiles.Iphone,
		TechnologyDAO.EMobiles.Blackberry,
		TechnologyDAO.EMobiles.Nokia
	};

	private float timeCount = 0f;

	void Awake()
	{
		buttonMobile.onClick.AddListener(OnButtonMobile);
		Game.eventLoadingCompleted += UpdateMobile;
	}

	void OnDestroy()
	{
		Game.eventLoadingCompleted -= UpdateMobile;
	}

	void OnEnable()
	{
		// Zero makes the first loaded Update refresh at once.
		timeCount = 0f;
	}

	void Update()
	{
		if (Game.instance == null || !Game.instance.loaded)
		{
			return;
		}
		timeCount -= Time.unscaledDeltaTime;
		if (timeCount <= 0f)
		{
			UpdateMobile();
			timeCount = 2f;
		}
	}

	public void UpdateMobile()
	{
		if (Engine.Get() == null)
		{
			return;
		}
		DAO.Technology_item mobile = null;
		// Takes the first owned phone in best-first order; with none, the image is hidden.
		foreach (TechnologyDAO.EMobiles m in mobilesByLevel)
		{
			if (TechnologyDAO.IsMobileOwned(m))
			{
				mobile = TechnologyDAO.GetMobile(m);
				break;
			}
		}
		imageMobile.gameObject.SetActive(mobile != null);
		if (mobile != null)
		{
			imageMobile.sprite = TechnologyDAO.GetItemSprite(mobile);
		}
		buttonMobile.interactable = Loader.IsInHouse();
	}

	public void OnButtonMobile()
	{
		UIController.instance.uiGame.OnShowMobilePhone();
	}
}
