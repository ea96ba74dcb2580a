/*
 * Tracks the current save name, saves or autosaves the running engine with channel metadata,
 * starts a loaded game, clears a slot's cached files and removes old rows for the current
 * savegame. Both save methods go through Engine.save with a callback that stamps lastSave and
 * passes the stored name to SaveGameDataManager. loadedSaveFilename is the shared state:
 * SetSaveGameName writes it and the save methods read it. StartGameLoaded sets that name, checks
 * the loaded data, fills the Game slots and loads the house scene.
 */
using System;
using System.Collections.Generic;
using DAO;
using UnityEngine;

public class GameSaver
{
	public delegate void GameLoaded_Callback(bool loaded_ok);

	public static DateTime lastSave = DateTime.MinValue;
	
	private static string loadedSaveFilename = null;
	public static string GetSaveGameName()
	{
	    return loadedSaveFilename;
	}
	
	public static void SetSaveGameName(string _name)
	{
		// Strips the autosave prefix so both save kinds use one name, e.g. "_auto_game1" becomes
		// "game1"; null is stored as is.
		if (_name != null && _name.StartsWith("_auto_"))
		{
			_name = _name.Substring("_auto_".Length);
		}
	    loadedSaveFilename = _name;
	}
	
	private static SaveGameDataManager.SaveMetadata GetMetadata()
	{
		// With no engine or no channel this returns null, and the save calls receive null
		// metadata.
		if (Engine.Get() != null && ChannelDAO.getChannel() != null)
		{
			return new SaveGameDataManager.SaveMetadata
			{
				alias = Engine.Get().youtuber.name,
				channel_name = ChannelDAO.getChannel().Name,
				channel_type = (int)Engine.GetChannelType(),
				level = Engine.Get().youtuber.mainLevel
			};
		}
		return null;
	}
	
	
	public static void SaveGame(SaveGameDataManagerInterface.OnGameSaved _callback)
	{
		if (Engine.Get() != null)
		{
		    // The timestamp and the slot write happen inside the callback given to Engine.save,
		    // and nothing happens when there is no engine.
		    Engine.Get().save(delegate()
			{
				lastSave = DateTime.UtcNow;
				Debug.Log("Saving " + loadedSaveFilename);
				SaveGameDataManager.Instance.SaveSlot(loadedSaveFilename, _callback, GetMetadata());
			});
		}
	}
	
	public static void SaveGameAuto(SaveGameDataManagerInterface.OnGameSaved _callback)
	{
		if (Engine.Get() != null)
		{
			Engine.Get().save(delegate()
			{
				lastSave = DateTime.UtcNow;
				SaveGameDataManager.Instance.AutoSaveSlot(loadedSaveFilename, _callback, GetMetadata());
			});
		}
	}

    public static void LoadGame(int slot)
    {
        // The savegame id is fixed at 1, and the new engine is attached to Game before load runs.
        Engine.SetSavegame(1);

        // Start a new game engine
        Engine engine = new Engine();
        Game.instance.SetEngine(engine);
        engine.load(1);
    }
	
	public static void DeleteSlot(string hash)
	{
		// A null or empty hash clears nothing; otherwise the same hash is cleared from four cache
		// folders.
		if (!string.IsNullOrEmpty(hash))
		{
			FileCacheManager.ClearSavegameDirectory("faces", hash);
			FileCacheManager.ClearSavegameDirectory("games", hash);
            FileCacheManager.ClearSavegameDirectory("videos", hash);
            FileCacheManager.ClearSavegameDirectory("social", hash);
		}
	}

	public static void ClearOldSavegameData(float currentdate)
	{
		// Removes this savegame's rows older than 30 days, e.g. currentdate 100 deletes Day < 70.
		DAOExcel.Agenda.DeleteData((Agenda o) => o.Id_savegame == Engine.GetSavegame() && o.Day < currentdate - 30);
		DAOExcel.Delivery_data.DeleteData((Delivery_data o) => o.Id_savegame == Engine.GetSavegame() && o.Delivery_day < currentdate - 30);
		
		// Assisted event ids are gathered first so the 65-day event cutoff below keeps them.
		Events assistedEvents = new Events();
		assistedEvents.FillData(o => o.Assisted == 1 && o.Id_savegame == Engine.GetSavegame(), null, -1, false);
		List<long> ids = new List<long>();
		for(int i = 0; i < assistedEvents.Count; i++)
			ids.Add(assistedEvents[i].Id);
		DAOExcel.Event.DeleteData((Event o) => o.Id_savegame == Engine.GetSavegame() && o.Day < currentdate - 65 && !ids.Contains(o.Id));
		DAOExcel.Social_network.DeleteData((Social_network o) => o.Id_savegame == Engine.GetSavegame() && o.Date < currentdate - 30);
	}

	public static bool StartGameLoaded(string filename)
	{
		try
		{
			SetSaveGameName(filename);
			
	        Savegames items = new Savegames();
	        items.GetAll();
	        
	        Channels c = new Channels();
	        c.FillData(o => o.Id_youtuber == 1, null, 1, false);
	        DAO.Courses cr = new DAO.Courses();
	        cr.FillData(null, null, 1, false);
	        
	        Debug.Log("gameloaded4. Saves: " + items.Count + " Channels: " + c.Count + " Courses: "+cr.Count);
	        // A start needs at least one savegame, a channel for youtuber 1 and a course;
	        // otherwise it returns false.
	        if(items.Count > 0 && c.Count > 0 && cr.Count > 0)
			{
				Savegame save = items[0];
				Game.slotToSave = (int)save.Id;
				Game.slotToLoad = (int)save.Id;
				Game.currentEngine = null;
				// A missing hash is filled with the MD5 of a random seven-digit number plus the
				// save name, then saved.
				if (string.IsNullOrEmpty(items[0].Random_hash))
				{
					items[0].Random_hash = Utils.Md5Sum(UnityEngine.Random.Range(1000000, 9999999) + items[0].Name);
					items[0].Save();
				}
				SetSaveGameName(filename);
				// The scene name ends with the house number, e.g. House 2 loads
				// "habitacio_marc_house2".
				Loader.LoadScene("habitacio_marc_house" + save.House);
				return true;
			}
			else
			{
				Debug.Log("gameloaded5: Wrong savegame");
			}
			return false;
		}
		catch (Exception e)
		{
            // Any exception is logged and reported as a failed start.
            Debug.Log(e.Message + " " + e.StackTrace);
			return false;
		}
    }	
}
