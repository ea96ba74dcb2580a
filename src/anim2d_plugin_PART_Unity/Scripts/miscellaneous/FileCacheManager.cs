using System.IO;
using UnityEngine;

// The images the game keeps on disk (faces, game covers, video thumbnails, social network photos), under
// Application.persistentDataPath/cache/<folder>/, in a sub-folder per saved game (the Random_hash of its
// Savegame row) when they belong to one.
public static class FileCacheManager
{
    public const string CacheFolder = "cache";

    private static string GetDirectory(string folder, string hash)
    {
        string dir = Path.Combine(Path.Combine(Application.persistentDataPath, CacheFolder), folder);
        if (!string.IsNullOrEmpty(hash))
        {
            dir = Path.Combine(dir, hash);
        }
        return dir;
    }

    // The hash of the saved game being played.
    private static string GetCurrentSavegameHash()
    {
        DAO.Savegames savegames = new DAO.Savegames();
        savegames.GetAll();
        if (savegames.Count > 0)
        {
            return savegames[0].Random_hash;
        }
        return string.Empty;
    }

    private static string GetFileName(string name)
    {
        foreach (char c in Path.GetInvalidFileNameChars())
        {
            name = name.Replace(c, '_');
        }
        return name.Replace(' ', '_').Replace(':', '_') + ".png";
    }

    // Writes an image as a PNG file; savegameData keeps it in the folder of the current saved game.
    public static void SetPhoto(string folder, string name, Texture texture, bool savegameData)
    {
        Texture2D tex = texture as Texture2D;
        if (tex == null || string.IsNullOrEmpty(name))
        {
            Debug.LogWarning("FileCacheManager: nothing to keep for " + folder + "/" + name);
            return;
        }
        string dir = GetDirectory(folder, savegameData ? GetCurrentSavegameHash() : null);
        try
        {
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, GetFileName(name)), tex.EncodeToPNG());
        }
        catch (IOException e)
        {
            Debug.LogError("FileCacheManager: writing " + name + ": " + e.Message);
        }
    }

    // Removes the images of a folder that belong to a saved game (when its slot is deleted).
    public static void ClearSavegameDirectory(string folder, string hash)
    {
        if (string.IsNullOrEmpty(hash))
        {
            return;
        }
        string dir = GetDirectory(folder, hash);
        try
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }
        catch (IOException e)
        {
            Debug.LogError("FileCacheManager: clearing " + dir + ": " + e.Message);
        }
    }
}
