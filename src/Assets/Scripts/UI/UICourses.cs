/*
 * Builds one row per course record from the hidden originalCourse template, showing its name, its
 * price, the fixed course length and a Buy button. Buy is disabled for courses the target youtuber
 * already has; the target is Courses.youtuberCourse, or the engine's youtuber when that value is
 * negative. A successful purchase plays a sound and closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;

/// <summary>
/// The courses screen (EPopup.Courses): the courses with their price and length; Buy enrolls the youtuber the screen
/// was opened for (Courses.youtuberCourse) and pays it.
/// </summary>
public class UICourses : UIClosableScreen
{
    public GameObject originalCourse;
    public Transform trCourses;
    public Button closeButton;

    void Awake()
    {
        originalCourse.SetActive(false);
        closeButton.onClick.AddListener(ButtonClose);
    }

    protected override void FillData()
    {
        Courses courses = Engine.Get().courses;
        // A negative youtuberCourse falls back to the engine's own youtuber.
        long yid = courses.youtuberCourse >= 0 ? courses.youtuberCourse : Engine.Get().youtuber.GetID();
        foreach (Course c in Database.Select<Course>(null))
        {
            Courses.CourseType type = (Courses.CourseType)(int)c.Type;
            GameObject row = Instantiate(originalCourse, Vector3.zero, Quaternion.identity);
            row.transform.SetParent(trCourses, false);
            row.name = type.ToString();
            row.SetActive(true);
            row.transform.Find("Name").GetComponent<Text>().text = courses.GetLocalizedName(type);
            row.transform.Find("Price").GetComponent<Text>().text = LocaleManager.formatMoney(c.Price);
            row.transform.Find("Length").GetComponent<Text>().text = LocaleManager.formatTimeLeft(Courses.DAYS_PER_COURSE);
            Button buy = row.transform.Find("Buy").GetComponent<Button>();
            buy.interactable = !courses.HasCourse(type, yid);
            // type is declared inside the loop, so each listener keeps its own course.
            buy.onClick.AddListener(() => OnButtonBuy(type));
        }
    }

    void OnButtonBuy(Courses.CourseType type)
    {
        // The screen stays open when BuyCourse returns false.
        if (Engine.Get().courses.BuyCourse(type))
        {
            SoundManager.playSound("tienda_comprar");
            Out();
        }
    }

    public override void ButtonClose()
    {
        // While the gamepad is inside a nested panel or a text field, cancel is left to that item.
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        Out();
    }
}
