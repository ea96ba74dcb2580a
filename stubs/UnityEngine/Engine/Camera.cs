// Stand-in for Unity's Camera, with the members the game calls: it keeps its settings and projects points between
// the world and a screen of Screen.width x Screen.height pixels (or its target texture's size) as a pinhole camera.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public bool allowHDR = true;
        public bool allowMSAA = true;
        public bool useOcclusionCulling = true;
        public int targetDisplay;
        public DepthTextureMode depthTextureMode;

        // The first enabled camera tagged "MainCamera", or else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    // Unity returns null when no enabled camera is tagged MainCamera. This stub
                    // instead falls back to the first enabled camera it finds, so code that
                    // null-checks Camera.main still gets a camera.
                    if (any == null)
                    {
                        any = c;
                    }
                }
                return any;
            }
        }

        // Unity sets this only while a camera renders; nothing renders here.
        public static Camera current
        {
            get { return null; }
        }

        public static Camera[] allCameras
        {
            get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled); }
        }

        public static int allCamerasCount
        {
            get { return allCameras.Length; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth
        {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight
        {
            get { return (int)pixelRect.height; }
        }

        public int scaledPixelWidth
        {
            // This stub has no dynamic resolution scaling, so the scaled size always equals
            // pixelWidth, as in Unity with scaling off.
            get { return pixelWidth; }
        }

        public int scaledPixelHeight
        {
            get { return pixelHeight; }
        }

        public float aspect
        {
            get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
        }

        float HalfHeightAt(float distance)
        {
            if (orthographic)
            {
                return orthographicSize;
            }
            return distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        }

        // From the world to the viewport (0..1 across the camera's rect), z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeightAt(local.z);
            float halfW = halfH * aspect;
            float vx = halfW == 0f ? 0.5f : 0.5f + local.x / (2f * halfW);
            float vy = halfH == 0f ? 0.5f : 0.5f + local.y / (2f * halfH);
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float vx = r.width == 0f ? 0f : (position.x - r.x) / r.width;
            float vy = r.height == 0f ? 0f : (position.y - r.y) / r.height;
            return new Vector3(vx, vy, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, (far - near).normalized);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        /// <summary>
        /// Empty in this stub. Unity renders the camera once when this is called, and here nothing
        /// is drawn.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// Empty here, because aspect has no setter in this stub and is always computed from
        /// pixelRect, so there is no override to clear.
        /// </summary>
        public void ResetAspect()
        {
        }
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }
}
