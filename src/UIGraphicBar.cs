/*
 * Draws one graph bar for a video, filled to value over max and labelled according to data_type; a
 * click closes any active popup and opens that video's detail.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIGraphicBar : MonoBehaviour
{
	public Text videoTitle;

	public Text videoData;

	public Image bar;

	private Video video;

	public void FillBar(float _value, float _max, Video _video, int data_type)
	{
		video = _video;
		// _max must be non-zero; the stats section floors it at 10. A data_type other than 1 to 3
		// leaves videoData unchanged.
		bar.fillAmount = _value / _max;
		videoTitle.text = video.Title;
		if (data_type == 1)
		{
			videoData.text = LocaleManager.formatNumber(_value, 0);
		}
		else if (data_type == 2)
		{
			videoData.text = LocaleManager.formatMoney(_value, 0);
		}
		else if (data_type == 3)
		{
			videoData.text = (int)_value + "%";
		}
		GetComponent<Button>().interactable = true;
	}

	public void OnVideoDetailsClick()
	{
		if (UIController.instance != null)
		{
			if (UIController.instance.activePopup != null)
			{
				UIController.instance.activePopup.Out(null);
			}
			UIController.instance.ShowVideoDetail(video);
		}
	}
}
