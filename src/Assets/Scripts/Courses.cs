using System.Collections.Generic;
using DAO;
using UnityEngine;

/// <summary>
/// The courses the youtubers of the house take. A youtuber enrolls in a course (a Course_state with Done 0),
/// studies it at the bookshelf until its progress is full (then the course is pending: its result waits to be
/// seen) and gets its skills when the result is accepted (Done 1).
/// Course_state has no youtuber field: the youtuber is kept in its Id (youtuber * ID_FACTOR + type + 1).
/// </summary>
public class Courses
{
    public enum CourseType
    {
        None = -1,
        Guion = 0,
        Interpretacion = 1,
        Sonido = 2,
        Edicion = 3,
        Efectos = 4,
        Completo = 5,
        TechPc_bas = 6,
        TechPc_med = 7,
        TechPc_adv = 8,
        CrearReceta_bas = 9,
        Gastronomia_Pastalovers = 10,
        Gastronomia_PasionCupcake = 11,
        Gastronomia_Healthies = 12,
        Gastronomia_Molecular = 13,
    }

    const long ID_FACTOR = 1000;
    public const float DAYS_PER_COURSE = 2f;
    const string KEY_PROGRESS = "course_progress_";

    // youtuber the courses screen is open for
    public int youtuberCourse = -1;

    Dictionary<long, float> progress = new Dictionary<long, float>();

    public void Init()
    {
        youtuberCourse = -1;
        progress.Clear();

        long savegame = Engine.GetSavegame();
        Rows<Player_data> rows = new Rows<Player_data>();
        rows.FillData(o => o.Id_savegame == savegame && o.Key_field != null && o.Key_field.StartsWith(KEY_PROGRESS));
        foreach (Player_data row in rows)
        {
            long yid;
            float p;
            if (long.TryParse(row.Key_field.Substring(KEY_PROGRESS.Length), out yid)
                && float.TryParse(row.Value_field, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out p))
            {
                progress[yid] = p;
            }
        }
    }

    // After a load: the progress of the courses that are no longer taken is forgotten
    public void ReUpdate()
    {
        foreach (long yid in new List<long>(progress.Keys))
        {
            if (GetActualCourseState(yid) == null)
            {
                progress.Remove(yid);
            }
        }
    }

    public void Save()
    {
        long savegame = Engine.GetSavegame();
        Rows<Player_data> rows = new Rows<Player_data>();
        rows.FillData(o => o.Id_savegame == savegame && o.Key_field != null && o.Key_field.StartsWith(KEY_PROGRESS));
        foreach (Player_data row in rows)
        {
            row.Delete();
        }

        foreach (KeyValuePair<long, float> p in progress)
        {
            Player_data row = new Player_data();
            row.Id_savegame = savegame;
            row.Key_field = KEY_PROGRESS + p.Key;
            row.Value_field = p.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            row.Save();
        }
    }

    static long YoutuberOf(Course_state state)
    {
        return state.Id / ID_FACTOR;
    }

    public List<Course_state> GetCourseStatesForYoutuber(long yid)
    {
        return Database.Select<Course_state>(o => YoutuberOf(o) == yid);
    }

    // The course the youtuber is taking (or whose result waits), null if none
    public Course_state GetActualCourseState(long yid)
    {
        return GetCourseStatesForYoutuber(yid).Find(o => o.Done == 0);
    }

    public bool GetIsCourseActive(long yid)
    {
        return GetActualCourseState(yid) != null;
    }

    public bool IsCourseActive(long yid)
    {
        return GetIsCourseActive(yid);
    }

    // Studied to the end: its result waits to be seen
    public bool GetIsCoursePending(long yid)
    {
        return GetIsCourseActive(yid) && GetActualProgress(yid) >= 1f;
    }

    public float GetActualProgress(long yid)
    {
        float p;
        progress.TryGetValue(yid, out p);
        return Mathf.Clamp01(p);
    }

    public bool HasCourse(CourseType type, long yid)
    {
        return GetCourseStatesForYoutuber(yid).Exists(o => o.Course_type == (long)type && o.Done == 1);
    }

    public Course GetCourse(CourseType type)
    {
        return Database.Select<Course>(o => o.Type == (long)type).Find(o => true);
    }

    public Course GetRandomCourse()
    {
        List<Course> all = Database.Select<Course>(null);
        return all.Count > 0 ? all[Random.Range(0, all.Count)] : null;
    }

    // The best recipe course the youtuber has (CourseType.None if none)
    public int GetBestRecetaCourseCompleted(long yid)
    {
        int best = (int)CourseType.None;
        foreach (Course_state state in GetCourseStatesForYoutuber(yid))
        {
            if (state.Done == 1 && state.Course_type >= (long)CourseType.CrearReceta_bas && state.Course_type > best)
            {
                best = (int)state.Course_type;
            }
        }
        return best;
    }

    public string GetLocalizedName(CourseType type)
    {
        return LocaleManager.getLiteral("course_" + type.ToString().ToLower());
    }

    public Sprite GetCourseIcon(CourseType type)
    {
        return Resources.Load<Sprite>("Courses/" + type.ToString());
    }

    // The youtuber of the courses screen enrolls in a course and pays it
    public bool BuyCourse(CourseType type)
    {
        long yid = youtuberCourse >= 0 ? youtuberCourse : Engine.Get().youtuber.GetID();
        Course course = GetCourse(type);
        if (course == null || GetIsCourseActive(yid) || HasCourse(type, yid))
            return false;

        if (!Engine.Get().PurchaseCourse(course))
        {
            UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_money_desc"));
            return false;
        }

        Enroll(yid, type);
        return true;
    }

    Course_state Enroll(long yid, CourseType type)
    {
        Course_state state = new Course_state();
        state.Id = yid * ID_FACTOR + (long)type + 1;
        state.Course_type = (long)type;
        state.Done = 0;
        state.Save();

        progress[yid] = 0f;
        return state;
    }

    // A youtuber sits down to study the course he was sent to
    public void StartCourse(Course course)
    {
        if (course == null)
            return;

        long yid = -1;
        foreach (YoutuberController yc in Engine.Get().collaborators.Get())
        {
            if (yc.futureCourse == course)
            {
                yid = yc.GetID();
                break;
            }
        }
        if (yid < 0)
        {
            yid = youtuberCourse >= 0 ? youtuberCourse : Engine.Get().youtuber.GetID();
        }

        Course_state state = GetActualCourseState(yid);
        if (state == null)
        {
            Enroll(yid, (CourseType)(int)course.Type);
        }
        else if (!progress.ContainsKey(yid))
        {
            progress[yid] = 0f;
        }
    }

    // Study time of a youtuber; true the moment the course is finished
    public bool Update(float delta_time, float current_needs, long yid)
    {
        if (GetActualCourseState(yid) == null)
            return false;

        float p;
        progress.TryGetValue(yid, out p);
        if (p >= 1f)
            return false;

        // tired or hungry, he learns slower
        float speed = current_needs >= 50f ? 1f : 0.5f;
        p += delta_time * speed / DAYS_PER_COURSE;
        progress[yid] = p;

        return p >= 1f;
    }
}
