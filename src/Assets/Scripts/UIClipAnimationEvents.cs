using UnityEngine;
using Lean.Touch;
using OpenCVForUnity;

public class UIClipAnimationEvents : MonoBehaviour {

}
