using UnityEngine;
using UnityEngine.UI;

// The webcam of a recording spot (the PC, the vlog and interview corners, the unboxing table): its camera renders
// what is recorded into a texture shown on screen (preview). When the game switches the view to this camera
// (CameraControllers.SetCamera) it renders to the screen instead.
public class CameraWebCamRealtimeRT : MonoBehaviour
{
    public RawImage preview;
    public int width = 512;
    public int height = 288;

    private Camera cam;
    private RenderTexture renderTexture;

    private void Awake()
    {
        cam = GetComponent<Camera>();
    }

    private void OnEnable()
    {
        if (renderTexture == null)
        {
            renderTexture = new RenderTexture(width, height, 16);
            renderTexture.name = name + "_webcam";
        }
        if (preview != null)
        {
            preview.texture = renderTexture;
        }
        UISituationBox.cameraweb = this;
    }

    private void OnDisable()
    {
        if (UISituationBox.cameraweb == this)
        {
            UISituationBox.cameraweb = null;
        }
    }

    private void OnDestroy()
    {
        if (renderTexture != null)
        {
            renderTexture.Release();
            Destroy(renderTexture);
        }
    }

    private void LateUpdate()
    {
        if (cam == null)
        {
            return;
        }
        bool shownOnScreen = Game.instance != null && Game.instance.cameras != null && Game.instance.cameras.GetActiveCamera() == cam;
        cam.targetTexture = shownOnScreen ? null : renderTexture;
        if (!shownOnScreen && cam.enabled)
        {
            cam.Render();
        }
    }
}
