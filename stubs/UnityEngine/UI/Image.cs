// Stand-in for Unity's Image and RawImage (UnityEngine.UI), with the members the game calls.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        Sprite baseSprite;
        Sprite overridingSprite;
        float fill = 1f;

        public Sprite sprite
        {
            get { return baseSprite; }
            set { baseSprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return overridingSprite != null ? overridingSprite : baseSprite; }
            set { overridingSprite = value; }
        }

        public Type type { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
