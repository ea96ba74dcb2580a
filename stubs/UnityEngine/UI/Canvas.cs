// Stand-in for Unity's Canvas, CanvasGroup and RenderMode (UnityEngine): they keep their settings; a disabled Canvas
// or a CanvasGroup that doesn't block raycasts keeps the pointer off what is under it (see PointerInput), and a
// CanvasGroup that isn't interactable makes the Selectables under it not interactable.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;

        public float alpha
        {
            get { return groupAlpha; }
            set { groupAlpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
