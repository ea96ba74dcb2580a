/*
 * Shows at most one animated status sign on a computer: broken, rendering or uploading, in that
 * priority. Init hides all three animators and subscribes to video-state and scene-load events.
 * Those events, OnEnable and OnDisable all lead to UpdateSignVisibility, which works out the
 * wanted sign from the computer's smoke state and the video makers in its group. A change plays
 * the out trigger on the old sign, waits half a real-time second, then enables the new sign and
 * fires its in trigger. While that runs, isDoingchange blocks any overlapping change.
 */
using System.Collections;
using UnityEngine;

public class TComputer_AlertSign : MonoBehaviour
{
    public Animator animatorBroken;
    public Animator  animatorRendering;
    public Animator	animatorUploading;

    TComputer parentComputer;
    bool isComputerBroken;

    enum SignType { None, Broken, rendering, Uploading }
    SignType currentSign;
    bool isDoingchange;

    /// <summary>
    /// This value persists between calls, so when no maker in this group is found, the last
    /// recorded state keeps driving the sign.
    /// </summary>
    VideoMaker.EState lastVideoState = VideoMaker.EState.None;

    public void Init(TComputer _parentComputer)
    {
        parentComputer = _parentComputer;

        animatorBroken.gameObject.SetActive(false);
        animatorRendering.gameObject.SetActive(false);
        animatorUploading.gameObject.SetActive(false);

        gameObject.SetActive(true);
        EventMessagingManager.AddListener<EventVideoStateChanged>(OnVideoStateChanged);
        EventMessagingManager.AddListener<EventOnSceneLoaded>(OnLevelLoaded);
    }

    void OnLevelLoaded(EventOnSceneLoaded sceneEvent)
    {
        UpdateSignVisibility();
    }

    public void OnDestroy()
    {
        // Removes the two listeners that Init registered.
        EventMessagingManager.RemoveListener<EventOnSceneLoaded>(OnLevelLoaded);
        EventMessagingManager.RemoveListener<EventVideoStateChanged>(OnVideoStateChanged);
    }

    private void OnDisable()
    {
        // Cuts off a transition in progress before the sign is worked out again.
        StopAllCoroutines();
        UpdateSignVisibility();
    }

    private void OnEnable()
    {
        UpdateSignVisibility();
    }

    private void OnVideoStateChanged(EventVideoStateChanged videoChanged)
    {
        // Only events for this computer's group record a state, but every event triggers a
        // re-check, because the scan below can still change the result.
        if (videoChanged.vm.data.Id_group_pc == parentComputer.GetGroup())
        {
            lastVideoState = videoChanged.vm.status;
        }
        UpdateSignVisibility();
    }

    public void UpdateSignVisibility()
    {
        int groupNum = parentComputer.GetGroup();
        if (Game.instance != null && Game.instance.loaded)
        {
            // The scan runs only once the game is loaded. Each non-null maker overwrites
            // lastVideoState, and the loop stops at the first Rendering or Uploading one. For
            // example, with states X, Rendering, Y the loop stops at the second maker and keeps
            // Rendering; if neither state appears, the last maker's state wins.
            System.Collections.Generic.List<VideoMaker> list = Engine.Get().videoMaker.FindAll(v => v.data != null && v.data.Id_group_pc == groupNum);
            for (int i = 0; i < list.Count; i++)
            {
                VideoMaker item = list[i];
                if (item != null)
                {
                    lastVideoState = item.status;
                }
                if (lastVideoState == VideoMaker.EState.Rendering || lastVideoState == VideoMaker.EState.Uploading)
                {
                    break;
                }
            }
        }

        // Smoke on the computer counts as broken and outranks any video state.
        isComputerBroken = parentComputer.IsShowingSmoke();

        SignType desired = SignType.None;
        if (isComputerBroken)
        {
            desired = SignType.Broken;
        }
        else if(lastVideoState == VideoMaker.EState.Rendering)
        {
            desired = SignType.rendering;
        }
        else if(lastVideoState == VideoMaker.EState.Uploading)
        {
            desired = SignType.Uploading;
        }
        // A change requested while a transition is running is not queued; a later call picks up
        // the current state instead.
        if (currentSign != desired && !isDoingchange)
        {
            // Coroutines need an active object, so an inactive one switches at once without
            // playing the out animation.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(ChangeSignTo(desired));
            }
            else
            {
                StartDesiredSign(desired);
                isDoingchange = false;
            }
            
        }
    }

    private IEnumerator ChangeSignTo(SignType desired)
    {
        isDoingchange = true;

        // Play out animation on the current sign
        switch (currentSign)
        {
            case SignType.Broken:
                animatorBroken.SetTrigger("out");
                break;
            case SignType.rendering:
                animatorRendering.SetTrigger("out");
                break;
            case SignType.Uploading:
                animatorUploading.SetTrigger("out");
                break;
        }

        // The wait uses real time, so the transition still completes while the time scale is zero.
        yield return new WaitForSecondsRealtime(0.5f);

        // Select and start the new sign
        StartDesiredSign(desired);

        isDoingchange = false;
    }

    private void StartDesiredSign(SignType desired)
    {
        currentSign = desired;

        switch (currentSign)
        {
            case SignType.None:
                HideAll();
                break;
            case SignType.Broken:
                ShowBroken();
                break;
            case SignType.rendering:
                ShowRendering();
                break;
            case SignType.Uploading:
                ShowUpload();
                break;
        }
    }

    /// <summary>
    /// Each Show method enables exactly one animator and fires its in trigger, while HideAll covers
    /// the None case.
    /// </summary>
    private void ShowBroken()
    {
        animatorBroken.gameObject.SetActive(true);
        animatorRendering.gameObject.SetActive(false);
        animatorUploading.gameObject.SetActive(false);

        animatorBroken.SetTrigger("in");
    }

    private void ShowRendering()
    {
        animatorBroken.gameObject.SetActive(false);
        animatorRendering.gameObject.SetActive(true);
        animatorUploading.gameObject.SetActive(false);

        animatorRendering.SetTrigger("in");
    }

    private void ShowUpload()
    {
        animatorBroken.gameObject.SetActive(false);
        animatorRendering.gameObject.SetActive(false);
        animatorUploading.gameObject.SetActive(true);

        animatorUploading.SetTrigger("in");
    }

    private void HideAll()
    {
        animatorBroken.gameObject.SetActive(false);
        animatorRendering.gameObject.SetActive(false);
        animatorUploading.gameObject.SetActive(false);
    }
}
