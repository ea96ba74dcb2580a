// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and LineRenderer, with the
// members the game calls: they keep their materials, sprite, colour and settings, and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared;
        bool instanced;
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public bool isVisible
        {
            // In this stub this is only enabled and active in the hierarchy. Unity's isVisible is
            // true only when some camera actually sees the renderer.
            get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        public int sortingOrder;
        /// <summary>
        /// In Unity, sortingLayerName and sortingLayerID are two views of one setting, so setting
        /// either one changes the other. Here they are separate fields that never affect each
        /// other.
        /// </summary>
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        // A renderer starts with the one default material, as Unity's do.
        Material[] Shared
        {
            get
            {
                if (shared == null)
                {
                    shared = new Material[] { new Material((Shader)null) { name = "Default-Material" } };
                }
                return shared;
            }
        }

        // Reading materials (or material) gives this renderer its own copies of its materials the first time, as
        // Unity does; sharedMaterials are the materials as they were given.
        Material[] Instanced
        {
            get
            {
                Material[] m = Shared;
                if (!instanced)
                {
                    for (int i = 0; i < m.Length; i++)
                    {
                        if (m[i] != null)
                        {
                            Material copy = new Material(m[i]);
                            copy.name = m[i].name.EndsWith(" (Instance)") ? m[i].name : m[i].name + " (Instance)";
                            m[i] = copy;
                        }
                    }
                    instanced = true;
                }
                return m;
            }
        }

        public Material[] materials
        {
            get { return (Material[])Instanced.Clone(); }
            set
            {
                shared = value == null ? new Material[0] : (Material[])value.Clone();
                instanced = true;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared.Clone(); }
            set
            {
                shared = value == null ? new Material[0] : (Material[])value.Clone();
                instanced = false;
            }
        }

        public Material material
        {
            get { return Instanced.Length > 0 ? Instanced[0] : null; }
            set
            {
                SetFirst(value);
                instanced = true;
            }
        }

        public Material sharedMaterial
        {
            get { return Shared.Length > 0 ? Shared[0] : null; }
            set { SetFirst(value); }
        }

        void SetFirst(Material m)
        {
            if (Shared.Length == 0)
            {
                shared = new Material[] { m };
            }
            else
            {
                shared[0] = m;
            }
        }

        // A copy made by Instantiate shares the original's materials until it reads its own.
        internal override void ResetClone(GameObject copy)
        {
            base.ResetClone(copy);
            shared = shared == null ? null : (Material[])shared.Clone();
            instanced = false;
        }

        public Bounds bounds
        {
            // This gives a zero-size box at the transform's position. Unity gives world-space
            // bounds that enclose the renderer's mesh, sprite or line.
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool useWorldSpace = true;
        public bool loop;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value < 0 ? 0 : value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            points[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return points[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            // In this stub, positionCount takes the length of the given array. Unity writes no
            // more points than positionCount already allows and leaves the count as it was.
            points = (Vector3[])positions.Clone();
        }

        internal override void ResetClone(GameObject copy)
        {
            base.ResetClone(copy);
            points = (Vector3[])points.Clone();
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4
    }
}
