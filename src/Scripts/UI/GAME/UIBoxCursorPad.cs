/*
 * Drives an on-screen cursor for gamepad play by moving its RectTransform anchors, which act as a
 * normalized 0–1 screen position. When the cursor presses against a screen edge, it pushes camera
 * scrolling. Awake keeps a single static instance and destroys any earlier one. OnEnable and
 * OnDisable pair the InputEventManager subscriptions, so disabling the component also stops input
 * handling. OnGamepadMove eases speed in over the first quarter second of movement, and
 * OnMouseIsStop resets that ramp.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoxCursorPad : MonoBehaviour
{
    public static float vel = 50f;
    public static UIBoxCursorPad instance;
    private RectTransform RT;
    public Image imageCursor;

    private const float camPercentLimits = 0f;

    private float acumX = 0;
    private float acumY = 0;
    private float acumSpeed = 0;
    
    private Vector2 s = new Vector2();

    private void Awake()
    {
        if (instance)
        {
            DestroyImmediate(instance.gameObject);
            Debug.Log("<color=orange>CursorPAD " + instance.GetInstanceID() + " destruido</color>");
        }
        Debug.Log("<color=orange>CursorPAD " + GetInstanceID() + " creado</color>");
        RT = GetComponent<RectTransform>();
        instance = this;

        if (!InputEventManager.IsGamePadControlled)
        {
            imageCursor.enabled = false;
        }
    }

    void OnEnable()
    {
        InputEventManager.OnMouseMove += OnMouseMove;
        InputEventManager.OnGamepadMove += OnGamepadMove;
        InputEventManager.OnMouseIsStop += OnMouseIsStop;
    }

    void OnDisable()
    {
        InputEventManager.OnMouseMove -= OnMouseMove;
        InputEventManager.OnGamepadMove -= OnGamepadMove;
        InputEventManager.OnMouseIsStop -= OnMouseIsStop;
    }

    public void SetCursor(Sprite sprite)
    {
        imageCursor.overrideSprite = sprite;
    }

    public void ShowCursor(bool value)
    {
        // The Unity object check makes calls on a destroyed instance do nothing.
        if(this)
        {
            if(InputEventManager.IsGamePadControlled)
            {
                // With a gamepad, hiding also disables the component, which runs OnDisable and
                // drops the input subscriptions until the cursor is shown again.
                imageCursor.enabled = enabled = value;
            } else {
                // Don't disable the UIBoxCursorPAD component, but do disable the visual
                enabled = true; 
                imageCursor.enabled = false; 
            }
              
        }
    }

    public void ShowCursorNoPad(bool value) {
      if(this)
      {
          if(InputEventManager.IsGamePadControlled)
          {
              imageCursor.enabled = enabled = value;
          } else {
              // Don't disable the UIBoxCursorPAD component, but do disable the visual
              enabled = true;
              imageCursor.enabled = false;
          }

      }
    }

    private void OnMouseMove()
    {
    }

    private void OnGamepadMove(float x, float y)
    {
        acumX = x;
        acumY = y;
        acumSpeed += Time.deltaTime;

        // acumSpeed grows by frame time while input keeps arriving; under 0.25 s the input is
        // scaled by acumSpeed * 4, so after 0.1 s the cursor moves at 40% of full speed.
        if (acumSpeed < 0.25f)
        {
            acumX *= acumSpeed * 4f;
            acumY *= acumSpeed * 4f;

        }

        // Input is divided by screen size to become anchor units; for x = 1 on a 1920-wide screen
        // at 0.016 s per frame with vel 50, the cursor shifts about 0.0004 of the width.
        Vector2 delta = new Vector2(acumX / Screen.width, acumY / Screen.height) * Time.deltaTime * vel;

        RT.anchorMin = RT.anchorMax = new Vector2(Mathf.Clamp(RT.anchorMin.x + delta.x, 0f, 1f), Mathf.Clamp(RT.anchorMax.y + delta.y, 0f, 1f));

        float x_cam = 0.0f, y_cam = 0.0f;
        // The camera offset is only the outward push at a clamped edge and is zero elsewhere,
        // which stops edge scrolling as soon as the cursor moves back in.
        if (RT.anchorMin.x <= 0f && acumX < 0f)
        {
            x_cam = acumX;
        }
        if (RT.anchorMin.y <= 0f && acumY < 0f)
        {
            y_cam = acumY;
        }

        if (RT.anchorMin.x >= 1f && acumX > 0f)
        {
            x_cam = acumX;
        }
        if (RT.anchorMin.y >= 1f && acumY > 0f)
        {
            y_cam = acumY;
        }

        InputEventManager.SetCameraMoveOffset(x_cam, y_cam);
    }

    private void OnMouseIsStop()
    {
        acumSpeed = 0;
    }

    public void ResetPosition()
    {
        RT.anchorMin = RT.anchorMax = new Vector2(0.5f, 0.5f);
    }

    public Vector3 ScreenPosition()
    {
        if (InputEventManager.IsGamePadControlled)
        {
            // Anchors are converted back to pixels for gamepad play; otherwise the real mouse
            // position is returned.
            return new Vector3(RT.anchorMin.x * Screen.width, RT.anchorMax.y * Screen.height, 0);
        }
        return Input.mousePosition;
    }

    public void SetScreenPosition(Vector2 position)
    {
        // Expects a normalized 0–1 position, not pixels.
        RT.anchorMin = RT.anchorMax = new Vector2(Mathf.Clamp(position.x, 0f, 1f), Mathf.Clamp(position.y, 0f, 1f));
    }
}
