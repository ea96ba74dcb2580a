// Stand-in for Unity's Text (UnityEngine.UI) and FontStyle (UnityEngine), with the members the game calls.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string content = "";

        public virtual string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;

        public FontStyle fontStyle { get; set; }
    }
}
