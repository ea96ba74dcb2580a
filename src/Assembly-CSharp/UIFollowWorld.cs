using UnityEngine;

// Keeps a UI element over a point of the world (the player celebrating a mission, ...): each frame it moves to
// where the camera shows target.
public class UIFollowWorld : MonoBehaviour
{
    public Transform target;
    public Vector3 worldOffset = new Vector3(0f, 2f, 0f);
    public Vector2 screenOffset = Vector2.zero;

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        Camera cam = null;
        if (Game.instance != null && Game.instance.cameras != null)
        {
            cam = Game.instance.cameras.GetActiveCamera();
        }
        if (cam == null)
        {
            cam = Camera.main;
        }
        if (cam == null)
        {
            return;
        }
        Vector3 screen = cam.WorldToScreenPoint(target.position + worldOffset);
        transform.position = new Vector3(screen.x + screenOffset.x, screen.y + screenOffset.y, 0f);
    }
}
