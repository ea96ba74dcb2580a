using System;
using System.Collections;
using UnityEngine;

// The cameras of a house scene: the main camera (moved by the player through CameraMove) and the cameras that
// take the view for a while (the closet, the PC's creativity view, webcams, ...). SetCamera gives the view to one
// of them and SetMainCamera gives it back.
public class CameraControllers : MonoBehaviour
{
    public Camera mainCamera;
    public Camera closetCamera;

    private Camera activeCamera;
    private bool movingCamera;
    private CameraMove mainMove;

    // The camera that has the view instead of the main one, or null.
    public Camera ActiveCamera
    {
        get { return activeCamera; }
    }

    public bool IsMovingCamera
    {
        get { return movingCamera || (mainMove != null && mainMove.IsMoving()); }
    }

    private void Awake()
    {
        if (mainCamera != null)
        {
            mainMove = mainCamera.GetComponent<CameraMove>();
            if (mainMove == null)
            {
                mainMove = mainCamera.gameObject.AddComponent<CameraMove>();
            }
        }
        if (closetCamera != null)
        {
            closetCamera.enabled = false;
        }
    }

    public Camera GetActiveCamera()
    {
        return activeCamera != null ? activeCamera : mainCamera;
    }

    public void SetCamera(Camera cam)
    {
        if (cam == null || cam == mainCamera)
        {
            SetMainCamera();
            return;
        }
        if (activeCamera != null && activeCamera != cam)
        {
            activeCamera.enabled = false;
        }
        activeCamera = cam;
        if (!cam.gameObject.activeSelf)
        {
            cam.gameObject.SetActive(true);
        }
        cam.enabled = true;
        if (mainCamera != null)
        {
            mainCamera.enabled = false;
        }
    }

    public void SetMainCamera()
    {
        if (activeCamera != null)
        {
            activeCamera.enabled = false;
            activeCamera = null;
        }
        if (mainCamera != null)
        {
            mainCamera.enabled = true;
        }
    }

    // Moves a camera to a place and orientation in time seconds (real time: the game may be paused), then calls
    // callback.
    public void MoveCameraTo(Camera cam, Vector3 position, Vector3 eulerAngles, float time, Action callback)
    {
        if (cam == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        StartCoroutine(cMoveCameraTo(cam.transform, position, Quaternion.Euler(eulerAngles), time, callback));
    }

    private IEnumerator cMoveCameraTo(Transform cam, Vector3 position, Quaternion rotation, float time, Action callback)
    {
        movingCamera = true;
        Vector3 startPosition = cam.position;
        Quaternion startRotation = cam.rotation;
        float elapsed = 0f;
        while (elapsed < time)
        {
            elapsed += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(elapsed / time);
            t = t * t * (3f - 2f * t);
            cam.position = Vector3.Lerp(startPosition, position, t);
            cam.rotation = Quaternion.Slerp(startRotation, rotation, t);
            yield return null;
        }
        cam.position = position;
        cam.rotation = rotation;
        movingCamera = false;
        if (callback != null)
        {
            callback();
        }
    }
}
