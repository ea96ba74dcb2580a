// Stand-in for Unity's SceneManagement: a scene is built from the table that the host registers (a name and the
// code that creates its root objects); loading one destroys what is not DontDestroyOnLoad and builds the next.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        internal int index;

        public string name
        {
            get { return sceneName; }
        }

        public int buildIndex
        {
            get { return index; }
        }

        public bool isLoaded
        {
            get { return sceneName != null; }
        }

        public bool IsValid()
        {
            return sceneName != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            // This gives the roots of the active scene whichever Scene value it is called on,
            // where Unity gives the roots of that scene.
            return SceneRegistry.roots.ToArray();
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static int sceneCount
        {
            // This is always 1 here, since no load is kept beside another, where Unity counts
            // every scene loaded at the time.
            get { return 1; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return SceneRegistry.table.Count; }
        }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void OnSceneLoaded(Scene scene)
        {
            if (sceneLoaded != null)
            {
                // The mode reported is always Single, even for a load asked for as Additive.
                sceneLoaded(scene, LoadSceneMode.Single);
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneRegistry.table.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene()
        {
            return SceneRegistry.GetActiveScene();
        }

        public static void LoadScene(string sceneName)
        {
            SceneRegistry.Request(sceneName, null);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // The mode is ignored, so an Additive load replaces the current scene here, where
            // Unity's keeps it loaded beside the new one.
            SceneRegistry.Request(sceneName, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            SceneRegistry.Request(SceneRegistry.NameOf(sceneBuildIndex), null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            SceneRegistry.Request(sceneName, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(SceneRegistry.NameOf(sceneBuildIndex));
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    internal static class SceneRegistry
    {
        internal static readonly List<KeyValuePair<string, Action>> table = new List<KeyValuePair<string, Action>>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> persistentRoots = new List<GameObject>();
        static Scene active;
        static string pending;
        static AsyncOperation pendingOperation;

        internal static Scene GetActiveScene()
        {
            return active;
        }

        internal static string NameOf(int index)
        {
            return index >= 0 && index < table.Count ? table[index].Key : null;
        }

        static int IndexOf(string name)
        {
            return table.FindIndex(e => e.Key == name || e.Key.EndsWith("/" + name));
        }

        internal static void Request(string name, AsyncOperation op)
        {
            if (name == null || IndexOf(name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = name;
            pendingOperation = op;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            if (pendingOperation != null)
            {
                pendingOperation.progress = Mathf.Min(0.9f, pendingOperation.progress + 0.3f);
                if (pendingOperation.progress < 0.9f || !pendingOperation.allowSceneActivation)
                {
                    return;
                }
            }
            string name = pending;
            AsyncOperation op = pendingOperation;
            pending = null;
            pendingOperation = null;
            Load(name);
            if (op != null)
            {
                op.SetDone();
            }
        }

        internal static void Load(string name)
        {
            // the last made first: the interface before the game it reads
            GameObject[] last = roots.ToArray();
            Array.Reverse(last);
            foreach (GameObject root in last)
            {
                PlayerLoop.DestroyNow(root);
            }
            roots.Clear();
            int index = IndexOf(name);
            active = new Scene { sceneName = table[index].Key, index = index };
            Time.LevelLoaded();
            PlayerLoop.suspended++;
            try
            {
                table[index].Value();
            }
            finally
            {
                PlayerLoop.suspended--;
            }
            foreach (GameObject root in roots.ToArray())
            {
                PlayerLoop.Refresh(root);
            }
            UnityEngine.SceneManagement.SceneManager.OnSceneLoaded(active);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go) && !persistentRoots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
            persistentRoots.Remove(go);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (roots.Remove(go))
            {
                persistentRoots.Add(go);
            }
        }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in persistentRoots.ToArray())
            {
                yield return go;
            }
            foreach (GameObject go in roots.ToArray())
            {
                yield return go;
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            bool wantGameObject = type == typeof(GameObject);
            List<Component> found = new List<Component>();
            foreach (GameObject root in Roots())
            {
                root.Collect(wantGameObject ? typeof(Transform) : type, true, includeInactive, found, false);
            }
            foreach (Component c in found)
            {
                yield return wantGameObject ? (Object)c.gameObject : c;
            }
        }
    }
}
