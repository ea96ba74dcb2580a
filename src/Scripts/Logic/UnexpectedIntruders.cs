/*
 * Tracks one visitor at a time. Update can roll a random friend visit, and the Make…Appearence
 * methods ask for Mom, the technician or the arrow. Every path goes through Appear, which records
 * the visitor, marks it as being generated and asks Game to place it when the house is loaded. The
 * Reset methods clear the state only when their visitor is the current one, and the technician and
 * arrow resets also rearm their one-time flags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Who comes into the house without being asked: Mom, the technician who repairs the computer, the arrow (an easter
/// egg) or a friend who drops by. currentIntruder is the youtuber who comes, or one of the IntruderType codes.
/// The engine decides who comes; Game puts him in the scene (SetUpIntruderAsync).
/// </summary>
public class UnexpectedIntruders
{
    public static class IntruderType
    {
        public const int None = -1;
        public const int Nothing = 200;
        public const int Mom = 201;
        public const int Technician = 202;
        public const int Arrow = 203;
        public const int HigherPay = 204;
    }

    /// <summary>
    /// Chance per Update call: Random.value above 0.01 ends the call, so about one call in a
    /// hundred goes on to pick a friend.
    /// </summary>
    const float FRIEND_VISIT_PROBABILITY = 0.01f;

    public int currentIntruder = IntruderType.None;
    public bool isThereIntruder = false;
    public bool willShow = false;
    public bool isGeneratingIntruder = false;
    public bool oneTimeArrow = false;
    public bool oneTimeTechnician = false;
    public AI_Mom.WhatToDo momBehaviour = AI_Mom.WhatToDo.MONITORING;
    public TObject tObject = null;

    public void Init()
    {
        currentIntruder = IntruderType.None;
        isThereIntruder = false;
        willShow = false;
        isGeneratingIntruder = false;
        oneTimeArrow = false;
        oneTimeTechnician = false;
        tObject = null;
    }

    public bool IsThereIntruder()
    {
        // A visitor still being set up counts as present, so no second visitor is started before
        // the first one is placed.
        return isThereIntruder || isGeneratingIntruder;
    }

    // Hourly: now and then a friend drops by
    public void Update()
    {
        if (IsThereIntruder() || !CanAppear())
            return;

        if (Random.value > FRIEND_VISIT_PROBABILITY)
            return;

        List<DAO.Friend_data> friends = FriendData.FindEqualOrBetterThan(FriendData.EFriendRelation.Friend);
        // Leaves out collaborators, haters, youtubers already among the players and ones already
        // in Game's friends list.
        friends.RemoveAll(f => f.Relation == (long)FriendData.EFriendRelation.Colaborator || f.Relation == (long)FriendData.EFriendRelation.Hater || Game.instance.IsInPlayers((int)f.Youtuber)
            || Game.instance.friends.Exists(p => p != null && p.youtuberID == f.Youtuber));
        if (friends.Count == 0)
            return;

        // The int overload of Random.Range excludes its upper bound, so every index from 0 to
        // Count-1 can be drawn.
        Appear((int)friends[Random.Range(0, friends.Count)].Youtuber);
    }

    bool CanAppear()
    {
        return Game.instance != null && !Game.instance.loading && Loader.IsInHouse()
            && !Game.instance.isParty && !Game.instance.isPartyOutside
            && !Engine.Get().tutorial.istutorialActive;
    }

    void Appear(int intruder)
    {
        currentIntruder = intruder;
        isGeneratingIntruder = true;
        willShow = false;

        // While the game is loading or away from the house, only the state is recorded and no
        // setup is started here.
        if (Game.instance != null && !Game.instance.loading && Loader.IsInHouse())
        {
            Game.instance.SetUpIntruderAsync();
        }
    }

    public void MakeMomAppearence(AI_Mom.WhatToDo whatToDo)
    {
        // The behaviour is stored even when Mom is already present, so a repeated request changes
        // what she does without a new appearance.
        momBehaviour = whatToDo;
        if (currentIntruder == IntruderType.Mom && isThereIntruder)
            return;

        Appear(IntruderType.Mom);
    }

    // The technician comes to repair the computer
    public void MakeTechnicianAppearence(TObject computer)
    {
        // Only the first call counts until ResetTechnician clears the flag.
        if (oneTimeTechnician)
            return;

        oneTimeTechnician = true;
        tObject = computer;
        Appear(IntruderType.Technician);
    }

    public void MakeArrowAppearence()
    {
        if (oneTimeArrow)
            return;

        oneTimeArrow = true;
        Appear(IntruderType.Arrow);
    }

    public void ResetMom()
    {
        if (currentIntruder == IntruderType.Mom)
        {
            Clear();
        }
    }

    public void ResetTechnician()
    {
        // The flag and computer are released even when another visitor is current; Clear runs only
        // for the technician.
        oneTimeTechnician = false;
        tObject = null;
        if (currentIntruder == IntruderType.Technician)
        {
            Clear();
        }
    }

    public void ResetArrow()
    {
        oneTimeArrow = false;
        if (currentIntruder == IntruderType.Arrow)
        {
            Clear();
        }
    }

    void Clear()
    {
        currentIntruder = IntruderType.None;
        isThereIntruder = false;
        willShow = false;
        isGeneratingIntruder = false;
    }
}
