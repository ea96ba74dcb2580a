using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player can talk about with a youtuber, and how well each subject suits him: his own channel and
/// what he is best at suit him (appropriate), the small talk is neutral, and money, fame or dating with
/// someone he hardly knows are out of place (inappropriate). The values are PlayerTalkState.ParseKindOfTalk's.
/// </summary>
public static class TalkInteraction
{
    //subjects offered in the talk menu
    public const int numSubjects = 3;

    //how well each of the subjects last offered suits the youtuber
    public static Dictionary<PlayerTalkState.ETalkSubject, int> subjectValues = new Dictionary<PlayerTalkState.ETalkSubject, int>();

    static readonly PlayerTalkState.ETalkSubject[] smallTalk =
    {
        PlayerTalkState.ETalkSubject.Movies,
        PlayerTalkState.ETalkSubject.Party,
        PlayerTalkState.ETalkSubject.People,
        PlayerTalkState.ETalkSubject.Courses
    };

    static readonly PlayerTalkState.ETalkSubject[] touchy =
    {
        PlayerTalkState.ETalkSubject.Money,
        PlayerTalkState.ETalkSubject.Fame,
        PlayerTalkState.ETalkSubject.Dating
    };

    public static List<PlayerTalkState.ETalkSubject> GetPossibleTalkSubjects(YoutuberController youtuber)
    {
        subjectValues = new Dictionary<PlayerTalkState.ETalkSubject, int>();
        List<PlayerTalkState.ETalkSubject> subjects = new List<PlayerTalkState.ETalkSubject>();
        if (youtuber == null)
        {
            return subjects;
        }

        int appropiate = PlayerTalkState.ParseKindOfTalk(PlayerTalkState.EKindOfTalk.Appropiate);
        int neutral = PlayerTalkState.ParseKindOfTalk(PlayerTalkState.EKindOfTalk.Neutral);
        int inappropiate = PlayerTalkState.ParseKindOfTalk(PlayerTalkState.EKindOfTalk.Inappropiate);

        //what he likes: his best skill
        List<PlayerTalkState.ETalkSubject> liked = GetLikedSubjects(youtuber);
        PlayerTalkState.ETalkSubject likedSubject = liked[Random.Range(0, liked.Count)];
        Add(subjects, likedSubject, appropiate);

        //at a disco the yacht party is the talk of the night
        if (Loader.ActualScene == Loader.Escenario.Disco && !PlaceEvent.AskedToGoToYatch)
        {
            Add(subjects, PlayerTalkState.ETalkSubject.Yatch, appropiate);
        }

        Add(subjects, smallTalk[Random.Range(0, smallTalk.Length)], neutral);

        PlayerTalkState.ETalkSubject risky = touchy[Random.Range(0, touchy.Length)];
        Add(subjects, risky, IsTouchyWelcome(youtuber, risky) ? appropiate : inappropiate);

        while (subjects.Count > numSubjects)
        {
            subjects.RemoveAt(subjects.Count - 1);
        }
        return subjects;
    }

    static void Add(List<PlayerTalkState.ETalkSubject> subjects, PlayerTalkState.ETalkSubject subject, int value)
    {
        if (subjects.Contains(subject))
        {
            return;
        }
        subjects.Add(subject);
        subjectValues[subject] = value;
    }

    static List<PlayerTalkState.ETalkSubject> GetLikedSubjects(YoutuberController youtuber)
    {
        List<PlayerTalkState.ETalkSubject> liked = new List<PlayerTalkState.ETalkSubject>();
        DAO.Youtuber data = youtuber.data;
        long best = Mathf.Max(Mathf.Max((int)data.Gaming, (int)data.Music), Mathf.Max((int)data.Cooking, (int)data.Fashion));
        if (best <= 0)
        {
            liked.Add(PlayerTalkState.ETalkSubject.Channel);
            return liked;
        }
        if (data.Gaming == best)
        {
            liked.Add(PlayerTalkState.ETalkSubject.GamingChannel);
            liked.Add(PlayerTalkState.ETalkSubject.Game);
            liked.Add(PlayerTalkState.ETalkSubject.Platform);
        }
        if (data.Music == best)
        {
            liked.Add(PlayerTalkState.ETalkSubject.MusicChannel);
            liked.Add(PlayerTalkState.ETalkSubject.Song);
            liked.Add(PlayerTalkState.ETalkSubject.Instrument);
        }
        if (data.Cooking == best)
        {
            liked.Add(PlayerTalkState.ETalkSubject.CookingChannel);
        }
        if (data.Fashion == best)
        {
            liked.Add(PlayerTalkState.ETalkSubject.FashionChannel);
        }
        return liked;
    }

    /// <summary>
    /// Money and fame please a professional youtuber; dating only someone who is already more than a friend.
    /// </summary>
    static bool IsTouchyWelcome(YoutuberController youtuber, PlayerTalkState.ETalkSubject subject)
    {
        if (subject == PlayerTalkState.ETalkSubject.Dating)
        {
            DAO.Friend_data friend = FriendData.GetByYoutuber(youtuber.GetID());
            return friend != null && friend.Relation >= (long)FriendData.EFriendRelation.More_than_friends &&
                friend.Relation != (long)FriendData.EFriendRelation.Colaborator && friend.Relation != (long)FriendData.EFriendRelation.Hater;
        }
        return youtuber.data.Is_professional == 1;
    }
}
