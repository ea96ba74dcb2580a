/*
 * Refreshes a channel's stats section once per in-game day, or sooner when force_update is set. It
 * sets four audience bars from weighted sums of five per-bucket channel values and rebuilds a bar
 * graph of the channel's published videos. FillData resets the graph to type 0 through
 * SelectStatsType. SelectStatsTypeVideo gathers one number per video, oldest publish date first,
 * and FillGraf scales each number against the largest one to spawn a prefab bar per video.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIChannelScreenSectionStats : UIChannelScreenSection
{
	/// <summary>
	/// Starts at -1, so the first FillData call refreshes unless current_day is also -1.
	/// </summary>
	public long last_day_update = -1;

	public GameObject prefabGraphicBar;

	public Transform graphicContainer;

	public Image bar_humor;

	public Image bar_funny;

	public Image bar_old;

	public Image bar_female;

	private Channel channel;

	public override void FillData(Channel _channel, bool findInfraction = false)
	{
		long num = (long)Engine.Get().current_day;
		if (num != last_day_update || force_update)
		{
			channel = _channel;
			// channel must be assigned before this call, because the graph's video filter reads
			// channel.Id.
			SelectStatsType(0);
			float[] array = new float[2];
			float[] array2 = new float[2];
			float[] array3 = new float[2];
			float[] array4 = new float[2];
			// Each pair splits the five buckets into a low weight [0] and a high weight [1].
			// Bucket i adds (4-i)/4 of its value to [0] and i/4 to [1], so bucket 0 counts fully
			// low, bucket 4 fully high, and bucket 2 half to each.
			for (int i = 0; i < 5; i++)
			{
				array[0] += ChannelDAO.getChannelSerious(channel, i) * (float)(4 - i) / 4f;
				array[1] += (float)ChannelDAO.getChannelSerious(channel, i) * (float)i / 4f;
				array2[0] += ChannelDAO.getChannelKnow(channel, i) * (float)(4 - i) / 4f;
				array2[1] += (float)ChannelDAO.getChannelKnow(channel, i) * (float)i / 4f;
				array3[0] += ChannelDAO.getChannelAge(channel, i) * (float)(4 - i) / 4f;
				array3[1] += (float)ChannelDAO.getChannelAge(channel, i) * (float)i / 4f;
				array4[0] += ChannelDAO.getChannelSex(channel, i) * (float)(4 - i) / 4f;
				array4[1] += (float)ChannelDAO.getChannelSex(channel, i) * (float)i / 4f;
			}
			bar_humor.fillAmount = 0.5f;
			bar_funny.fillAmount = 0.5f;
			bar_old.fillAmount = 0.5f;
			bar_female.fillAmount = 0.5f;
			// Fill is 0.5 + 0.5*(high-low)/(high+low), which stays between 0 and 1 for
			// non-negative sums. For example, low 3 and high 1 give 0.5 + 0.5*(-2/4) = 0.25. A
			// zero total leaves the bar at the midpoint and avoids a division by zero.
			if (array[0] + array[1] != 0f)
			{
				bar_humor.fillAmount += 0.5f * (array[1] - array[0]) / (array[0] + array[1]);
			}
			if (array2[0] + array2[1] != 0f)
			{
				bar_funny.fillAmount += 0.5f * (array2[1] - array2[0]) / (array2[0] + array2[1]);
			}
			if (array3[0] + array3[1] != 0f)
			{
				bar_old.fillAmount += 0.5f * (array3[1] - array3[0]) / (array3[0] + array3[1]);
			}
			if (array4[0] + array4[1] != 0f)
			{
				bar_female.fillAmount += 0.5f * (array4[1] - array4[0]) / (array4[0] + array4[1]);
			}
			force_update = false;
			last_day_update = num;
		}
	}

	private void FillGraf(System.Collections.Generic.List<float> progress_values, Videos videos, int type)
	{
		DeleteChildren(graphicContainer);
		// The scale is the largest value, floored at 10, so small or all-zero series neither fill
		// every bar nor divide by zero. For example, the values {2, 4} are drawn at 0.2 and 0.4.
		float num = 0f;
		foreach (float progress_value in progress_values)
		{
			if (progress_value > num)
			{
				num = progress_value;
			}
		}
		if (num < 10f)
		{
			num = 10f;
		}
		// Picks the label format for UIGraphicBar: types 0 and 1 as plain numbers, 2 as money, 3
		// as a percent. Any other type keeps 0, which writes no label text.
		int data_type = 0;
		switch (type)
		{
		case 0:
			data_type = 1;
			break;
		case 1:
			data_type = 1;
			break;
		case 2:
			data_type = 2;
			break;
		case 3:
			data_type = 3;
			break;
		}
		// progress_values and videos are read by the same index, so both must come from the same
		// video sequence in the same order.
		for (int num2 = 0; num2 < progress_values.Count; num2++)
		{
			GameObject obj = Object.Instantiate(prefabGraphicBar);
			UIGraphicBar component = obj.GetComponent<UIGraphicBar>();
			component.FillBar(progress_values[num2], num, videos[num2], data_type);
			obj.transform.SetParent(graphicContainer);
			obj.gameObject.SetActive(value: true);
			// The transform is reset after SetParent, so every bar starts with identity rotation,
			// unit scale and the container's origin.
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
		}
	}

	private void DeleteChildren(Transform t)
	{
		System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject>();
		// Children named DetailBottom are kept. The rest are collected first and then destroyed,
		// and inactive children survive because only active ones are destroyed.
		foreach (Transform item in t)
		{
			if (item.name != "DetailBottom")
			{
				list.Add(item.gameObject);
			}
		}
		list.ForEach(delegate(GameObject child)
		{
			if (child.activeSelf)
			{
				Object.Destroy(child);
			}
		});
	}

	public void SelectStatsType(int type)
	{
		SelectStatsTypeVideo(type);
	}

	private void SelectStatsTypeVideo(int type)
	{
		Videos videos = new Videos();
		// Only this channel's videos with a positive Publish_date are graphed, sorted by that date
		// in ascending order.
		System.Predicate<Video> predicate = (Video o) => o.Id_channel == channel.Id && o.Publish_date > 0f;
		videos.FillData(predicate, delegate(Video v1, Video v2)
		{
			int num = v1.Publish_date.CompareTo(v2.Publish_date);
			return num;
		});
		System.Collections.Generic.List<float> list = new System.Collections.Generic.List<float>();
		foreach (Video item in videos)
		{
			// Adds one value per video for the chosen type. An unknown type adds nothing and
			// yields an empty graph.
			switch (type)
			{
			case 0:
				list.Add(item.Views);
				break;
			case 1:
				list.Add(item.Subscribers);
				break;
			case 2:
				list.Add(item.Money);
				break;
			case 3:
				list.Add(item.Interest);
				break;
			}
		}
		FillGraf(list, videos, type);
	}
}
