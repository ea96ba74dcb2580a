/*
 * Opens the subscription window, listing the stations that RadioDAO reports as active and not
 * subscribed on the engine's current day. Row objects are pooled in radiosGO: the pool grows when
 * needed, rows are reused on later opens, and surplus rows are deactivated. Picking a station
 * hides the window and passes the station to the shop's subscribeToRadio. Exit hides the window
 * and calls lessDepth, while back only hides it.
 */
using System.Collections.Generic;
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIRadioSubscribeList : MonoBehaviour
{
	public GameObject radioWindow;

	public GameObject radioListContent;

	public GameObject radioPrefab;

	private UIRadiofyShop radiofy;

	private List<GameObject> radiosGO;

	private Radio_station_datas radios;

	/// <summary>
	/// Station sprites keyed by sprite name. They are loaded from Resources on the first initialize
	/// only and matched against each station's Image field.
	/// </summary>
	private Dictionary<string, Sprite> radioImages;

	private bool firstFill;

	public void initialize(UIRadiofyShop _radiofy)
	{
		radiofy = _radiofy;
		radios = RadioDAO.getActiveNotSubscribedRadios(Game.instance.GetEngine().current_day);
		if (radioImages == null)
		{
			radioImages = new Dictionary<string, Sprite>();
			Sprite[] array = Resources.LoadAll<Sprite>("GUI/Musica/MusicStations");
			for (int i = 0; i < array.Length; i++)
			{
				// Dictionary.Add throws if two sprites in the folder share a name.
				radioImages.Add(array[i].name, array[i]);
			}
		}
		radioWindow.SetActive(true);
		fillRadioItems();
		radiofy.actionButtonText.gameObject.SetActive(true);
		radiofy.actionButtonText.text = LocaleManager.getLiteral("concert_creator_11").ToUpper();
	}

	private void fillRadioItems()
	{
		// True only on the first fill, before the pool list exists.
		firstFill = radiosGO == null;
		if (radiosGO == null)
		{
			radiosGO = new List<GameObject>();
		}
		Debug.Log("fillRadioItems1 " + radiosGO.Count + " => " + radios.Count);
		// Only creates the missing rows. With 3 pooled rows and 5 stations, 2 rows are created.
		// With 5 pooled rows and 3 stations, none are created, and the loop further down
		// deactivates rows 3 and 4.
		for (int i = radiosGO.Count; i < radios.Count; i++)
		{
			GameObject gameObject = Object.Instantiate(radioPrefab, Vector3.zero, Quaternion.identity);
			// Passing false keeps the prefab's local layout under the content object instead of
			// its world position.
			gameObject.transform.SetParent(radioListContent.transform, false);
			radiosGO.Add(gameObject);
		}
		Debug.Log("fillRadioItems2 " + 0 + " => " + radios.Count);
		for (int j = 0; j < radios.Count; j++)
		{
			radiosGO[j].SetActive(true);
			Sprite radioImg = null;
			// A station whose image key has no loaded sprite gets a null cover.
			if (radioImages.ContainsKey(radios[j].Image))
			{
				radioImg = radioImages[radios[j].Image];
			}
			radiosGO[j].GetComponent<UIRadioSubscribeHolder>().initialize(radios[j], radioImg, this, j);
		}
		Debug.Log("fillRadioItems3 " + radios.Count + " => " + radiosGO.Count);
		for (int k = radios.Count; k < radiosGO.Count; k++)
		{
			radiosGO[k].SetActive(false);
		}
		// The gamepad panel is reset only after the rows are built for the first time.
		if (firstFill)
		{
			if (GamepadGUIController.instance != null)
			{
				GamepadGUIController.instance.ResetPanel();
			}
			else
			{
				Debug.LogError("GamepadGUIController NULL! en " + base.gameObject.name);
			}
		}
		// Makes the first pooled row's subscribe button the gamepad's first selection.
		if (radiosGO.Count > 0)
		{
			GamepadGUIController.instance.SetFirstItem(radiosGO[0].GetComponent<UIRadioSubscribeHolder>().subscribeButtonGO.GetComponent<Selectable>());
		}
	}

	public void onRadioSelected(Radio_station_data radioSelected)
	{
		radioWindow.SetActive(false);
		radiofy.subscribeToRadio(radioSelected);
	}

	public void onClickExit()
	{
		radioWindow.SetActive(false);
		radiofy.lessDepth();
	}

	public void back()
	{
		radioWindow.SetActive(false);
	}
}
