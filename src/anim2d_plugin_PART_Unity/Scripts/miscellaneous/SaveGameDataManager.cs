/*
 * Keeps save slots as files: Write puts a tab-separated SaveMetadata line, a newline, then the
 * whole DAO.Database text into persistentDataPath/saves/<name>.yls, and LoadSlot checks that
 * header before handing the rest to DAO.Database.Read. GetSlots orders the files newest first, and
 * LoadLastGame and LoadMostRecentSave rely on that order to pick a slot. Saving and loading run
 * between DiskOperationStarted and DiskOperationEnded and then report success through the
 * callback. The shared Instance builds the slot paths, including those SaveMetadata.parse reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

// The save slots: each slot is a file under Application.persistentDataPath/saves holding its metadata line and
// every table of the game (DAO.Database); an autosave is the slot's name with "_auto_" before it.
public class SaveGameDataManager : SaveGameDataManagerInterface
{
	public class SaveMetadata
	{
		public string alias = "";
		public string channel_name = "";
		public int channel_type = -1;
		public int level;
		public string hash = "";

		public override string ToString()
		{
			// The order of the fields here is the order parse reads back, so a tab inside alias or
			// channel_name would shift every later cell.
			return string.Join("\t", new[] { alias, channel_name, channel_type.ToString(), level.ToString(), hash });
		}

		public static SaveMetadata parse(string filename)
		{
			SaveMetadata meta = new SaveMetadata();
			string path = Instance.SlotPath(filename);
			if (!File.Exists(path))
			{
				return meta;
			}
			string[] cells;
			using (StreamReader reader = new StreamReader(path))
			{
				// Only the first line is read. An empty file gives one empty cell, so any header
				// with fewer than 5 cells keeps every default.
				cells = (reader.ReadLine() ?? "").Split('\t');
			}
			if (cells.Length >= 5)
			{
				meta.alias = cells[0];
				meta.channel_name = cells[1];
				// On a bad number TryParse writes 0, so channel_type then becomes 0 rather than
				// its default of -1.
				int.TryParse(cells[2], out meta.channel_type);
				int.TryParse(cells[3], out meta.level);
				meta.hash = cells[4];
			}
			return meta;
		}
	}

	private const string AutoPrefix = "_auto_";
	private const string Extension = ".yls";

	private static SaveGameDataManager instance;

	public static event Action DiskFullExceptionAction;

	public static SaveGameDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SaveGameDataManager();
			}
			return instance;
		}
	}

	private string Folder
	{
		get
		{
			string folder = Path.Combine(Application.persistentDataPath, "saves");
			Directory.CreateDirectory(folder);
			return folder;
		}
	}

	private string SlotPath(string filename)
	{
		return Path.Combine(Folder, filename + Extension);
	}

	// The slots, the most recently saved first.
	public List<string> GetSlots()
	{
		List<FileInfo> files = new List<FileInfo>(new DirectoryInfo(Folder).GetFiles("*" + Extension));
		// Newest write time first, so a slot saved after its autosave is listed before it.
		files.Sort((a, b) => b.LastWriteTimeUtc.CompareTo(a.LastWriteTimeUtc));
		return files.ConvertAll(f => Path.GetFileNameWithoutExtension(f.Name));
	}

	public bool ExistsAnySlot()
	{
		return GetSlots().Count > 0;
	}

	public string GetSaveSlotDate(string filename)
	{
		return File.GetLastWriteTime(SlotPath(filename)).ToString("g", CultureInfo.CurrentCulture);
	}

	public void SaveSlot(string filename, OnGameSaved callback, SaveMetadata meta)
	{
		Write(filename, callback, meta);
	}

	public void AutoSaveSlot(string filename, OnGameSaved callback, SaveMetadata meta)
	{
		Write(AutoPrefix + filename, callback, meta);
	}

	private void Write(string filename, OnGameSaved callback, SaveMetadata meta)
	{
		DiskOperationStarted();
		bool saved = false;
		try
		{
			if (meta == null)
			{
				meta = new SaveMetadata();
			}
			DAO.Savegames savegames = new DAO.Savegames();
			savegames.GetAll();
			if (savegames.Count > 0)
			{
				// The hash comes from the first Savegames row whenever one exists, replacing any
				// hash the caller set.
				meta.hash = savegames[0].Random_hash;
			}
			File.WriteAllText(SlotPath(filename), meta + "\n" + DAO.Database.Write());
			saved = true;
		}
		catch (IOException e)
		{
			Debug.LogError("Saving " + filename + ": " + e.Message);
			// Any IOException raises this event, whatever its cause.
			if (DiskFullExceptionAction != null)
			{
				DiskFullExceptionAction();
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Saving " + filename + ": " + e.Message);
		}
		// Reached after both success and failure, so the callback always gets a result.
		DiskOperationEnded();
		if (callback != null)
		{
			callback(saved);
		}
	}

	public void LoadSlot(string filename, OnGameLoaded callback)
	{
		DiskOperationStarted();
		bool loaded = false;
		string path = SlotPath(filename);
		try
		{
			string text = File.ReadAllText(path);
			int newline = text.IndexOf('\n');
			// A file with no newline, or with fewer than 5 header cells, is rejected before
			// DAO.Database.Read sees it. The exception is caught below and yields false.
			if (newline < 0 || text.Substring(0, newline).Split('\t').Length < 5)
			{
				throw new InvalidDataException("not a saved game");
			}
			DAO.Database.Read(text.Substring(newline + 1));
			lastSlotWasSQLite = false;
			lastSlotPathLoaded = path;
			lastSlotDataLoaded = text;
			loaded = true;
		}
		catch (Exception e)
		{
			Debug.LogError("Loading " + filename + ": " + e.Message);
		}
		DiskOperationEnded();
		if (callback != null)
		{
			callback(loaded);
		}
	}

	public void LoadLastGame(OnGameLoaded callback)
	{
		List<string> slots = GetSlots();
		if (slots.Count == 0)
		{
			// Unlike LoadSlot, this path calls callback without a null check, so it must not be
			// null.
			callback(false);
			return;
		}
		LoadSlot(slots[0], callback);
	}

	// The newest of a slot and its autosave.
	public void LoadMostRecentSave(string filename, OnGameLoaded callback)
	{
		foreach (string slot in GetSlots())
		{
			// Because GetSlots is newest first, the first match is the newer of the slot and its
			// "_auto_" copy.
			if (filename != null && (slot == filename || slot == AutoPrefix + filename))
			{
				LoadSlot(slot, callback);
				return;
			}
		}
		callback(false);
	}

	// A new game starts from the data files alone.
	public void LoadDefaultGame(OnGameLoaded callback)
	{
		DAO.Database.Reset();
		callback(true);
	}

	// Deletes a slot, and gives the hash of its saved game.
	public string DeleteSlot(string filename)
	{
		// The hash is read before the file is deleted, because parse reads it from that file. A
		// missing slot gives the default empty hash.
		string hash = SaveMetadata.parse(filename).hash;
		File.Delete(SlotPath(filename));
		return hash;
	}
}
