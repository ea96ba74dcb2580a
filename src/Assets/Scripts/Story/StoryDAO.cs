/*
 * Static queries over saved stories and story definitions. Stories are filtered by the current
 * savegame and a numeric type; definitions are matched by name. The single-result helpers return
 * the first element after an optional sort, or null when nothing matches.
 */
using DAO;
using UnityEngine;


public class StoryDAO
{
	/// <summary>
	/// Member names are matched against Story_data.Name through ToString, so renaming a member
	/// breaks its lookup.
	/// </summary>
	public enum EStoryType
    {
        MakeVideoGaming = 0,
        EventPresentation = 1,
        EventConsolePresentation = 2,
        EventCinemaParty = 3,
        MakeVideoOutside = 4,
        MakeVideoMusic = 5,
        ConcertTelonero = 6,
        ConcertPublico = 7,
        MakeVideoCocina = 8,
        MakeVideoCocinaOutside = 9,
        DesafioCocina = 10,
    }

    public StoryDAO()
	{
		
	}

	public void generateNewRandomStoryIfNeeded()
	{
	}


	/// <summary>
	/// Returns the active story assigned to a collaborator: types 1, 12 or 15, not complete, and
	/// with a finish date still in the future. The ascending finish-date sort puts the nearest
	/// deadline first. Unlike the other queries, this one does not filter by savegame.
	/// </summary>
	public static DAO.Story GetAssignedStory(long id_colaborator)
	{
		DAO.Storys storys = new DAO.Storys();
		storys.FillData(o => o.Id_colaborator == id_colaborator
            && (o.Type == 1 || o.Type == 12 ||
            o.Type == 15) && o.Complete == 0
            && o.Finish_date > Engine.Get().current_day,
            (DAO.Story x, DAO.Story y) => x.Finish_date.CompareTo(y.Finish_date), -1, false);

        if (storys.Count > 0)
			return storys[0];
		else
			return null;
	}

	/// <summary>
	/// No comparer is passed, so which match comes first depends on the order FillData yields.
	/// </summary>
	public static DAO.Story GetStory(long type)
	{
		DAO.Storys storys = new DAO.Storys();
		storys.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Type == type, null, -1, false);

		if (storys.Count > 0)
			return storys[0];
		else
			return null;
	}

    public static DAO.Story GetLastStory(long type)
    {
        DAO.Storys storys = new DAO.Storys();
        // The comparer reverses its operands, sorting by descending creation date so the newest
        // story is returned.
        storys.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Type == type,
                        (p1, p2) => { return p2.Creation_date.CompareTo(p1.Creation_date); }, -1, false);

        if (storys.Count > 0)
            return storys[0];
        else
            return null;
    }

    public static DAO.Story GetLastEndingStory(long type)
    {
        DAO.Storys storys = new DAO.Storys();
        // Sorting by descending finish date returns the story that ends last.
        storys.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Type == type,
                        (p1, p2) => { return p2.Finish_date.CompareTo(p1.Finish_date); }, -1, false);

        if (storys.Count > 0)
            return storys[0];
        else
            return null;
    }

    public static DAO.Storys GetStorys(long type)
	{
		DAO.Storys storys = new DAO.Storys();
		storys.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Type == type);
		return storys;
	}

	public static DAO.Story_datas GetStorydatas(EStoryType type)
	{
		DAO.Story_datas storys_data = new DAO.Story_datas();
		storys_data.FillData(o => o.Name == type.ToString());
		return storys_data;
	}

	public static DAO.Story_data GetStoryData(EStoryType type)
	{
		DAO.Story_datas storys_data = new DAO.Story_datas();
		// Sorting by ascending Id makes the lowest-Id definition win when several share a name.
		storys_data.FillData(o => o.Name == type.ToString(), (p1, p2) => { return p1.Id.CompareTo(p2.Id); }, 1, false);

		if (storys_data.Count > 0)
			return storys_data[0];
		else
			return null;
	}

	public static DAO.Storys GetAllStories()
	{
		DAO.Storys storys = new DAO.Storys();
		storys.FillData(o => o.Id_savegame == Engine.GetSavegame());

		return storys;
	}

}
