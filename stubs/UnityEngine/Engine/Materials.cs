// Stand-in for Unity's Material and Shader, with the members the game calls: a material keeps its shader, colour,
// textures and named properties; a shader is a name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> idNames = new List<string>();

        public int maximumLOD = 600;

        public bool isSupported
        {
            // This is a fixed true in this stub, while Unity reports whether the shader can run on
            // the current graphics device.
            get { return true; }
        }

        // The same Shader object for the same name, as Unity returns.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (found)
            {
                Shader shader;
                // Any non-empty name gets a new Shader here, while Unity returns null for a shader
                // that is not found in the project or build.
                if (!found.TryGetValue(name, out shader) || shader == null)
                {
                    shader = new Shader();
                    shader.name = name;
                    found[name] = shader;
                }
                return shader;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id))
                {
                    id = idNames.Count;
                    idNames.Add(name);
                    ids[name] = id;
                }
                return id;
            }
        }

        internal static string NameOf(int id)
        {
            lock (ids)
            {
                return id >= 0 && id < idNames.Count ? idNames[id] : "#" + id;
            }
        }

        /// <summary>
        /// Empty in this stub, as is SetGlobalColor below, so the value is dropped and nothing can
        /// read it back. Unity stores global properties that materials without their own value use.
        /// </summary>
        public static void SetGlobalFloat(string name, float value)
        {
        }

        public static void SetGlobalColor(string name, Color value)
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Shader shader;
        public int renderQueue = 2000;

        // Not in Unity: a blank material, for the stand-in's placeholder assets.
        public Material() : this((Shader)null)
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "New Material" : shader.name;
        }

        public Material(Material source)
        {
            if (source == null)
            {
                return;
            }
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (KeyValuePair<string, Color> p in source.colors)
            {
                colors[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, float> p in source.floats)
            {
                floats[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, Vector4> p in source.vectors)
            {
                vectors[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, Texture> p in source.textures)
            {
                textures[p.Key] = p.Value;
            }
            keywords.UnionWith(source.keywords);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public string[] shaderKeywords
        {
            get { return new List<string>(keywords).ToArray(); }
            set
            {
                keywords.Clear();
                if (value != null)
                {
                    keywords.UnionWith(value);
                }
            }
        }

        public bool HasProperty(string name)
        {
            // Only properties set on this material count here. Unity checks the shader's declared
            // properties, so a property the shader defines but that was never set gives true there
            // and false here.
            return colors.ContainsKey(name) || floats.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name);
        }

        public bool HasProperty(int nameID)
        {
            return HasProperty(Shader.NameOf(nameID));
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            SetColor(Shader.NameOf(nameID), value);
        }

        public Color GetColor(string name)
        {
            Color value;
            return colors.TryGetValue(name, out value) ? value : (name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f));
        }

        public Color GetColor(int nameID)
        {
            return GetColor(Shader.NameOf(nameID));
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            SetFloat(Shader.NameOf(nameID), value);
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public float GetFloat(int nameID)
        {
            return GetFloat(Shader.NameOf(nameID));
        }

        public void SetInt(string name, int value)
        {
            floats[name] = value;
        }

        public void SetInt(int nameID, int value)
        {
            SetInt(Shader.NameOf(nameID), value);
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public int GetInt(int nameID)
        {
            return GetInt(Shader.NameOf(nameID));
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 value;
            return vectors.TryGetValue(name, out value) ? value : new Vector4(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public void SetTexture(int nameID, Texture value)
        {
            SetTexture(Shader.NameOf(nameID), value);
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return textures.TryGetValue(name, out value) ? value : null;
        }

        public Texture GetTexture(int nameID)
        {
            return GetTexture(Shader.NameOf(nameID));
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            Material copy = new Material(mat);
            colors.Clear();
            floats.Clear();
            vectors.Clear();
            textures.Clear();
            foreach (KeyValuePair<string, Color> p in copy.colors)
            {
                colors[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, float> p in copy.floats)
            {
                floats[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, Vector4> p in copy.vectors)
            {
                vectors[p.Key] = p.Value;
            }
            foreach (KeyValuePair<string, Texture> p in copy.textures)
            {
                textures[p.Key] = p.Value;
            }
        }
    }
}
