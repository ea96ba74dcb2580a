using UnityEngine;
using DAO;

// The school exams of the first house: one a month, its mark from what the player studied. An exam still to do has Mark -1.
public class ExamDAO
{
    private const float days_between_exams = 30f;
    private const float exam_hour = 9f / 24f;
    private const float fail_mark = 4f;
    private const float max_mark = 10f;

    // the next exam, the one the study hours go to
    private static Exam next = null;

    public static void Init()
    {
        next = null;
        Rows<Exam> exams = new Rows<Exam>();
        exams.FillData(o => o.Mark < 0, (a, b) => a.Day.CompareTo(b.Day), 1);
        if (exams.Count > 0)
        {
            next = exams[0];
        }
    }

    // there are exams while the player lives in his parents' house
    private static bool AtSchool()
    {
        Engine engine = Engine.Get();
        return engine != null && engine.current_house == 0;
    }

    public static Exam GetNext()
    {
        return AtSchool() ? next : null;
    }

    public static void Save()
    {
        if (next != null)
        {
            next.Save();
        }
    }

    public static void ScheduleNewExam(Engine engine, float from_day)
    {
        if (engine == null || engine.current_house != 0)
            return;

        Exam exam = new Exam();
        exam.Day = Mathf.Floor(from_day) + days_between_exams + exam_hour;
        exam.Mark = -1;
        exam.Hours_study_week = 0;
        exam.Times_study_week = 0;
        exam.Times_study_month = 0;
        exam.Mom_appeared = 0;
        exam.Mom_appeared_after = 0;
        exam.Save();
        next = exam;
    }

    // the mark the study so far gives; the real one may be a point up or down
    public static float GetMark(Exam exam, bool estimated)
    {
        if (exam == null)
            return 0;

        float mark = exam.Times_study_month + exam.Hours_study_week / 10f;
        if (!estimated)
        {
            mark += Random.Range(-1, 2);
        }
        return Mathf.Clamp(Mathf.Round(mark), 0f, max_mark);
    }

    // Studying counts while the next exam is still ahead.
    public static bool CanStudy(float day)
    {
        Exam next = GetNext();
        return next != null && next.Day > day;
    }

    private static Exam LastDone()
    {
        Rows<Exam> exams = new Rows<Exam>();
        exams.FillData(o => o.Mark >= 0, (a, b) => b.Day.CompareTo(a.Day), 1);
        return exams.Count > 0 ? exams[0] : null;
    }

    public static Exam GetLastExamDone()
    {
        return LastDone();
    }

    public static Exam GetLastExamWithMark()
    {
        return LastDone();
    }

    // exams failed in a row
    public static long GetNumberOfExamsFailed()
    {
        Engine engine = Engine.Get();
        return engine != null && engine.savegameData != null ? engine.savegameData.Failed_exams : 0;
    }

    // the exam is marked (a missed one gets a 0) and the next one is set
    public static void ExamFinished(bool attended)
    {
        Exam exam = next;
        if (exam == null)
            return;

        float mark = attended ? GetMark(exam, false) : 0f;
        exam.Mark = mark;
        exam.Save();
        next = null;

        Engine engine = Engine.Get();
        if (engine != null && engine.savegameData != null)
        {
            if (mark <= fail_mark)
                engine.savegameData.Failed_exams++;
            else
                engine.savegameData.Failed_exams = 0;
            engine.savegameData.Save();
        }

        if (UIController.instance != null)
        {
            UIController.instance.ShowPopupMark((int)mark);
        }

        ScheduleNewExam(engine, exam.Day);
    }

    // each hour: Mom comes the day before an exam and after it; an exam not gone to is a 0
    public static void Update(float current_day)
    {
        if (!AtSchool())
            return;

        Engine engine = Engine.Get();
        bool momAtHome = engine != null && engine.unexpectedIntruders != null && Loader.ActualScene == Loader.Escenario.Casa1;

        if (next != null)
        {
            if (current_day > next.Day + 1f)
            {
                ExamFinished(false);
            }
            else if (next.Mom_appeared == 0 && current_day >= next.Day - 1f && current_day < next.Day && momAtHome)
            {
                next.Mom_appeared = 1;
                next.Save();
                engine.unexpectedIntruders.MakeMomAppearence(AI_Mom.WhatToDo.BEFORE_EXAM);
            }
        }

        // on the exam's day the player can go to it by the door
        if (Game.instance != null && Game.instance.player != null && Game.instance.player.Length > 0 && Game.instance.player[0] != null)
        {
            Game.instance.player[0].canGoToExam = next != null && current_day >= Mathf.Floor(next.Day);
        }

        Exam done = LastDone();
        if (done != null && done.Mom_appeared_after == 0 && momAtHome)
        {
            done.Mom_appeared_after = 1;
            done.Save();
            engine.unexpectedIntruders.MakeMomAppearence(AI_Mom.WhatToDo.AFTER_EXAM);
        }
    }
}
