/*
 * Abstract base for story missions, each backed by a persisted DAO.Story record in the data field.
 * Subclasses create, accept, cancel and reload that record, and react to StoryEvent triggers in
 * CheckCompleteStory. CheckCompleteStory is where subclasses set _finished and _success, which
 * callers read through IsFinished and IsSuccess. The base AcceptStory and LoadStory both set
 * active, and AcceptStory also advances the accept-order mission, so overrides that skip the base
 * call lose those effects.
 */
using DAO;
using UnityEngine;

public abstract class Story
{
    public DAO.Story data;
    public enum StoryEvent
    {
        GameStart,
        HourlyUpdate,
        VideoEnd,
        EnterHouse,
        VideoPublish,
        VideoHourlyUpdate,
        DailyUpdate
    }
    public bool active = false;

    protected bool _finished = false;
    protected bool _success = false;
    public bool IsFinished
    {
        get
        {
            return _finished;
        }
    }
    public bool IsSuccess
    {
        get
        {
            return _success;
        }
    }
   
    public virtual void AcceptStory()
    {
        active = true;
        Engine.Get().missions.SetProgressByObjective("mis_accept_order", 1);
    }
    public virtual bool IsValidVideo(VideoMaker vm)
    {
        return false;
    }
    public abstract void GenerateFirstTime(DAO.Story_data story_type, float duration);
    public abstract void CreateStory(DAO.Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false);
    public abstract void CancelStory();
    public abstract void UpdateStory();
    public abstract bool CheckCompleteStory(StoryEvent eventTrigger, System.Object refObject, ref bool isSuccess);

    public abstract void SaveStory();
    public virtual void LoadStory(DAO.Story story)
    {
        active = true;
    }
    public abstract string GetBrief();

    public virtual void ShowFriendPopup(UIGenericPopup.delegate_Result OntalkEnded)
    {
        Debug.Log("This story has no ShowFriendPopup IMPLEMENTATION!");

    }

    public float GetReward()
    {
        return YoutuberController.getExperecienceLevelPercent(Game.instance.GetEngine().youtuber.GetLevel(), 15);
    }

    public void AssignStory(long idColab)
    {
        data.Id_colaborator = idColab;
    }
    public abstract string GetAgendaTitle();

    /// <summary>
    /// Folds the three story params into a small value. With a null story val stays 1, giving 1 + 1
    /// % 5 = 2. With params 2, 3 and 4, val is 10, giving 1 + 10 % 5 = 1. With non-negative params
    /// the result lies in 1..5.
    /// </summary>
    public static int GetSimpleRandom(DAO.Story s)
    {
        int val = 1;
        if (s != null)
        {
            val += (int)s.Param1;
            val += (int)s.Param2;
            val += (int)s.Param3;
        }

        return 1 + val % 5;
    }
}
