/*
 * Time screen that plays the UITime animation and the time sound when shown, unless the game is
 * still loading, and stops both when hidden. The Animator is fetched in Awake, so In and Out need
 * it on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITime : UIGenericScreen
{
    public PlayerSoundManager sound;
    private Animator animator;

    public UITime()
    {

    }

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }


    private void Update()
    {
        
    }

    public override void In(UIGenericScreen.delegate_InFinished callback = null)
    {
        base.In();
        if(!Game.instance.loading)
        {
            animator.Play("UITime");
            sound.playSound("time");
        }
        if (callback != null) callback();
    }

    public override void Out(UIGenericScreen.delegate_OutFinished callback = null)
    {
        base.Out();
        animator.StopPlayback();
        sound.stopSound("time");
        if (callback != null) callback();
    }
}
