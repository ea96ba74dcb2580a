/*
 * Info popup. Data.title is a key suffix, and both the title and the description are localized
 * from "info_title_" and "info_desc_" plus that key. A character portrait is rendered
 * asynchronously into the RawImage. Out releases the render texture by its id and leaves
 * deactivation to OnAnimationOutEnded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGenericPopupInfo : UIGenericPopup {

    public Text textTitle;
    public Text textDes;
    public RawImage imagePerson;
    public Animator animator;

    public enum InfoKeyPoint
    {
        Shop,
        Creativity,
        Work,
        MiniGame,
        EditorVideo,
        Fridge,
        Closet,
        State,
        ChannelInfo,
        ChannelArchives,
        ChannelPopular,
        Events,
        Exam,
        Course,
        Options,
        InfoPC,
    }


    int renderTextureId;
    private float timeToHide;
    public void Show(Data _data)
    {
        // The image stays hidden until the render callback supplies the texture and its id.
        imagePerson.enabled = false;
        UIController.instance.GetPersonRender(Narrativa.GetOldMeController(), delegate(RenderTexture rt, int id)
        {
            imagePerson.enabled = true;
            imagePerson.texture = rt;
            renderTextureId = id;
        });
        textTitle.text = LocaleManager.getLiteral("info_title_" + _data.title);
        textDes.text = LocaleManager.getLiteral("info_desc_" + _data.title);
        In(null, null);
    }
    public override void In(delegate_InFinished callback, delegate_Result _callbackResult)
    {
        base.In(null, null);
        animator.Play("in", 0, 0);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

	public override void Out(delegate_OutFinished callback = null)
	{
        SoundManager.playSound("people_popup_exit", 0.0f);
        base.Out();
        animator.Play("out", 0, 0);
        imagePerson.enabled = false;
        // If Out runs before the render callback has fired, renderTextureId still holds its
        // earlier value (0 on first use).
        RealtimeCharacterGenerator.Instance.Release(renderTextureId);

    }

    public void OnButtonClose()
    {
        if (!HasINAnimationEnded)
            return;
        Out();
    }

    void DelayedOut()
    {
        if (isVisible)
            Out();
    }
}
