// Stand-in for Unity's Resources, TextAsset and ScriptableObject: data files and view files (prefabs) are read from
// the Resources folder beside the build; art (sprites, textures, sounds, materials, ...) is a blank placeholder
// named after its path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml", ".html" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            string key = type.FullName + ":" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && found)
            {
                return found;
            }
            found = Find(path, type);
            if (found != null)
            {
                cache[key] = found;
            }
            return found;
        }

        static Object Find(string path, Type type)
        {
            bool wantsView = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsView && File.Exists(Path.Combine(root, path + ".view")))
            {
                GameObject prefab = View.LoadPrefab(path);
                return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string extension in textExtensions)
                {
                    string file = Path.Combine(root, path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    }
                }
                return null;
            }
            if (wantsView || type.IsAbstract)
            {
                return null;
            }
            // A type with a parameterless constructor gives a blank instance named after the path
            // even when no file is there, where Unity's Resources.Load gives null for a missing
            // asset.
            return Placeholder(type, Path.GetFileName(path));
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object blank = (Object)Activator.CreateInstance(type);
            blank.name = name;
            return blank;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> found = new List<Object>();
            string folder = Path.Combine(root, path.Replace('\\', '/'));
            if (Directory.Exists(folder))
            {
                List<string> files = new List<string>(Directory.GetFiles(folder));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    Object o = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)), type);
                    if (o != null)
                    {
                        found.Add(o);
                    }
                }
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            // The load runs at once and the request is done on return, where Unity's LoadAsync
            // finishes on a later frame.
            request.loaded = Load(path, type);
            request.SetDone();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This is finished on return and frees nothing, where Unity unloads unused assets over
            // later frames.
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }

        /// <summary>
        /// This does nothing here, where Unity's UnloadAsset frees the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset
        {
            get { return loaded; }
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0])
        {
        }

        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type);
        }
    }
}
