/*
 * Shows a popup with a title, a description and a live render of a youtuber character; the render
 * arrives asynchronously and is released when the popup closes. Out reports true to the stored
 * result callback and clears it, so each Show gets one report.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UIGenericPopupRival : UIGenericPopup
{
    public Text textTitle;
    public Text textDes;

    public RawImage imagePerson;

    public Animator animator;

    public GameObject content;

    YoutuberController yc;
    /// <summary>
    /// Id of the render texture given by GetPersonRender; Out releases it.
    /// </summary>
    public int renderTextureId;

    float timeToHide;

    public void Show(Data _data)
    {
        // The image stays hidden until the render callback supplies a texture.
        imagePerson.enabled = false;

        yc = _data.youtuber;
        UIController.instance.GetPersonRender(yc, (rt, id) =>
        {
            imagePerson.enabled = true;
            imagePerson.texture = rt;
            renderTextureId = id;
        });
            
        textTitle.text = _data.title;
        textDes.text = _data.des;
        callbackResult = _data.callbackResult;

        // An empty title hides the title's parent container.
        if (string.IsNullOrEmpty(_data.title))
        {
            textTitle.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            textTitle.transform.parent.gameObject.SetActive(true);
        }
        In(null, callbackResult);
    }

    public override void In(delegate_InFinished callback, delegate_Result _callbackResult)
    {        
        base.In(null, callbackResult);
        // The in animation is marked as finished right away, so OnButtonClose works at once.
        OnAnimationInEnded();

        content.SetActive(true);
    }

    public override void Out(delegate_OutFinished callback)
    {
        SoundManager.playSound("people_popup_exit");
        base.Out(callback);

        if (callbackResult != null)
        {
            // Every close reports true.
            callbackResult(true);
        }

        // Cleared so a later close cannot report to the same callback again.
        callbackResult = null;

        gameObject.SetActive(false);

        imagePerson.enabled = false;
        // Frees the character render slot taken in Show.
        RealtimeCharacterGenerator.Instance.Release(renderTextureId);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Callbacks para el ok y cancel
    /// </summary>
    public void OnButtonClose()
    {
        if (!HasINAnimationEnded)
            return;

        Out(null);
    }

    void DelayedOut()
    {
        if (isVisible)
        {
            Out(null);
        }
    }

}
