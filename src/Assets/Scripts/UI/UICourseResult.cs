/*
 * Shows the course a youtuber is currently taking and the skill points it grants, then applies
 * them when accepted. FillData looks up the youtuber by the static yid and his actual course
 * state, turns the state's type into the course record, and shows only the skills that give
 * points. Accepting, by button or cancel input, awards the skills once and saves, sets the
 * youtuber idle and reports completion to the engine before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;

/// <summary>
/// The result of a finished course of the youtuber yid: the course and what each skill gains. Accepting
/// gives the skills to the youtuber, marks the course done and lets him stop studying.
/// </summary>
public class UICourseResult : UIGenericScreen
{
    /// <summary>
    /// Set before the screen opens; FillData reads it on every In.
    /// </summary>
    public static int yid;

    [Header("Course")]
    public Text youtuberName;
    public Text courseName;
    public Image courseIcon;

    [Header("Skills")]
    public Text scriptText;
    public Text interpretText;
    public Text audioText;
    public Text editionText;
    public Text effectsText;

    [Header("Buttons")]
    public Button buttonAccept;

    private YoutuberController youtuber;
    /// <summary>
    /// Kept from FillData for OnButtonAccept to award and save.
    /// </summary>
    private Course_state courseState;
    private Course course;

    void Awake()
    {
        buttonAccept.onClick.AddListener(OnButtonAccept);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnCancel -= OnButtonAccept;
    }

    public override void In(delegate_InFinished callback = null)
    {
        base.In(null);
        FillData();

        if (callback != null)
        {
            callback();
        }

        // Cancel accepts as well, so closing always goes through the award; Out and OnDisable
        // remove the handler so a closed screen stops answering cancel.
        InputEventManager.OnCancel += OnButtonAccept;
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        InputEventManager.OnCancel -= OnButtonAccept;
        base.Out(null);

        if (callback != null)
        {
            callback();
        }
    }

    protected override void FillData()
    {
        youtuber = YoutuberDAO.GetYoutuberController(yid);
        courseState = Engine.Get().courses.GetActualCourseState(yid);
        course = null;
        // With no youtuber or no course state, the texts keep what they last showed and accepting
        // awards nothing.
        if (youtuber == null || courseState == null)
        {
            return;
        }

        // The stored number is cast through int into the enum, so it must match a CourseType
        // value.
        Courses.CourseType type = (Courses.CourseType)(int)courseState.Course_type;
        course = Engine.Get().courses.GetCourse(type);

        youtuberName.text = youtuber.name;
        courseName.text = Engine.Get().courses.GetLocalizedName(type);
        courseIcon.sprite = Engine.Get().courses.GetCourseIcon(type);

        SetSkill(scriptText, course != null ? course.Script : 0);
        SetSkill(interpretText, course != null ? course.Interpret : 0);
        SetSkill(audioText, course != null ? course.Audio : 0);
        SetSkill(editionText, course != null ? course.Edition : 0);
        SetSkill(effectsText, course != null ? course.Effects : 0);
    }

    private void SetSkill(Text text, long points)
    {
        // Zero or negative points hide that skill's line.
        text.gameObject.SetActive(points > 0);
        text.text = "+" + LocaleManager.formatNumber(points);
    }

    public void OnButtonAccept()
    {
        // this == null is Unity's destroyed-object check: a cancel event can reach the handler of
        // a destroyed or hidden screen.
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }

        // Done is set to 1 and saved, so the skills of one course state are awarded only once.
        if (youtuber != null && courseState != null && courseState.Done == 0)
        {
            youtuber.AwardCourseSkills(courseState);
            courseState.Done = 1;
            courseState.Save();
            youtuber.Save();
        }

        if (youtuber != null)
        {
            youtuber.setAction(YoutuberController.YoutuberAction.Idle);
            Engine.Get().OnCourseComplete(yid);
        }

        SoundManager.playSound("click");
        Out();
    }
}
