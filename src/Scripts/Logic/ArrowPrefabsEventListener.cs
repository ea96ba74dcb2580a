using System;
using UnityEngine;

/// <summary>
/// The cinematic of the arrow shot into the house: it plays with its own camera and, when its animation ends
/// (the animation event OnArrowAnimationEnd, or its duration), runs the callback of the game and is removed.
/// </summary>
public class ArrowPrefabsEventListener : MonoBehaviour
{
    //seconds the cinematic lasts if no animation event ends it
    public float duration = 6f;

    Action callback;
    float time;
    bool ended;

    public void Init(Action _callback)
    {
        callback = _callback;
        time = 0f;
        ended = false;
    }

    void Update()
    {
        if (ended)
        {
            return;
        }
        time += Time.deltaTime;
        if (time >= duration)
        {
            OnArrowAnimationEnd();
        }
    }

    public void OnArrowAnimationEnd()
    {
        if (ended)
        {
            return;
        }
        ended = true;
        if (callback != null)
        {
            callback();
        }
        Destroy(gameObject);
    }
}
