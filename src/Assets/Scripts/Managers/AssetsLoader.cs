/*
 * Loads sprites from Resources and caches them in two dictionaries: whole sheets by path, and
 * resolved single images by path and sprite name. GetImage finds a named sprite in its sheet
 * through GetSheet, so a sheet is loaded once however many of its sprites are asked for.
 * cLoadUIImages warms the sheet cache ahead of use, so later GetImage calls on those sheets only
 * search memory. Instance returns the existing component, one found in the scene, or a new
 * persistent one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Loads the game's UI art by path through Resources and keeps what it loaded. An image is either a sprite file
// (GetImage(path, "")) or a sprite named spriteName inside the sheet at path (falling back to path/spriteName).
// cLoadUIImages loads the sheets the game screens use before the house opens.
public class AssetsLoader : MonoBehaviour
{
    /// <summary>
    /// One lookup's result; sprite stays null when nothing was found, and callers receive this
    /// object rather than null.
    /// </summary>
    public class LoadedImage
    {
        public string path;
        public string name;
        public Sprite sprite;
    }

    /// <summary>
    /// Paths relative to a Resources folder; cLoadUIImages loads each as a sheet.
    /// </summary>
    public static readonly string[] UISheets =
    {
        "GUI/Histories",
        "GUI2.0/IconsEvents",
        "Store/Other",
        "Store/Places"
    };

    /// <summary>
    /// Set by Awake for the first component or by Instance; cleared in OnDestroy so a destroyed
    /// component is not handed out.
    /// </summary>
    private static AssetsLoader instance;

    /// <summary>
    /// Keys are path + "#" + spriteName, e.g. "Store/Other#coin"; a plain sprite file has the key
    /// "Store/Other#".
    /// </summary>
    private readonly Dictionary<string, LoadedImage> images = new Dictionary<string, LoadedImage>();
    /// <summary>
    /// An empty array is cached as well when a path holds no sprites, so that path is not loaded
    /// again.
    /// </summary>
    private readonly Dictionary<string, Sprite[]> sheets = new Dictionary<string, Sprite[]>();

    public static AssetsLoader Instance
    {
        get
        {
            if (instance == null)
            {
                // A component already in a scene is used before a new one is made; only the
                // created one is marked to survive scene loads.
                instance = FindObjectOfType<AssetsLoader>();
            }
            if (instance == null)
            {
                GameObject go = new GameObject("AssetsLoader");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AssetsLoader>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // A second component is not destroyed; instance keeps pointing at the first.
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public IEnumerator cLoadUIImages()
    {
        for (int i = 0; i < UISheets.Length; i++)
        {
            GetSheet(UISheets[i]);
            // Yielding after each sheet spreads the LoadAll calls over frames, one sheet per
            // frame.
            yield return null;
        }
    }

    private Sprite[] GetSheet(string path)
    {
        Sprite[] sheet;
        if (!sheets.TryGetValue(path, out sheet))
        {
            sheet = Resources.LoadAll<Sprite>(path);
            sheets[path] = sheet;
        }
        return sheet;
    }

    public LoadedImage GetImage(string path, string spriteName)
    {
        string key = path + "#" + spriteName;
        LoadedImage image;
        // A cached entry whose sprite is null is looked up again, so a missing image is retried on
        // every call rather than remembered as a failure.
        if (images.TryGetValue(key, out image) && image.sprite != null)
        {
            return image;
        }
        image = new LoadedImage();
        image.path = path;
        image.name = spriteName;
        if (string.IsNullOrEmpty(spriteName))
        {
            image.sprite = Resources.Load<Sprite>(path);
        }
        else
        {
            // Going through GetSheet means the first named lookup in a sheet caches the whole
            // sheet.
            foreach (Sprite sprite in GetSheet(path))
            {
                if (sprite != null && sprite.name == spriteName)
                {
                    image.sprite = sprite;
                    break;
                }
            }
            if (image.sprite == null)
            {
                // Fallback to a separate file, e.g. "GUI/Histories/intro" when the sheet
                // "GUI/Histories" has no sprite named intro.
                image.sprite = Resources.Load<Sprite>(path + "/" + spriteName);
            }
        }
        if (image.sprite == null)
        {
            Debug.LogWarning("AssetsLoader: no image " + path + " " + spriteName);
        }
        // Stored even when sprite is null, replacing any earlier entry under the same key.
        images[key] = image;
        return image;
    }
}
