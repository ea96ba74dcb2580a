/*
 * Keeps at most one pending show: every enter, show or hide first cancels the pending coroutine.
 * The hover object is never toggled when it is this object itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

// A tooltip: hover shows a moment after the pointer enters this object and hides when it leaves. Screens hide
// their tooltips when they close (DisableHover).
public class NewHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject hover;
    public float delay = 0.3f;

    private Coroutine showing;

    protected virtual void Awake()
    {
        if (hover != null && hover != gameObject)
        {
            hover.SetActive(false);
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        StopShowing();
        // Coroutines cannot start on an inactive object, so no show is scheduled then.
        if (isActiveAndEnabled)
        {
            showing = StartCoroutine(cShowHover());
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        DisableHover();
    }

    private IEnumerator cShowHover()
    {
        // Realtime wait, so the delay still runs while timeScale is 0.
        yield return new WaitForSecondsRealtime(delay);
        // Cleared before ActiveHover so its StopShowing does not stop this running coroutine.
        showing = null;
        ActiveHover();
    }

    public virtual void ActiveHover()
    {
        StopShowing();
        if (hover != null && hover != gameObject)
        {
            hover.SetActive(true);
        }
    }

    public virtual void DisableHover()
    {
        StopShowing();
        if (hover != null && hover != gameObject)
        {
            hover.SetActive(false);
        }
    }

    private void StopShowing()
    {
        if (showing != null)
        {
            StopCoroutine(showing);
            showing = null;
        }
    }

    protected virtual void OnDisable()
    {
        DisableHover();
    }
}
