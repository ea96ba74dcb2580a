// Stand-in for Unity's CanvasScaler and GraphicRaycaster (UnityEngine.UI): components with no effect here but the
// raycaster's event camera.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        // Unity's: the canvas camera, except for an overlay canvas, which has none.
        public override Camera eventCamera
        {
            get
            {
                Canvas canvas = GetComponent<Canvas>();
                if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    return null;
                }
                return canvas.worldCamera;
            }
        }
    }
}
