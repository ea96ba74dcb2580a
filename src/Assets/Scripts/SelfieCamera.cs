using UnityEngine;

// The phone's camera for selfies: while active it stands in front of the main player, at arm's length and face
// height, looking back at him, and renders into the phone's screen texture.
public class SelfieCamera : MonoBehaviour
{
    public Camera selfieCam;
    public RenderTexture renderTexture;
    public float distance = 0.7f;
    public float height = 1.6f;
    public float sideOffset = 0.2f;

    private void OnEnable()
    {
        if (selfieCam == null)
        {
            selfieCam = GetComponent<Camera>();
        }
        if (selfieCam != null)
        {
            selfieCam.targetTexture = renderTexture;
            selfieCam.enabled = true;
        }
        Follow();
    }

    private void OnDisable()
    {
        if (selfieCam != null)
        {
            selfieCam.enabled = false;
        }
    }

    private void LateUpdate()
    {
        Follow();
    }

    private void Follow()
    {
        if (Game.instance == null || Game.instance.player == null || Game.instance.player.Length == 0 || Game.instance.player[0] == null)
        {
            return;
        }
        Transform player = Game.instance.player[0].transform;
        Vector3 face = player.position + Vector3.up * height;
        Vector3 position = face + player.forward * distance + player.right * sideOffset;
        Transform cam = selfieCam != null ? selfieCam.transform : transform;
        cam.position = position;
        cam.rotation = Quaternion.LookRotation(face - position);
    }
}
