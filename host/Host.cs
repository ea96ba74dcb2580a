using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does the Unity player's part: the table of scenes (each built from its view under Resources/Scenes), the first
// scene, the frames, and the user's mouse and keyboard as one command a line.
public static class Host
{
    public const string FirstScene = "splashscreen";
    public const string MainMenu = "main";

    static bool registered;

    public static void Start()
    {
        if (!registered)
        {
            Register();
            registered = true;
        }
        SceneManager.LoadScene(FirstScene);
        PlayerLoop.RunFrame();
    }

    static void Register()
    {
        List<string> names = new List<string>();
        foreach (string file in Directory.GetFiles(Path.Combine(Resources.root, "Scenes"), "*.view"))
        {
            names.Add(Path.GetFileNameWithoutExtension(file));
        }
        names.Sort(StringComparer.Ordinal);
        names.Remove(FirstScene);
        names.Insert(0, FirstScene);
        foreach (string name in names)
        {
            string scene = name;
            SceneManager.RegisterScene(scene, () => View.Instantiate("Scenes/" + scene));
        }
    }

    // Runs frames until the scene is the active one (and two seconds more for it to settle), at most limit frames.
    public static bool RunUntilScene(string scene, int limit)
    {
        for (int i = 0; i < limit; i++)
        {
            if (SceneManager.GetActiveScene().name == scene)
            {
                PlayerLoop.RunFrames(60);
                return true;
            }
            PlayerLoop.RunFrame();
        }
        return false;
    }

    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "":
                return "";
            case "frames":
                PlayerLoop.RunFrames(int.Parse(argument, CultureInfo.InvariantCulture));
                return "";
            case "click":
                return Click(argument);
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), argument, true);
                Input.Press(key);
                PlayerLoop.RunFrame();
                Input.Release(key);
                PlayerLoop.RunFrame();
                return "";
            case "button":
                Input.SetButton(argument, true);
                PlayerLoop.RunFrame();
                Input.SetButton(argument, false);
                PlayerLoop.RunFrame();
                return "";
            case "type":
                string[] parts = argument.Split(new[] { ' ' }, 2);
                GameObject field = Find(parts[0]);
                if (field == null || !KeyboardInput.Type(field, parts.Length > 1 ? parts[1] : ""))
                {
                    return "no input field at " + parts[0] + "\n";
                }
                PlayerLoop.RunFrame();
                return "";
            case "ui":
                return PrintUI();
            case "scene":
                return SceneManager.GetActiveScene().name + "\n";
            default:
                return "unknown command: " + words[0] + " (frames N, click PATH, key KEY, button NAME, type PATH TEXT, ui, scene)\n";
        }
    }

    static string Click(string path)
    {
        GameObject target = Find(path);
        if (target == null)
        {
            return "nothing at " + path + "\n";
        }
        if (!PointerInput.Click(target))
        {
            return "nothing took the click at " + path + "\n";
        }
        PlayerLoop.RunFrame();
        return "";
    }

    // An active object by its path of names from a root of the scene (or of what was kept across scenes).
    public static GameObject Find(string path)
    {
        string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
        foreach (GameObject root in Roots())
        {
            if (root.name != parts[0])
            {
                continue;
            }
            Transform t = parts.Length > 1 ? Child(root.transform, parts[1]) : root.transform;
            if (t != null && t.gameObject.activeInHierarchy)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    // A child by its path of names; a name may end in [n] for the n-th (from 0) of the children of that name.
    static Transform Child(Transform t, string path)
    {
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            int open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
            {
                name = part.Substring(0, open);
            }
            Transform found = null;
            for (int i = 0; i < t.childCount && found == null; i++)
            {
                if (t.GetChild(i).name == name && index-- == 0)
                {
                    found = t.GetChild(i);
                }
            }
            if (found == null)
            {
                return null;
            }
            t = found;
        }
        return t;
    }

    static IEnumerable<GameObject> Roots()
    {
        HashSet<GameObject> seen = new HashSet<GameObject>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            GameObject root = t.root.gameObject;
            if (seen.Add(root))
            {
                yield return root;
            }
        }
    }

    // Each active object that shows a text or takes a click: its path, its text, and whether it can be clicked.
    public static string PrintUI()
    {
        StringBuilder text = new StringBuilder();
        text.Append("scene ").Append(SceneManager.GetActiveScene().name).Append('\n');
        foreach (GameObject root in Roots())
        {
            Print(root.transform, root.name, text);
        }
        return text.ToString();
    }

    static void Print(Transform t, string path, StringBuilder text)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        Text label = t.GetComponent<Text>();
        Selectable selectable = t.GetComponent<Selectable>();
        if ((label != null && label.enabled && !string.IsNullOrEmpty(label.text)) || selectable != null)
        {
            text.Append(path);
            if (selectable != null)
            {
                text.Append(selectable.IsInteractable() ? " [" + selectable.GetType().Name + "]" : " [" + selectable.GetType().Name + ", disabled]");
            }
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                text.Append(": ").Append(label.text.Replace("\n", " / "));
            }
            text.Append('\n');
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            Print(child, path + "/" + child.name, text);
        }
    }

    public static int Main(string[] args)
    {
        Start();
        RunUntilScene(MainMenu, 3000);
        bool anyInput = false;
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            anyInput = true;
            if (line.Trim() == "quit")
            {
                break;
            }
            Console.Out.Write(Execute(line));
        }
        if (!anyInput)
        {
            Console.Out.Write(PrintUI());
        }
        return 0;
    }
}
