// Stand-in for Unity's Graphic and MaskableGraphic (UnityEngine.UI): the base of what the UI draws, keeping its
// colour and settings; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color graphicColor = Color.white;
        Material graphicMaterial;

        public virtual Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }

        public virtual Material material
        {
            get { return graphicMaterial; }
            set { graphicMaterial = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
