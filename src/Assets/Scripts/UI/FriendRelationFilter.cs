/*
 * Narrows friend records or youtuber controllers to the relations whose popup toggles are on. Both
 * overloads reuse private lists between calls and return a fresh array, so callers never hold the
 * working lists. When no toggle is on, the input comes back unfiltered.
 */
using System;
using System.Collections.Generic;

public class FriendRelationFilter
{
	private List<FriendData.EFriendRelation> lFilter;
	private List<DAO.Friend_data> lDelete;
	private List<DAO.Friend_data> toReturn;

	private List<YoutuberController> lYoutuberDelete;
	private List<YoutuberController> toYoutuberReturn;

	public FriendRelationFilter()
	{
		lFilter = new List<FriendData.EFriendRelation>();
		lDelete = new List<DAO.Friend_data>();
		toReturn = new List<DAO.Friend_data>();

		lYoutuberDelete = new List<YoutuberController>();
		toYoutuberReturn = new List<YoutuberController>();
	}

	public DAO.Friend_data[] FilterData(DAO.Friend_data[] input, UIPopupItem[] selected)
	{
		lDelete.Clear();
		lFilter.Clear();
		toReturn.Clear();

		toReturn.AddRange(input);

		// Each toggle that is on contributes its index cast to a relation, so items with indices 1
		// and 3 on keep only those two relations. Null items are skipped.
		for (int i = 0; i < selected.Length; i++)
		{
			if (selected[i] == null)
			{
				continue;
			}
			if (selected[i].toggle.isOn)
				lFilter.Add((FriendData.EFriendRelation)selected[i].index);
		}
		if (lFilter.Count > 0)
		{
			for (int i = 0; i < toReturn.Count; i++)
			{
				var j = toReturn[i];
				if (!lFilter.Contains((FriendData.EFriendRelation)j.Relation))
				{
					lDelete.Add(j);
				}
			}
			if (lDelete.Count > 0)
			{
				toReturn.RemoveAll(f => lDelete.Contains(f));
			}
		}
		return toReturn.ToArray();
	}

	public YoutuberController[] FilterData(YoutuberController[] input, UIPopupItem[] selected)
	{
		lYoutuberDelete.Clear();
		lFilter.Clear();
		toYoutuberReturn.Clear();

		toYoutuberReturn.AddRange(input);

		for (int i = 0; i < selected.Length; i++)
		{
			if (selected[i] == null)
			{
				continue;
			}
			if (selected[i].toggle.isOn)
				lFilter.Add((FriendData.EFriendRelation)selected[i].index);
		}
		if (lFilter.Count > 0)
		{
			// Any active filter always drops the engine's own youtuber, whatever its relation.
			lYoutuberDelete.Add(Game.instance.GetEngine().youtuber);
			for (int i = 0; i < toYoutuberReturn.Count; i++)
			{
				var j = toYoutuberReturn[i];
				DAO.Friend_data data = FriendData.GetByYoutuber(j.GetID());
				if (data != null)
				{
					if (!lFilter.Contains((FriendData.EFriendRelation)data.Relation))
					{
						lYoutuberDelete.Add(j);
					}
				}
				else
				{
					// Youtubers without a friend record count as Unknown and survive only if that
					// relation is selected.
					if(!lFilter.Contains(FriendData.EFriendRelation.Unknown))
						lYoutuberDelete.Add(j);
				}
			}
			if (lYoutuberDelete.Count > 0)
			{
				toYoutuberReturn.RemoveAll(y => lYoutuberDelete.Contains(y));
			}
		}
		return toYoutuberReturn.ToArray();
	}
}
