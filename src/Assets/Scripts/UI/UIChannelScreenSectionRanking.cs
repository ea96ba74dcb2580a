/*
 * Shows the full channel ranking, rebuilding it at most once per game day unless force_update is
 * set. Boxes are cached per youtuber id and are hidden and reordered instead of destroyed. A
 * loading box stays up while a coroutine fills the boxes one by one.
 */
using UnityEngine;
using System.Collections;
using DAO;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIChannelScreenSectionRanking : UIChannelScreenSection 
{
	public GameObject boxRankingPrefab;
	public Transform rankingContainer;
	public GameObject boxLoading;

	Dictionary<long, UIBoxRanking> rankingBoxes;

	/// <summary>
	/// Starts at -1, so the first FillData always rebuilds.
	/// </summary>
	public long last_day_update = -1;
	 

	public UIChannelScreenSectionRanking() { }

    #region public methods
    /// <summary>
    /// The parameter is not used; every cached box is hidden, and boxes are shown again only when
    /// their channel appears in the new ranking.
    /// </summary>
    private void DeleteChildren(Transform t)
    {
        foreach (UIBoxRanking renk in rankingBoxes.Values)
        {
            if (renk.gameObject.activeSelf)
            {
                renk.gameObject.SetActive(false);
            }
        }
    }
 	
	public override void FillData(Channel _channel, bool findInfraction=false) 
	{
		long current_day = (long)Engine.Get().current_day;

		//solo actualizamos ranking cuando pasa un día
		if (current_day != last_day_update || force_update)
		{
            Debug.Log("UPDATE RANKING!! "+force_update+" "+current_day+" "+last_day_update);
			if (rankingBoxes == null)
			{
				rankingBoxes = new Dictionary<long, UIBoxRanking>();
			}

			DeleteChildren(rankingContainer);

			StartCoroutine(cFillRankingItems());

			rankingContainer.gameObject.SetActive(false);
			boxLoading.SetActive(true);

            force_update = false;
            last_day_update = current_day;

		}
	}

	/// <summary>
	/// Channels without a youtuber controller are logged and skipped; each found box is moved to
	/// sibling index i, and the loop waits for its Init before the next one starts.
	/// </summary>
	IEnumerator cFillRankingItems()
	{
		List<Channel> channels = ChannelDAO.getRankingChannels();

		for (int i=0; i<channels.Count; i++)
		{
			YoutuberController yt = YoutuberDAO.GetYoutuberController(channels[i].Id_youtuber);
            if (yt!=null)
            {
                UIBoxRanking box = GetRankingBoxItem(yt.GetID());
                box.gameObject.SetActive(true);
                box.transform.SetSiblingIndex(i);
                yield return StartCoroutine(box.Init(i + 1, yt, channels[i]));
            }
            else
            {
                Debug.Log("falta=" + channels[i].Id_youtuber);
            }
		}
		boxLoading.SetActive(false);
		rankingContainer.gameObject.SetActive(true);

        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
        }
        else
        {
            Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);
        }
	}

	/// <summary>
	/// New boxes are parented and cached but left as the prefab made them; the caller activates
	/// them.
	/// </summary>
	UIBoxRanking GetRankingBoxItem(long youtuberID)
	{
		if (rankingBoxes.ContainsKey(youtuberID))
		{
			return rankingBoxes[youtuberID];
		}

		GameObject box = (GameObject) Instantiate(boxRankingPrefab, Vector3.zero, Quaternion.identity);
		box.transform.SetParent(rankingContainer, false);

		UIBoxRanking rankItem = box.GetComponent<UIBoxRanking>();

		rankingBoxes.Add(youtuberID, rankItem);

		return rankItem;
	}

	#endregion

}
