/*
 * Keeps the main camera orbiting a centre point. Every change of centre, yaw, pitch or distance
 * goes through Apply, which clamps the centre to the bounds and places the camera distance units
 * back along its view direction. Player input arrives through InputEventManager events, subscribed
 * only while the component is enabled. Input is ignored after CanMoveCamera(false), during a move,
 * or while the camera is disabled. MoveTowardsNewCenter runs an eased move in real time, which
 * other code can watch through IsMoving.
 */
using System.Collections;
using UnityEngine;

// The player's control of the main camera: it looks at a centre point from a distance, turned by yaw and pitch.
// The keys, mouse and gamepad (InputEventManager) move the centre, turn and zoom; the game moves it to places of
// the house with MoveTowardsNewCenter, and stops the player moving it while a menu is open (CanMoveCamera).
public class CameraMove : MonoBehaviour
{
    public float distance = 12f;
    public float minDistance = 4f;
    public float maxDistance = 20f;
    public float yaw = 45f;
    public float pitch = 45f;
    public float minPitch = 20f;
    public float maxPitch = 80f;
    public float moveSpeed = 24f;
    public float rotateSpeed = 180f;
    public float zoomSpeed = 1.5f;
    public float defaultMoveTime = 1f;
    public Vector3 minBounds = new Vector3(-30f, 0f, -30f);
    public Vector3 maxBounds = new Vector3(30f, 10f, 30f);

    private Vector3 center;
    private bool canMove = true;
    private Coroutine moving;

    /// <summary>
    /// Derives the orbit from where the camera was placed: when it looks down, the centre is where
    /// its view ray meets y = 0. At height 10 with forward.y of -0.5, t is 20, so the centre lies
    /// 20 units ahead on the ground, and distance clamps to 20.
    /// </summary>
    private void Start()
    {
        Vector3 forward = transform.forward;
        if (forward.y < -0.01f)
        {
            float t = -transform.position.y / forward.y;
            center = transform.position + forward * t;
            distance = Mathf.Clamp(t, minDistance, maxDistance);
        }
        else
        {
            center = transform.position + forward * distance;
        }
        Vector3 euler = transform.eulerAngles;
        yaw = euler.y;
        // eulerAngles.x comes in 0..360, so 350 becomes -10 before clamping, and the clamp then
        // gives minPitch 20.
        pitch = Mathf.Clamp(euler.x > 180f ? euler.x - 360f : euler.x, minPitch, maxPitch);
        Apply();
    }

    private void OnEnable()
    {
        InputEventManager.OnCameraMove += OnMove;
        InputEventManager.OnCameraRotate += OnRotate;
        InputEventManager.OnCameraZoom += OnZoom;
        InputEventManager.OnCameraCenter += OnCenter;
    }

    private void OnDisable()
    {
        InputEventManager.OnCameraMove -= OnMove;
        InputEventManager.OnCameraRotate -= OnRotate;
        InputEventManager.OnCameraZoom -= OnZoom;
        InputEventManager.OnCameraCenter -= OnCenter;
        // A move stopped by disabling is dropped with moving set to null, so IsMoving turns false
        // and input is accepted again once the component is re-enabled.
        if (moving != null)
        {
            StopCoroutine(moving);
            moving = null;
        }
    }

    public void CanMoveCamera(bool value)
    {
        canMove = value;
    }

    public bool IsMoving()
    {
        return moving != null;
    }

    private bool AcceptsInput()
    {
        // A disabled camera, as when another camera has the view, takes no input.
        Camera cam = GetComponent<Camera>();
        return canMove && moving == null && (cam == null || cam.enabled);
    }

    private void OnMove(float x, float y)
    {
        if (!AcceptsInput())
        {
            return;
        }
        // Pans on the ground plane along the yaw only, so the pitch never tilts the panning.
        Quaternion flat = Quaternion.Euler(0f, yaw, 0f);
        center += (flat * Vector3.right * x + flat * Vector3.forward * y) * moveSpeed;
        Apply();
    }

    private void OnRotate(float x, float y)
    {
        if (!AcceptsInput())
        {
            return;
        }
        yaw += x * rotateSpeed;
        // Upward input lowers the pitch, which stays within 20..80 with the defaults.
        pitch = Mathf.Clamp(pitch - y * rotateSpeed, minPitch, maxPitch);
        Apply();
    }

    private void OnZoom(float delta)
    {
        if (!AcceptsInput())
        {
            return;
        }
        distance = Mathf.Clamp(distance - delta * zoomSpeed, minDistance, maxDistance);
        Apply();
    }

    private void OnCenter()
    {
        if (!AcceptsInput() || Game.instance == null || Game.instance.player == null || Game.instance.player.Length == 0 || Game.instance.player[0] == null)
        {
            return;
        }
        // Centres on the first player and keeps the current yaw.
        MoveTowardsNewCenter(Game.instance.player[0].transform.position, yaw, true);
    }

    // Takes the camera to look at newCenter: turned to angle (unless keepAngle), at zoom (0 nearest .. 1 farthest;
    // negative keeps the current one), in time seconds of real time.
    public void MoveTowardsNewCenter(Vector3 newCenter, float angle, bool keepAngle, float zoom = -1f, float time = -1f)
    {
        if (moving != null)
        {
            StopCoroutine(moving);
        }
        float targetYaw = keepAngle ? yaw : angle;
        // A zoom of 0.5 gives a distance halfway between min and max, which is 12 with the
        // defaults.
        float targetDistance = zoom >= 0f ? Mathf.Lerp(minDistance, maxDistance, Mathf.Clamp01(zoom)) : distance;
        moving = StartCoroutine(cMoveTowards(newCenter, targetYaw, targetDistance, time > 0f ? time : defaultMoveTime));
    }

    private IEnumerator cMoveTowards(Vector3 targetCenter, float targetYaw, float targetDistance, float time)
    {
        Vector3 startCenter = center;
        float startYaw = yaw;
        float startDistance = distance;
        // Turns the short way round: from 350 to 10 the turn is Repeat(200, 360) - 180 = 20
        // degrees, not -340.
        float turn = Mathf.Repeat(targetYaw - startYaw + 180f, 360f) - 180f;
        float elapsed = 0f;
        while (elapsed < time)
        {
            elapsed += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(elapsed / time);
            // Smoothstep easing: halfway through gives 0.5, and a quarter of the way gives
            // 0.15625.
            t = t * t * (3f - 2f * t);
            center = Vector3.Lerp(startCenter, targetCenter, t);
            yaw = startYaw + turn * t;
            distance = Mathf.Lerp(startDistance, targetDistance, t);
            Apply();
            yield return null;
        }
        // Final values are set exactly, because the last eased frame may stop short; the yaw may
        // end outside 0..360, which Quaternion.Euler accepts.
        center = targetCenter;
        yaw = startYaw + turn;
        distance = targetDistance;
        Apply();
        moving = null;
    }

    private void Apply()
    {
        center = new Vector3(
            Mathf.Clamp(center.x, minBounds.x, maxBounds.x),
            Mathf.Clamp(center.y, minBounds.y, maxBounds.y),
            Mathf.Clamp(center.z, minBounds.z, maxBounds.z));
        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
        transform.rotation = rotation;
        transform.position = center - rotation * Vector3.forward * distance;
    }
}
