/*
 * Animated door that joins Game.instance's pausable list once loading completes and leaves it on
 * destroy. Pausing sets the Animator speed to 0 and resuming sets it back to 1, which freezes any
 * door animation midway.
 */
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour, IPausable
{
    private Animator animator;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable means only doors enabled at that
        // moment register on load.
        Game.eventLoadingCompleted += Game_eventLoadingCompleted;
    }

    void OnDisable()
    {
        Game.eventLoadingCompleted -= Game_eventLoadingCompleted;
    }

    void Game_eventLoadingCompleted()
    {
        Game.instance.AddPausableElement(this);
    }

    void OnDestroy()
    {
        if (Game.instance != null && Game.instance.pausableElements != null && Game.instance.pausableElements.Contains(this))
        {
            Game.instance.pausableElements.Remove(this);
        }
    }

    public void OpenDoor()
    {
        animator.SetTrigger("opendoor");
    }

    public void OnPause()
    {
        animator.speed = 0;
    }

    public void OnResum()
    {
        animator.speed = 1;
    }
}
