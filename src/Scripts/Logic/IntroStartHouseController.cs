using System.Collections;
using UnityEngine;

/// <summary>
/// The short presentation of a house the player has just moved into: its own camera shows the house (its
/// animator plays the camera move) for a while, then the game camera takes over again.
/// </summary>
public class IntroStartHouseController : MonoBehaviour
{
    public Camera introCamera;
    public Animator animator;

    //seconds the presentation lasts
    public float duration = 4f;

    bool playing = false;

    void Awake()
    {
        if (introCamera != null)
        {
            introCamera.enabled = false;
        }
    }

    public void StartAnimation()
    {
        if (playing)
        {
            return;
        }
        StartCoroutine(cAnimation());
    }

    IEnumerator cAnimation()
    {
        playing = true;
        if (introCamera != null)
        {
            introCamera.enabled = true;
        }
        if (animator != null)
        {
            animator.SetTrigger("start");
        }

        yield return new WaitForSeconds(duration);

        if (introCamera != null)
        {
            introCamera.enabled = false;
        }
        if (Game.instance != null && Game.instance.cameras != null && Game.instance.cameras.mainCamera != null)
        {
            Game.instance.cameras.mainCamera.enabled = true;
        }
        playing = false;
    }
}
