/*
 * Offers study actions from the bookshelf: a paid-nothing study job taken out through the door,
 * studying at home for the next exam, or continuing the active course. ClickedObject looks up the
 * study job and stores it in studyJob, and OnActionClicked reads it back, so a click must come
 * before the choice. Each option queues an OrderQueue on the first player. SetBookToPlayer and
 * RestoreBook move the book between shelf and hand.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bookshelf: the player goes out to study (a study job, by the door), studies at home for the next exam or
/// follows the course he is doing. While he studies he holds its book (CharacterAnimationEventsHandler).
/// </summary>
public class TShelvesBooks : TActionObject
{
    [Header("Shelves books")]
    public GameObject book;

    HandHeld bookHeld;

    const int ACTION_STUDY_OUT = 0;
    const int ACTION_STUDY_HOME = 1;
    const int ACTION_COURSE = 2;

    /// <summary>
    /// Cached by ClickedObject for OnActionClicked; it may be null when no study job matches.
    /// </summary>
    DAO.Jobs_data studyJob;

    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("books");
    }

    public override void ClickedObject(Vector3 world)
    {
        if (!Engine.Get().IsSelectedYoutuberInteractable())
        {
            return;
        }

        base.ClickedObject(world);
        if (!canDoClick)
        {
            return;
        }

        Engine engine = Engine.Get();
        PlayerStateManager player = Game.instance.player[0];
        bool tutorial = engine.tutorial.istutorialActive;
        List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();

        studyJob = GetStudyJob();
        // During the tutorial the study-out entry only appears while the Estudiar objective is
        // active.
        if (studyJob != null && (!tutorial || engine.tutorial.IsActiveObjective(TutorialState.EObjective.Estudiar)))
        {
            // The entry is passed false while a job or exam order is already queued or a party is
            // on.
            bool goingOut = player.IsOrderEnqueued(EOrderActions.OA_Job) || player.IsOrderEnqueued(EOrderActions.OA_GoExam) || Game.instance.isParty;
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(studyJob.Key), ACTION_STUDY_OUT, !goingOut));
        }

        // Home study needs a next exam and is not offered in the tutorial.
        if (!tutorial && ExamDAO.GetNext() != null)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Study.ToString()), ACTION_STUDY_HOME, !isBeingUsed && !player.IsOrderEnqueued(EOrderActions.OA_Study)));
        }

        // A course entry needs an active course that is not pending for this youtuber.
        if (!tutorial && engine.courses.GetIsCourseActive(player.youtuberID) && !engine.courses.GetIsCoursePending(player.youtuberID))
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Course.ToString()), ACTION_COURSE, !isBeingUsed && !player.IsOrderEnqueued(EOrderActions.OA_Course)));
        }

        UISpawner.CreateMenu(world, items.ToArray(), OnActionClicked, this);
    }

    // The study of the channel and house: a job that pays nothing
    DAO.Jobs_data GetStudyJob()
    {
        // The filter keeps non-work jobs of any channel (-1) or the current one, unlocked in this
        // or an earlier house; the first match is taken.
        int house = Engine.Get().current_house;
        int channel = (int)Engine.GetChannelType();
        DAO.Jobs_datas jobs = new DAO.Jobs_datas();
        jobs.FillData(w => w.Is_work == 0 && (w.Channel == -1 || w.Channel == channel) && w.House <= house, null, 1);
        return jobs.Count > 0 ? jobs[0] : null;
    }

    private void OnActionClicked(int index)
    {
        NotClickedObject();
        if (index == -1)
        {
            return;
        }

        PlayerStateManager player = Game.instance.player[0];
        if (index == ACTION_STUDY_OUT)
        {
            // The study job is done away from home, so the order targets the door; without a door
            // nothing is queued.
            TDoor door = Game.instance.tObjects.Find(o => o is TDoor) as TDoor;
            if (door == null || studyJob == null)
            {
                return;
            }
            OrderQueue oq = new OrderQueue(EOrderActions.OA_Job, player, door);
            oq.jobData = new OrderQueue.JobData();
            // The job's hours become days: 12 hours gives 0.5.
            oq.jobData.remaining = studyJob.Hours / 24.0f;
            oq.jobData.work = studyJob;
            player.EnqueueAction(oq);
        }
        else if (index == ACTION_STUDY_HOME)
        {
            player.EnqueueAction(new OrderQueue(EOrderActions.OA_Study, player, this));
        }
        else if (index == ACTION_COURSE)
        {
            // With no course state there is nothing to continue and no order is queued.
            DAO.Course_state state = Engine.Get().courses.GetActualCourseState(player.youtuberID);
            if (state == null)
            {
                return;
            }
            // The course is set on the youtuber before the order is queued so the course action
            // knows which course it is.
            player.youtuber.SetFutureCourse(Engine.Get().courses.GetCourse((Courses.CourseType)state.Course_type));
            player.EnqueueAction(new OrderQueue(EOrderActions.OA_Course, player, this));
        }
    }

    /// <summary>
    /// The player takes the book of the shelf
    /// </summary>
    public void SetBookToPlayer(PlayerStateManager player)
    {
        bookHeld.Take(book, player, false);
    }

    /// <summary>
    /// The book goes back to the shelf
    /// </summary>
    public void RestoreBook()
    {
        bookHeld.Leave(book);
    }
}
