using UnityEngine;

/// <summary>
/// A small mission an NPC of an event gives the player (the black market seller: bring him a console or a game).
/// The NPC keeps it while it lasts; it is complete when its goal is reached.
/// </summary>
public class EventMiniGameController
{
    public PlayerTalkState.ETalkSubject subject;
    public int goal;
    public int progress;

    // the mark over the NPC while the mission goes on
    public GameObject marker;

    public EventMiniGameController(PlayerTalkState.ETalkSubject _subject, int _goal)
    {
        subject = _subject;
        goal = _goal;
        progress = 0;
    }

    public void AddProgress(int amount = 1)
    {
        progress = Mathf.Min(goal, progress + amount);
    }

    public bool IsComplete()
    {
        return progress >= goal;
    }

    public void DestroyController()
    {
        if (marker != null)
        {
            Object.Destroy(marker);
        }
        marker = null;
    }
}
