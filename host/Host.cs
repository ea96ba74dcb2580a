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
        // a new start of the player, as a new process: nothing of the last start is left (what it kept across its
        // scenes goes too, the last made first: the interface before the game it reads), no key or pointer is held
        // over, and time runs from its start
        List<GameObject> last = new List<GameObject>(Roots());
        last.Reverse();
        foreach (GameObject root in last)
        {
            UnityEngine.Object.DestroyImmediate(root);
        }
        Input.Reset();
        PointerInput.Leave();
        Time.timeScale = 1f;
        Time.Restart();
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
        // The game's own virtual buttons of its Input Manager, beside Unity's defaults: Esc is Start (the pause menu)
        Input.MapButton("Start", KeyCode.Escape, KeyCode.JoystickButton7);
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
            case "drag":
                return Drag(argument);
            case "ui":
                return PrintUI();
            case "scene":
                return SceneManager.GetActiveScene().name + "\n";
            case "hover":
                if (argument.Length == 0)
                {
                    PointerInput.Leave();
                    Input.SetMousePosition(Screen.width / 2f, Screen.height / 2f);
                }
                else if (Find(argument) == null || !PointerInput.Hover(Find(argument)))
                {
                    return "nothing at " + argument + "\n";
                }
                PlayerLoop.RunFrame();
                return "";
            case "slide":
                int space = argument.LastIndexOf(' ');
                GameObject slider = space > 0 ? Find(argument.Substring(0, space)) : null;
                if (slider == null || slider.GetComponent<Slider>() == null || !slider.GetComponent<Slider>().IsInteractable())
                {
                    return "no slider at " + argument + "\n";
                }
                slider.GetComponent<Slider>().value = float.Parse(argument.Substring(space + 1), CultureInfo.InvariantCulture);
                PlayerLoop.RunFrame();
                return "";
            default:
                return "unknown command: " + words[0] + " (frames N, click PATH, key KEY, button NAME, type PATH TEXT, slide PATH VALUE, drag FROM TO, hover [PATH], ui, scene)\n";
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

    // A drag with the mouse from one element onto another (the first path has no spaces).
    static string Drag(string argument)
    {
        string[] paths = argument.Split(new[] { ' ' }, 2);
        GameObject from = Find(paths[0]);
        GameObject to = paths.Length > 1 ? Find(paths[1]) : null;
        if (from == null || to == null)
        {
            return "nothing at " + (from == null ? paths[0] : (paths.Length > 1 ? paths[1] : "")) + "\n";
        }
        if (!PointerInput.DragAndDrop(from, to))
        {
            return "nothing took the drop at " + paths[1] + "\n";
        }
        PlayerLoop.RunFrame();
        return "";
    }

    // An active object by its path of names from a root of the scene (or of what was kept across scenes). Where
    // siblings share a name, the second and later are name#2, name#3 ..., as the ui command prints them.
    public static GameObject Find(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        foreach (GameObject root in Roots())
        {
            if (root.name != parts[0])
            {
                continue;
            }
            Transform t = root.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                t = Child(t, parts[i]);
            }
            if (t != null && t.gameObject.activeInHierarchy)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    static Transform Child(Transform parent, string name)
    {
        int n = 1;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
        {
            name = name.Substring(0, hash);
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name == name && --n == 0)
            {
                return parent.GetChild(i);
            }
        }
        return null;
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
        // what a disabled Canvas holds is not drawn
        if (!t.gameObject.activeInHierarchy || Array.Exists(t.GetComponents<Canvas>(), canvas => !canvas.enabled))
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
        Dictionary<string, int> seen = new Dictionary<string, int>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            int count;
            seen.TryGetValue(child.name, out count);
            seen[child.name] = ++count;
            Print(child, path + "/" + child.name + (count > 1 ? "#" + count : ""), text);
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
