// Stand-in for Unity's Mask, RectMask2D, Shadow and Outline (UnityEngine.UI): components with no effect here;
// nothing is masked or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
    }

    public class RectMask2D : UIBehaviour
    {
    }

    public class Shadow : UIBehaviour
    {
    }

    public class Outline : Shadow
    {
    }
}
