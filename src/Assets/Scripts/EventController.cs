/*
 * Tracks the player's state at one event: the event and youtuber set by SetEvent, counts of
 * relation actions, new friends, and a single dress-code judgement. SetEvent resets everything
 * through Init. AddDresscodeScore compares the equipped torso, legs and shoes with the event's
 * code and saves the score on the event. The main youtuber also gains experience from a positive
 * score.
 */
using UnityEngine;
using System.Collections.Generic;

// What the player does at the event he is at: how he is dressed, whom he talks to, the friends he makes.
public class EventController
{
    private DAO.Event currentEvent;
    private DAO.Youtuber youtuber;
    private float dresscodeScore;
    /// <summary>
    /// This dictionary is public, and Init replaces it, so outside references to it go stale on
    /// every SetEvent.
    /// </summary>
    public Dictionary<int, int> dictTalks;
    /// <summary>
    /// Counts how many times each friend action has been done at this event.
    /// </summary>
    private Dictionary<FriendData.EFriendActions, int> relationActions;
    /// <summary>
    /// Holds youtuber ids with no duplicates.
    /// </summary>
    private List<int> newFriends;

    /// <summary>
    /// Set before any early return, so the dress code is judged at most once per event.
    /// </summary>
    private bool dresscodeScored;

    public EventController()
    {
        Init();
    }

    public void Init()
    {
        currentEvent = null;
        youtuber = null;
        dresscodeScore = 0;
        dresscodeScored = false;
        dictTalks = new Dictionary<int, int>();
        relationActions = new Dictionary<FriendData.EFriendActions, int>();
        newFriends = new List<int>();
    }

    public void SetEvent(DAO.Event e, DAO.Youtuber _youtuber)
    {
        // Calls Init first so that counts from a previous event do not carry over.
        Init();
        currentEvent = e;
        youtuber = _youtuber;
    }

    public void AddRelationAction(FriendData.EFriendActions action)
    {
        int count;
        // TryGetValue leaves count at 0 for an action not yet seen, so the first call stores 1.
        relationActions.TryGetValue(action, out count);
        relationActions[action] = count + 1;
    }

    public void AddNewFriend(int id_youtuber)
    {
        if (!newFriends.Contains(id_youtuber))
        {
            newFriends.Add(id_youtuber);
        }
    }

    // how well the youtuber's clothes fit the event's dress code, 0 to 100, once per event
    public void AddDresscodeScore()
    {
        // Called again after a first judgement, or with no event set, this does nothing.
        if (currentEvent == null || dresscodeScored)
            return;
        dresscodeScored = true;

        long dresscode = currentEvent.Dresscode;
        long color = currentEvent.Dresscode_color;
        // When the event has neither a code nor a colour, the score stays 0 and nothing is saved.
        if (dresscode <= 0 && color <= 0)
            return;

        // Uses the set youtuber's controller, or the engine's own youtuber when none was set.
        YoutuberController yc = youtuber != null ? YoutuberDAO.GetYoutuberController(youtuber.Id) : Engine.Get().youtuber;
        if (yc == null)
            return;

        // Only these three types count, so each matching piece adds a third.
        CustomizerDAO.ClothType[] judged = { CustomizerDAO.ClothType.torso, CustomizerDAO.ClothType.legs, CustomizerDAO.ClothType.shoes };
        DAO.Cloth_item[] equipped = ClothDAO.GetClothEquipped(yc);
        int matches = 0;
        foreach (CustomizerDAO.ClothType type in judged)
        {
            DAO.Cloth_item item = System.Array.Find(equipped, c => c != null && c.Type == (long)type);
            if (item == null)
                continue;

            // A piece passes the code check when the event has no code, the codes are equal, or
            // the piece is Arco_iris.
            bool codeOk = dresscode <= 0 || item.Dresscode == dresscode || item.Dresscode == (long)EventDAO.DressCode.Arco_iris;
            // The colour passes when the event has none, asks for versatil, or matches the piece.
            bool colorOk = color <= 0 || color == (long)EventDAO.DressCodeColor.versatil || item.Dresscode_color == color;
            if (codeOk && colorOk)
            {
                matches++;
            }
        }

        // Uses float maths. For example, 2 matches out of 3 give 100 * 2 / 3 = 66.67.
        dresscodeScore = 100f * matches / judged.Length;
        currentEvent.Dress_score = dresscodeScore;
        currentEvent.Save();

        if (dresscodeScore > 0 && yc == Engine.Get().youtuber)
        {
            // Score / 20 cast to long gives 0 to 5. For example, 66.67 gives 3 and 100 gives 5.
            long exp = YoutuberController.getExperecienceLevelPercent(yc.GetLevel(), (long)(dresscodeScore / 20f));
            yc.AddMainExp(exp);
        }
    }
}
