/*
 * Controls a top panel that slides in while a UIVideoCardsGame or UIVideoCreativity screen is
 * open. Screen in/out events only set a desired-visibility flag. Update compares that flag with
 * the Animator state and fires "in" or "out" triggers, clearing every text and bar just before
 * sliding in. Score update events write the absolute score at once. A coroutine then fills five
 * per-category bars and texts, optionally after a delay. Other members light step markers up to a
 * given index and play Good/Bad animations on paired score boxes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPanelTopPasosVideo : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened panel is the one reachable through this
    /// field.
    /// </summary>
    public static UIPanelTopPasosVideo instance = null;
    public Animator animator;
    public GameObject[] stepsDoneGo;
    public GameObject[] stepsCurrentGo;
    public Color current_step_color, step_done_color, dark_text_color, light_text_color;
    public Text[] step_titles;
    public Text[] name_titles;
    public Sprite spriteVlog, spriteInterview;
    public Image[] scoreBars;
    public Text previewScore;
    /// <summary>
    /// Starts at -1 so the first SetStep call with any index from zero up is not skipped by the
    /// equality check.
    /// </summary>
    private int currentStep = -1;
    /// <summary>
    /// Desired visibility. Update keeps driving the animator toward it rather than changing it
    /// directly.
    /// </summary>
    private bool visibleASAP;
    private bool aleraonsASAP;
    public Text Title, GreenScore, OrangeScore, MagentaScore, BrownScore, BlueScore, TotalScore, RenderPoints;
    public GameObject[] animGreenBoxes, animOrangeBoxes, animBrownBoxes, animPurpleBoxes;


    VideoMaker videoMaker;
    void Awake()
    {
        instance = this;
    }
    public void OnEnable()
    {
        // Bars are reset on every enable so fills from a previous video are not shown.
        scoreBars[0].fillAmount = 0;
        scoreBars[1].fillAmount = 0;
        scoreBars[2].fillAmount = 0;
        scoreBars[3].fillAmount = 0;
        scoreBars[4].fillAmount = 0;

        ShouldBeVisible(false);
        Game.eventLoadingCompleted += Game_eventLoadingCompleted;
        EventMessagingManager.AddListener<EventScreen_IN>(OnScreenIN);
        EventMessagingManager.AddListener<EventScreen_OUT>(OnScreenOUT);
        EventMessagingManager.AddListener<EventVideoScoreUpdate>(UpdateScoreBar);
    }
    public void OnDisable()
    {
        EventMessagingManager.RemoveListener<EventScreen_IN>(OnScreenIN);
        EventMessagingManager.RemoveListener<EventScreen_OUT>(OnScreenOUT);
        EventMessagingManager.RemoveListener<EventVideoScoreUpdate>(UpdateScoreBar);
    }
    /// <summary>
    /// After loading, the panel is hidden without animating. Both triggers are reset so a queued
    /// one cannot fire. Play with normalized time 1 jumps to the end of panel_top_out.
    /// </summary>
    void Game_eventLoadingCompleted()
    {
        visibleASAP = false;
        if (animator != null)
        {
            animator.ResetTrigger("in");
            animator.ResetTrigger("out");
            animator.Play("panel_top_out", 0, 1);
        }
    }
    /// <summary>
    /// Only the two video-making screen types toggle the panel; every other screen is ignored.
    /// </summary>
    void OnScreenIN(EventScreen_IN inEvent)
    {
        if (inEvent != null && inEvent.screen != null)
        {
            if (inEvent.screen is UIVideoCardsGame || inEvent.screen is UIVideoCreativity)
            {
                ShouldBeVisible(true);
            }
        }
    }
    void OnScreenOUT(EventScreen_OUT outEvent)
    {
        if (outEvent != null && outEvent.screen != null)
        {
            if (outEvent.screen is UIVideoCardsGame || outEvent.screen is UIVideoCreativity)
            {
                ShouldBeVisible(false);
            }
        }
    }
    /// <summary>
    /// The absolute score is written at once, while the per-category values wait for the coroutine.
    /// A negative render_points leaves the previous render text unchanged.
    /// </summary>
    void UpdateScoreBar(EventVideoScoreUpdate ev)
    {
        previewScore.text = LocaleManager.formatNumber(ev.absolute_score, 0);
        Title.text = LocaleManager.getLiteral("_acumulated");
        StartCoroutine(DelayRefreshText(ev));
        TotalScore.text = LocaleManager.formatNumber(ev.absolute_score, 0);
        if (ev.render_points >= 0)
            RenderPoints.text = LocaleManager.formatNumber(ev.render_points, 0) + "/" + LocaleManager.formatNumber(ev.render_points_total, 0);
    }
    IEnumerator DelayRefreshText(EventVideoScoreUpdate ev)
    {
        // When the flag is set, the bars and category texts change 2.2 seconds after the event
        // arrives.
        if (ev.waitTimeBeforeShow == true)
            yield return new WaitForSeconds(2.2f);

        float total_score = ev.acting_target + ev.audio_target + ev.recording_target + ev.script_target + ev.edit_target;
        float new_total_score = ev.acting + ev.audio + ev.recording + ev.script + ev.edit;
        if (new_total_score > total_score) total_score = new_total_score;

        // Each percent is the value divided by its target, clamped to 0..1. A target of zero or
        // below leaves 0 and avoids dividing by zero. For example, script 30 with target 40 gives
        // 0.75, and 50 with target 40 clamps to 1.
        float script_percent = 0.0f, audio_percent = 0.0f, recording_percent = 0.0f, acting_percent = 0.0f, edit_percent = 0.0f;

        if (ev.script_target > 0)
            script_percent = Mathf.Clamp01((float)ev.script / (float)ev.script_target);
        if (ev.audio_target > 0)
            audio_percent = Mathf.Clamp01((float)ev.audio / (float)ev.audio_target);
        if (ev.recording_target > 0)
            recording_percent = Mathf.Clamp01((float)ev.recording / (float)ev.recording_target);
        if (ev.acting_target > 0)
            acting_percent = Mathf.Clamp01((float)ev.acting / (float)ev.acting_target);
        if (ev.edit_target > 0)
            edit_percent = Mathf.Clamp01((float)ev.edit / (float)ev.edit_target);

        // Bar order is script, audio, recording, acting, edit.
        scoreBars[0].fillAmount = script_percent;
        scoreBars[1].fillAmount = audio_percent;
        scoreBars[2].fillAmount = recording_percent;
        scoreBars[3].fillAmount = acting_percent;
        scoreBars[4].fillAmount = edit_percent;

        // Text mapping: Green is script, Magenta is audio, Brown is recording, Orange is acting,
        // Blue is edit.
        GreenScore.text = LocaleManager.formatNumber(ev.script) + "/" + LocaleManager.formatNumber(ev.script_target);
        MagentaScore.text = LocaleManager.formatNumber(ev.audio) + "/" + LocaleManager.formatNumber(ev.audio_target);
        BrownScore.text = LocaleManager.formatNumber(ev.recording) + "/" + LocaleManager.formatNumber(ev.recording_target);
        OrangeScore.text = LocaleManager.formatNumber(ev.acting) + "/" + LocaleManager.formatNumber(ev.acting_target);
        BlueScore.text = LocaleManager.formatNumber(ev.edit) + "/" + LocaleManager.formatNumber(ev.edit_target);
    }
    void Update()
    {
        // The panel does nothing while the light game instance is missing or still loading.
        if (Game.instanceLight == null || Game.instanceLight.loading)
        {
            return;
        }

        AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);

        if (visibleASAP)
        {
            // This runs every frame the animator is neither in panel_top_in nor transitioning, so
            // the trigger keeps being set until the transition starts. Texts and bars are cleared
            // first so the panel slides in empty until the next score event.
            if (!currentStateInfo.IsName("panel_top_in") && !animator.IsInTransition(0))
            {
                previewScore.text = string.Empty;
                GreenScore.text = string.Empty;
                MagentaScore.text = string.Empty;
                BrownScore.text = string.Empty;
                OrangeScore.text = string.Empty;
                BlueScore.text = string.Empty;
                TotalScore.text = string.Empty;
                RenderPoints.text = string.Empty;
                scoreBars[0].fillAmount = 0;
                scoreBars[1].fillAmount = 0;
                scoreBars[2].fillAmount = 0;
                scoreBars[3].fillAmount = 0;
                scoreBars[4].fillAmount = 0;
                animator.SetTrigger("in");
            }
        }
        else
        {
            // The same reconciliation applies toward the hidden state, firing "out" until
            // panel_top_out is reached or a transition begins.
            if (!currentStateInfo.IsName("panel_top_out") && !animator.IsInTransition(0))
            {
                animator.SetTrigger("out");
            }
        }
    }
    /// <summary>
    /// Repeated calls with the same step do nothing. Titles up to and including the step are lit.
    /// Earlier steps show the done marker, and the step itself shows the current marker. For
    /// example, step 2 with four titles marks 0 and 1 done and 2 current, with titles 0–2 light and
    /// 3 dark. stepsDoneGo, stepsCurrentGo and name_titles must be at least as long as step_titles.
    /// </summary>
    void SetStep(int _current_step)
    {
        if (currentStep == _current_step)
        {
            return;
        }

        currentStep = _current_step;

        for (int i = 0; i < step_titles.Length; i++)
        {
            if (i <= currentStep)
            {
                step_titles[i].color = light_text_color;
                name_titles[i].color = light_text_color;
            }
            else
            {
                step_titles[i].color = dark_text_color;
                name_titles[i].color = dark_text_color;
            }
            if (i < currentStep)
            {
                stepsDoneGo[i].SetActive(true);
                stepsCurrentGo[i].SetActive(false);
            }
            else if (i == currentStep)
            {
                stepsDoneGo[i].SetActive(false);
                stepsCurrentGo[i].SetActive(true);
            }
            else
            {
                stepsDoneGo[i].SetActive(false);
                stepsCurrentGo[i].SetActive(false);
            }
        }

        UpdateData();
    }
    public void UpdateData()
    {
        if (Game.instance.loading)
        {
            return;
        }
    }
    /// <summary>
    /// Acts only on a real change. Becoming visible also calls UpdateData.
    /// </summary>
    void ShouldBeVisible(bool value)
    {
        if (visibleASAP == value)
        {
            return;
        }
        visibleASAP = value;
        if (visibleASAP)
        {
            UpdateData();
        }
    }
    void ShouldHaveAlerons(bool value)
    {
        if (aleraonsASAP == value)
        {
            return;
        }
        aleraonsASAP = value;
    }
    public void OnAleronsSpreadComplete()
    {

    }
    public void OnAleronsShrinkComplete()
    {

    }

    public void OnMenuShowComplete()
    {

    }

    public void OnMenuHideComplete()
    {

    }

    public GameObject Background, panel;

    public void Fill(VideoMaker videoMaker)
    {
        if (videoMaker.videoType == VideoMaker.VideoType.Vlog)
        {
        }
        else if (videoMaker.videoType == VideoMaker.VideoType.Interview)
        {
        }
        else if (videoMaker is VideoMakerGaming && ((VideoMakerGaming)videoMaker).game != null)
        {
        }
        else if (videoMaker is VideoMakerMusic)
        {
            if (((VideoMakerMusic)videoMaker).song != null)
            {
            }
            else if (videoMaker.videoType == VideoMaker.VideoType.Music_Lessons)
            {
                int index = (int)((VideoMakerMusic)videoMaker).instrument.Instrument_family;
            }
        }
        else if (videoMaker is VideoMakerCocina)
        {
            if (((VideoMakerCocina)videoMaker).receta != null)
            {
            }
            else if (videoMaker.videoType == VideoMaker.VideoType.RepasandoTecnica)
            {
                DAO.Cocina_utensilio_data utensil = ((VideoMakerCocina)videoMaker).utensilio1;

                if (utensil == null)
                    utensil = ((VideoMakerCocina)videoMaker).utensilio2;
            }
        }
    }
    /// <summary>
    /// A value of zero plays nothing. A positive value triggers "Good" and a negative one "Bad". i
    /// picks the colour pair: 0 green, 1 orange, 2 brown, 3 purple. Any other i does nothing. Each
    /// array needs two entries that carry an Animator.
    /// </summary>
    public void AnimBubbleBox(long i, long value)
    {
        if (value == 0)
            return;

        string animName = string.Empty;
        if (value > 0)
            animName = "Good";
        else
            animName = "Bad";

        switch (i)
        {
            case 0:
                animGreenBoxes[0].GetComponent<Animator>().SetTrigger(animName);
                animGreenBoxes[1].GetComponent<Animator>().SetTrigger(animName);
                break;
            case 1:
                animOrangeBoxes[0].GetComponent<Animator>().SetTrigger(animName);
                animOrangeBoxes[1].GetComponent<Animator>().SetTrigger(animName);
                break;
            case 2:
                animBrownBoxes[0].GetComponent<Animator>().SetTrigger(animName);
                animBrownBoxes[1].GetComponent<Animator>().SetTrigger(animName);
                break;
            case 3:
                animPurpleBoxes[0].GetComponent<Animator>().SetTrigger(animName);
                animPurpleBoxes[1].GetComponent<Animator>().SetTrigger(animName);
                break;
        }
    }
}
