/*
 * Base class for menu screens animated by an Animator with in and out states. In activates the
 * object and plays in, Out plays out, and each stores the callback that the animation events at
 * the end of those clips invoke. Only the disable events deactivate the object. The callback field
 * is shared, so a later In or Out replaces a callback that has not fired yet.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMainScreen : MonoBehaviour
{
    public delegate void DelegateOnFinish();

    DelegateOnFinish callback;
    Animator animator;

	public virtual void PreInit()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void In(DelegateOnFinish _callback = null)
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        gameObject.SetActive(true);
        callback = _callback;
        // Restarts the in state from its beginning on layer 0, even if it is already playing.
        animator.Play("in", 0, 0);
    }

    public virtual void Out(DelegateOnFinish _callback = null)
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        callback = _callback;
        animator.Play("out", 0, 0);
    }

    /// <summary>Called by animation event</summary>
    public void OnAnimationFinish_In()
    {
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>Called by animation event</summary>
    public void OnAnimationFinish_DisableImmediately()
    {
        gameObject.SetActive(false);

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>Called by animation event</summary>
    public void OnAnimationFinish_DisableImmediatelyDelay(float seconds)
    {
        StartCoroutine(cDisableDelayed(seconds));
    }

    IEnumerator cDisableDelayed(float seconds)
    {
        // WaitForSeconds counts scaled time, so this wait does not advance while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(seconds);

        gameObject.SetActive(false);

        if (callback != null)
        {
            callback();
        }
    }
}
