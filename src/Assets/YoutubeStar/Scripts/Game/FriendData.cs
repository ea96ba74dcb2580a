/*
 * Keeps the player's relationship records with other youtubers for the current savegame in a
 * static cache that is loaded on first use, and moves each record along a ladder of relation
 * states. New records start at Unknown; CreateRandomRelations promotes a spread of them at once.
 * IncreaseLevel adds points up to the cap that GetNextLevel gives for the current relation, and
 * IncreaseRelation moves a record one step up. DailyDecreaseRelation, DecrementRelationLevel,
 * DecreaseRelation and BreakRelation lower points or relations. Most state changes save the record
 * and queue a notification once the youtuber's photo arrives. InitFriendsAll must be called when
 * the savegame changes so the cache reloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DAO;

public class FriendData
{
    /// <summary>
    /// Holds nine keys, so indexing it with a relation value stays in range only for Unknown
    /// through Married, the first nine members of EFriendRelation.
    /// </summary>
    public static string[] SFriendRelationDescriptions = new string[]{ 
        "_info_icon_indiferente",
        "_info_icon_conocido",
        "_info_icon_amigo",
        "_info_icon_enamorado",
        "_info_icon_colaborador",
        "_info_icon_novio",
        "_info_icon_comprometido",
        "_info_icon_enfadado",
        "_info_icon_casado"
    };

    /// <summary>
    /// Stored as an int in Friend_data.Relation, so member order matters: GetRandomFriend compares
    /// these values with "&lt;". None of the members after Married is set by the transitions in
    /// this class.
    /// </summary>
    public enum EFriendRelation
    {
        Unknown,
        Someone,
        Friend,
        More_than_friends,
        Colaborator,
        Dating,
        Engaged,
        Hater,
        Married,
        Rival,
        Rival_Expulsed,
        Fan,
        Red,
        Red_5,
        Yellow,
        Yellow_5,
        Green,
        Green_to_Pink,
        Pink,
        Pink_to_Green,
        Pink_to_pinkFlag
    }

    public enum EFriendContactVia
    {
        Distance,
        House,
        Party
    }

    public enum EFriendScene
    {
        Home,
        Cinema,
        Disco,
        Yatch,
        PublicEvent,
        Presentation
    }

    public enum EFriendActions
    {
        Chat,
        PostMessage,
        FollowFB,
        UnfollowFB,
        AskDate,
        Subscribe,
        Unsubscribe,
        AskSeriousRelation,
        AskEngage,
        AskColaboration,
        StopRelation,
        StopColaboration,
        PostPhoto,
        Gift,
        InviteParty,
        Talk,
        Dance,
        Flirt,
        Kiss,
        ColaborateOneVideo,
        Hug,
        SuperKiss,
        Interview
    }

    #region INSTANCE
    /// <summary>
    /// Null means the cache has not been loaded yet, or was cleared by InitFriendsAll.
    /// </summary>
    static DAO.Friend_datas _private_friendsALL;
    /// <summary>
    /// Loads on first access, keeping only rows whose savegame id matches the savegame that is
    /// current at that moment. Later savegame switches are not seen until InitFriendsAll clears the
    /// field.
    /// </summary>
    static List<DAO.Friend_data> FriendsALL
    {
        get
        {
            if (_private_friendsALL == null)
            {
                _private_friendsALL = new DAO.Friend_datas();
                _private_friendsALL.FillData(
                    (DAO.Friend_data o) => { return o.Id_savegame == Engine.GetSavegame(); }
                );
            }
            return _private_friendsALL;
        }
    }

    /// <summary>
    /// Clearing the field makes the next FriendsALL access reload from storage with the savegame
    /// that is current then.
    /// </summary>
    static public void InitFriendsAll()
    {
        _private_friendsALL = null;
    }

    /// <summary>
    /// Starts a record at Unknown with level 0 and Factor 1, so IncreaseLevel adds deltas unscaled.
    /// Affinity is an int in 10..49, since Unity's int Random.Range excludes its upper bound. The
    /// record joins the cache before it is saved, so lookups see it right away.
    /// </summary>
    public static DAO.Friend_data NewFriendData(int id)
    {
        DAO.Friend_data oFriend = new DAO.Friend_data();

        oFriend.Level = 0;
        oFriend.Relation = (int)EFriendRelation.Unknown;
        oFriend.Factor = 1;
        oFriend.Youtuber = id;
        oFriend.Id_savegame = Engine.GetSavegame();
        oFriend.Affinity = UnityEngine.Random.Range(10, 50);
        oFriend.Orders_failed = 0;
        FriendsALL.Add(oFriend);
        oFriend.Save();

        return oFriend;
    }

    public static void CreateInitialRelations()
    {
        // Creates one Unknown record for every youtuber returned here.
        List<DAO.Youtuber> otherYoutubers = YoutuberDAO.GetOtherYoutubers();
        foreach (DAO.Youtuber y in otherYoutubers)
        {
            NewFriendData((int)y.Id);
        }
    }

    public static void CreateRandomRelations(int numNewRelations, EFriendRelation relationType)
    {
        // Picks records only from those still at Unknown, starting at a random index and then
        // stepping through the shrinking list.
        List<DAO.Friend_data> unknowns = FriendData.FindFriends(EFriendRelation.Unknown);

        // The start index is a random number modulo the count, for example 12 % 5 = 2. It is 0
        // when the list is empty, and the loop then exits at once.
        int initial = unknowns.Count > 0 ? UnityEngine.Random.Range(2, 99999) % unknowns.Count : 0;

        while (numNewRelations > 0)
        {
            // Stops early when the unknowns run out, so fewer relations than requested may be
            // created.
            if (unknowns.Count <= 0)
            {
                numNewRelations = 0;
                break;
            }

            unknowns[initial].Relation = (int)relationType;
            // The level is an int in 15..44, regardless of the relation type.
            unknowns[initial].Level = UnityEngine.Random.Range(15, 45);
            unknowns[initial].Id_savegame = Engine.GetSavegame();
            // Affinity shifts only for Someone, Friend, More_than_friends and Hater; every other
            // type leaves it unchanged.
            if (relationType == EFriendRelation.Someone)
            {
                unknowns[initial].Affinity += 10;
            }
            else if (relationType == EFriendRelation.Friend)
            {
                unknowns[initial].Affinity += 20;
            }
            else if (relationType == EFriendRelation.More_than_friends)
            {
                unknowns[initial].Affinity += 25;
            }
            else if (relationType == EFriendRelation.Hater)
            {
                unknowns[initial].Affinity -= 20;
            }
            unknowns[initial].Save();

            Engine en = Game.instance.GetEngine();
            // Each promoted youtuber is also added as a follower on the social network.
            en.socialNetworkDAO.CreateNewFollower((int)unknowns[initial].Youtuber);

            // Removing the record keeps it from being picked twice.
            unknowns.RemoveAt(initial);

            numNewRelations = numNewRelations - 1;
            // Steps to the next index on the smaller list. For example, with initial 2 and 4
            // records left, (2*7+13) % 4 = 27 % 4 = 3.
            if (unknowns.Count > 0)
                initial = (initial * 7 + 13) % unknowns.Count;
        }
    }

    /// <summary>
    /// Returns the level cap for the record's current relation. IncreaseLevel clamps to it, and
    /// relation changes set a new level as a fraction of it. Married, Rival and every later member
    /// fall through to 1000.
    /// </summary>
    public static float GetNextLevel(DAO.Friend_data fd)
    {
        float level = 0;

        if (fd.Relation == (int)EFriendRelation.Hater)
        {
            level = 100;
        }
        else if (fd.Relation == (int)EFriendRelation.Unknown)
        {
            level = 10;
        }
        else if (fd.Relation == (int)EFriendRelation.Someone)
        {
            level = 50;
        }
        else if (fd.Relation == (int)EFriendRelation.Friend)
        {
            level = 100;
        }
        else if (fd.Relation == (int)EFriendRelation.More_than_friends)
        {
            level = 200;
        }
        else if (fd.Relation == (int)EFriendRelation.Colaborator)
        {
            // The collaborator cap comes from configuration rather than a fixed number.
            level = DAO.DAOExcel.Collaborator_keys.collaborator_maximum_mood_points.Value;
        }
        else if (fd.Relation == (int)EFriendRelation.Dating)
        {
            level = 400;
        }
        else if (fd.Relation == (int)EFriendRelation.Engaged)
        {
            level = 500;
        }
        else
        {
            level = 1000;
        }
        return level;
    }

    public static bool IncreaseLevel(DAO.Friend_data fd, float deltaInc, bool autoSave = true)
    {
        // If the youtuber is not yet on the social-network friend list, it is added as a follower.
        // During an inside or outside party, the event controller is also told about the new
        // friend.
        if (Game.instance.GetEngine().socialNetworkDAO.friendList.Find(f => f.youtuber.GetID() == (int)fd.Youtuber) == null)
        {
            if (Game.instance.GetEngine().eventController != null)
            {
                if (Game.instance.isParty || Game.instance.isPartyOutside)
                {
                    Game.instance.GetEngine().eventController.AddNewFriend((int)fd.Youtuber);
                }
            }

            Game.instance.GetEngine().socialNetworkDAO.CreateNewFollower((int)fd.Youtuber);
        }

        // A negative level is reset to 0 before adding, so an earlier deficit does not eat into
        // this gain.
        if (fd.Level < 0)
            fd.Level = 0;

		// The delta is scaled by Factor. For example, a Friend at 90 receiving delta 8 with Factor
		// 1.5 reaches 102, is clamped to the cap of 100, and the method returns true.
		fd.Level += deltaInc * fd.Factor;
        float nextLevel = GetNextLevel(fd);

        if (fd.Level >= nextLevel)
        {
            fd.Level = nextLevel;

            // With autoSave false, the caller must save the record itself.
            if (autoSave)
                fd.Save();
            return true;
        }
        else
        {
            if (autoSave)
                fd.Save();
            return false;
        }
    }

    /// <summary>
    /// Moves the relation one step up. dating chooses the branch out of Friend: More_than_friends
    /// when true, Colaborator when false. Hater goes back to Unknown. A relation with no branch,
    /// such as Colaborator or Married, keeps its value, but the rest of the method still runs.
    /// </summary>
    public static void IncreaseRelation(DAO.Friend_data fd, bool dating = true)
    {
        // The event fires with the relation still at its old value.
        PlayerStateManager.OnEvent_event_IncreasedRelation((int)fd.Youtuber);

        EFriendRelation before = (EFriendRelation)fd.Relation;
        if (fd.Relation == (int)EFriendRelation.Unknown)
        {
            fd.Relation = (int)EFriendRelation.Someone;
        }
        else if (fd.Relation == (int)EFriendRelation.Someone)
        {
            fd.Relation = (int)EFriendRelation.Friend;
            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 20, "CardFriend");
        }
        else if (fd.Relation == (int)EFriendRelation.Friend && dating)
        {
            fd.Relation = (int)EFriendRelation.More_than_friends;
            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 40, "CardMoreThanFriend");
        }
        else if (fd.Relation == (int)EFriendRelation.Friend && dating == false)
        {
            fd.Relation = (int)EFriendRelation.Colaborator;
            // A new collaborator's level starts at the configured initial mood points instead of
            // the 10% rule applied further down.
            fd.Level = DAO.DAOExcel.Collaborator_keys.collaborator_initial_mood_points.Value;
        }
        else if (fd.Relation == (int)EFriendRelation.More_than_friends)
        {
            fd.Relation = (int)EFriendRelation.Dating;
            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 60, "CardDating");
            Logros.Unlock(Logros.LogroID.ACH_AMOR);
        }
        else if (fd.Relation == (int)EFriendRelation.Dating)
        {
            fd.Relation = (int)EFriendRelation.Engaged;
            // Engagement creates a wedding event and adds an agenda row. Its first day argument is
            // the floored current day plus ten, the second is the floored current day: for
            // example, day 37.6 gives 47 and 37.
            DAO.Event ev = EventDAO.AddWeddingEvent((int)fd.Youtuber);
            Game.instance.GetEngine().agendaDAO.InsertNewRow(Mathf.FloorToInt(Game.instance.GetEngine().current_day) + 10, Mathf.FloorToInt(Game.instance.GetEngine().current_day), "event_name_wedding", YoutubersEnums.AgendaDAORowType.wedding, string.Empty);
            Game.instance.GetEngine().events.AddIncomingEvent(ev);

        }
        else if (fd.Relation == (int)EFriendRelation.Hater)
        {
            fd.Relation = (int)EFriendRelation.Unknown;
        }
        else if (fd.Relation == (int)EFriendRelation.Engaged)
        {
            fd.Relation = (int)EFriendRelation.Married;
            // Married falls into the 1000 default in GetNextLevel, so the level becomes 950. The
            // check below skips Married, so that value is kept.
            fd.Level = FriendData.GetNextLevel(fd) * 0.95f;
            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 100, "CardMarried");
        }

        EFriendRelation after = (EFriendRelation)fd.Relation;
		if (after == EFriendRelation.Friend)
		{
			PlayerStateManager.OnEvent_event_IncreaseToFriend((int)fd.Youtuber);
		}
        // Every other resulting relation restarts at 10% of its new cap. For example, Someone to
        // Friend gives 100 * 0.1 = 10, and Unknown to Someone gives 50 * 0.1 = 5.
        if (after != EFriendRelation.Colaborator && after != EFriendRelation.Married)
        {
            fd.Level = FriendData.GetNextLevel(fd) * 0.1f;
        }
		fd.Save();

        // The controller is used below and inside the photo callback for the name and photo.
        YoutuberController yc = YoutuberDAO.GetYoutuberController((int)fd.Youtuber);

        if (after == EFriendRelation.Colaborator)
        {
            // A new collaborator gets maximum stats, and the collaborator list is rebuilt.
            // Starting skills are generated only when the youtuber has none and the channel type
            // is Music or Cocina.
            yc.SetMaxStats();

            Engine.Get().collaborators.Init();
            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 80, "CardColaborator");

            DAO.Youtuber_skills skills = YoutuberSkillDAO.getAllYoutuberSkills(yc.GetID());
            if (skills.Count == 0)
            {
                if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music || Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
                    YoutuberSkillDAO.generatePlayerInitialSkills(yc.data, Engine.GetChannelType());
            }
        }
		else if (after == EFriendRelation.Friend)
		{
			Engine.Get().lifeObjectives.CheckObjective("_mission_personality_sociable", 1.0f);
		}

        Debug.Log(yc.name + "-> Increase level Relation from " + (EFriendRelation)before + " to " + (EFriendRelation)after);

        // The notification is built inside the photo callback, so it is queued only when the photo
        // is delivered, after this method may have returned.
        Game.instance.youtubeGen.GetPhoto(yc, (UnityEngine.Sprite s, UnityEngine.Object data) =>
        {
            var d = new UINotification.Data(UINotification.EType.RELATION_CHANGE);
			d.title = LocaleManager.getLiteral("_notification_relation_good_title", "npc_name", yc.name);
            d.des = LocaleManager.getLiteral("_notification_relation_good_desc", "relation", LocaleManager.getLiteral(((EFriendRelation)after).ToString()));
            d.sprite = s;
            d.waitTime = 10;
            d.fromRelation = (int)before;
            d.toRelation = (int)after;
            d.title = yc.name;
            d.type = UINotification.EType.RELATION_CHANGE;
            d.color = UINotification.eventcolor.yellow;
            d.on_top = false;
            d.callback = (UINotificationBox ubox) =>
            {
                // Closing the box hides it with argument 2.
                ubox.HideNotification(2);
            };
            UIController.instance.uiNotificationsManager.EnqueueNotification(d, null);
        }, null);

        AnalyticsTracker.TrackEvent("FeatureUsage", "FriendRelationIncrease", "Relation_" + after.ToString(), 1);
    }

    /// <summary>
    /// Turns a record straight into Hater, with level and affinity both reset to 0, no matter what
    /// the relation was. A fresh controller is built from the youtuber row to get the name and
    /// photo for the popup.
    /// </summary>
    public static void BreakMarriedBecauseAlreadyMarriedOther(DAO.Friend_data fd)
    {
        fd.Relation = (int)EFriendRelation.Hater;
        fd.Level = 0;
        fd.Affinity = 0;
        fd.Save();

        YoutuberController yc = new YoutuberController();
        yc.Init(YoutuberDAO.GetYoutuber((int)fd.Youtuber));

        Debug.Log(yc.name + "-> Set Relation " + EFriendRelation.Hater.ToString());

        Game.instance.youtubeGen.GetPhoto(yc, (UnityEngine.Sprite s, UnityEngine.Object data) =>
        {
            UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_double_married_conflict_title"), LocaleManager.getLiteral("_double_married_conflict_msg"), yc, null);
        }, null);
    }

    /// <summary>
    /// Sets the given relation directly instead of stepping down the ladder. Level becomes a flat
    /// 20, not a fraction of the new cap, and affinity becomes 0.
    /// </summary>
    public static void BreakRelation(DAO.Friend_data fd, EFriendRelation newRelation)
    {
        EFriendRelation before = (EFriendRelation)fd.Relation;
        fd.Relation = (int)newRelation;
        EFriendRelation after = (EFriendRelation)fd.Relation;
        fd.Level = 20;
        fd.Affinity = 0;
        fd.Save();

        YoutuberController yc = YoutuberDAO.GetYoutuberController(fd.Youtuber);

        // A former collaborator that is present in the scene is flagged back to friend, and the
        // collaborator list is rebuilt so it drops out.
        if (before == EFriendRelation.Colaborator)
        {
            var oPlayer = Game.instance.GetPlayerInSceneWithId((int)fd.Youtuber);
            if (oPlayer != null)
            {
                oPlayer.isFriend = true;
                oPlayer.isCollaborator = false;
            }
            Engine.Get().collaborators.Init();
        }

        Game.instance.youtubeGen.GetPhoto(yc, (UnityEngine.Sprite s, UnityEngine.Object data) =>
        {
            var d = new UINotification.Data(UINotification.EType.RELATION_CHANGE);
            d.title = LocaleManager.getLiteral("_notification_relation_bad_title", "npc_name", yc.name);
            // The description key is built from the new relation's enum name, so each target
            // relation needs its own localized entry.
            d.des = LocaleManager.getLiteral("_noti_drop_relation_" + after.ToString());
            d.sprite = s;
            d.waitTime = 10;
            d.fromRelation = (int)before;
            d.toRelation = (int)after;
            d.title = yc.name;
            d.on_top = false;
            d.callback = (UINotificationBox ubox) =>
            {
                ubox.HideNotification(2);
            };
            d.color = UINotification.eventcolor.yellow;
            d.type = UINotification.EType.RELATION_CHANGE;
            UIController.instance.uiNotificationsManager.EnqueueNotification(d, null);
        }, null);

        // Dropping straight to Hater unlocks the hater achievement.
        if (newRelation == EFriendRelation.Hater) Logros.Unlock(Logros.LogroID.ACH_HATER);
    }

    public static void DailyDecreaseRelation()
    {
        // The friend currently in the player's chat is exempt from daily decay. When there is
        // none, id 0 is used, which matches a record only if its youtuber id is 0.
        DAO.Friend_data playerFriend = Engine.Get().youtuber.GetFriendChat();
        long playerFriendID = playerFriend == null ? 0 : playerFriend.Youtuber;

        DAO.Channel chan = ChannelDAO.getChannel();

        // Base daily decay is 0.2, scaled by (1 - moral/100). ContentDesire above 66 uses the high
        // value; above 33 up to 66 uses mid; 33 or less uses low. For example, a mid value of 40
        // gives 0.2 * 0.6 = 0.12. Moral 100 stops the decay. Without a channel, the full 0.2
        // applies.
        float value = 0.2f;

        if(chan != null)
        {
            long moral = 100;
            if (chan.ContentDesire > 33f)
            {
                if (chan.ContentDesire > 66f)
                {
                    moral = DAO.DAOExcel.Game_balance.moral_content_friend_high.Value;
                }
                else
                {
                    moral = DAO.DAOExcel.Game_balance.moral_content_friend_mid.Value;
                }
            }
            else
            {
                moral = DAO.DAOExcel.Game_balance.moral_content_friend_low.Value;
            }
            value *= (1f - (float)moral / 100f);
        }

        // Collaborators lose their configured daily mood points instead of the moral-scaled value.
        float collaboratorDec = DAO.DAOExcel.Collaborator_keys.collaborator_decremental_mood_points_by_day.Value;

        for (int j = 0; j < FriendsALL.Count; ++j)
        {
            DAO.Friend_data fd = FriendsALL[j];
            if (playerFriendID == fd.Youtuber) continue;

            EFriendRelation relation = (EFriendRelation)fd.Relation;
            if (relation == EFriendRelation.Colaborator)
            {
                fd.Level -= collaboratorDec;
            }
            else
            {
                fd.Level -= value;
            }

            // Only records at Someone, Friend, More_than_friends, Dating or later non-excluded
            // states drop a step when they reach 0. Collaborators, Unknown, Engaged, Married and
            // Hater can go below zero here without changing relation. A level change is written
            // only when DecreaseRelation runs and saves; otherwise the new value stays in the
            // cached record.
            if (fd.Level <= 0 &&
            relation != EFriendRelation.Colaborator &&
            relation != EFriendRelation.Unknown &&
            relation != EFriendRelation.Engaged &&
            relation != EFriendRelation.Married &&
                relation != EFriendRelation.Hater)
            {
                DecreaseRelation(fd);
            }

            // Failed-order counts go down by one per day, floored at 0. GetRandomKnownOrders picks
            // only records at 0.
            if (fd.Orders_failed > 0) fd.Orders_failed = fd.Orders_failed - 1;
        }
    }

    /// <summary>
    /// Removes a share of the current cap; percentage 0.5 takes half the cap. For example, a Friend
    /// at 30 loses 50, goes below zero, is set to 0, and drops to Someone at 45. Null records and
    /// collaborators are left untouched. A level that lands exactly on 0 does not drop.
    /// </summary>
    public static void DecrementRelationLevel(DAO.Friend_data fd, float percentage)
    {
        if (fd == null)
            return;

        if (fd.Relation == (int)EFriendRelation.Colaborator)
            return;
        fd.Level -= GetNextLevel(fd) * percentage;
        if (fd.Level < 0)
        {
            fd.Level = 0;
            DecreaseRelation(fd);
        }
        fd.Save();
    }

    /// <summary>
    /// Computes the next relation one step down. Unknown goes to Hater, Married goes to
    /// More_than_friends, and Colaborator goes to Friend, or to Hater if its mood is angry or
    /// demotivated. Hater and any relation without a branch go to Unknown. The new level is then
    /// 90% of the new cap.
    /// </summary>
    public static void DecreaseRelation(DAO.Friend_data fd)
    {
        YoutuberController yc = YoutuberDAO.GetYoutuberController((int)fd.Youtuber);

        EFriendRelation before = (EFriendRelation)fd.Relation;
        EFriendRelation after = EFriendRelation.Unknown;
        float level = fd.Level;

        if (fd.Relation == (int)EFriendRelation.Unknown)
        {
            after = EFriendRelation.Hater;
        }
        else if (fd.Relation == (int)EFriendRelation.Someone)
        {
            after = EFriendRelation.Unknown;
        }
        else if (fd.Relation == (int)EFriendRelation.Friend)
        {
            after = EFriendRelation.Someone;
        }
        else if (fd.Relation == (int)EFriendRelation.Colaborator)
        {
            after = EFriendRelation.Friend;
        }
        else if (fd.Relation == (int)EFriendRelation.More_than_friends)
        {
            after = EFriendRelation.Friend;
        }
        else if (fd.Relation == (int)EFriendRelation.Dating)
        {
            after = EFriendRelation.More_than_friends;
        }
        else if (fd.Relation == (int)EFriendRelation.Engaged)
        {
            after = EFriendRelation.Dating;
        }
        else if (fd.Relation == (int)EFriendRelation.Married)
        {
            after = EFriendRelation.More_than_friends;
        }
        else
        {
            fd.Level = 0;
        }

        // A departing collaborator has its contract ended, and the mood is read after that. Its
        // current video is cancelled. If it was the selected character, selection returns to the
        // player's own youtuber. It is also removed from stories. This branch queues no relation
        // notification.
        if (before == EFriendRelation.Colaborator)
        {
            var oPlayer = Game.instance.GetPlayerInSceneWithId((int)fd.Youtuber);
            if (oPlayer != null)
            {
                oPlayer.isFriend = true;
                oPlayer.isCollaborator = false;
            }
            Engine.Get().collaborators.EndContract((int)fd.Youtuber);

            Collaborators.Mood moodColab = Engine.Get().collaborators.GetCollaboratorMood((int)fd.Youtuber);

            if (moodColab == Collaborators.Mood.Angry || moodColab == Collaborators.Mood.Demotivated)
            {
                after = EFriendRelation.Hater;
                fd.Level = 0;
            }

            Engine.Get().CancelCurrentWorkingVideo((int)fd.Youtuber);
            PlayerStateManager pSel = Game.instance.GetSelectedPlayerStateManager();
            if (pSel == oPlayer)
            {
                Engine.Get().SelectYoutuber(Engine.Get().youtuber.GetID());
            }

            Engine.Get().storyFactory.RemoveCollaboratorFromStories((int)fd.Youtuber);
        }
        else
        {

            Game.instance.youtubeGen.GetPhoto(yc, (UnityEngine.Sprite s, UnityEngine.Object data) =>
            {
                var d = new UINotification.Data(UINotification.EType.RELATION_CHANGE);
                if (before == EFriendRelation.Married)
                {
                    d.title = LocaleManager.getLiteral("_noti_drop_from_married");
                }
                else
                {
                    d.title = LocaleManager.getLiteral("_notification_relation_bad_title", "npc_name", yc.name);
                }
                d.des = LocaleManager.getLiteral("_notification_relation_bad_desc", "relation", LocaleManager.getLiteral(((EFriendRelation)after).ToString()));
                d.sprite = s;
                d.waitTime = 10;
                d.fromRelation = (int)before;
                d.toRelation = (int)after;
                d.title = yc.name;
                d.on_top = false;
                d.color = UINotification.eventcolor.yellow;
                d.type = UINotification.EType.RELATION_CHANGE;
                d.callback = (UINotificationBox ubox) =>
                {
                    ubox.HideNotification(2);
                };
                UIController.instance.uiNotificationsManager.EnqueueNotification(d, null);
            }, null);
        }

        fd.Relation = (int)after;

        // The level is 90% of the new cap. For example, Friend to Someone gives 50 * 0.9 = 45, and
        // Unknown to Hater gives 100 * 0.9 = 90.
        fd.Level = FriendData.GetNextLevel(fd) * 0.9f;
        fd.Save();

        if (before == EFriendRelation.Colaborator)
        {
            // The collaborator list is rebuilt after the save, so it reads the relation that is
            // already lowered.
            Engine.Get().collaborators.Init();
        }

        if (after == EFriendRelation.Hater)
        {
            Logros.Unlock(Logros.LogroID.ACH_HATER);
        }

        Debug.Log(yc.name + "-> Decrease level Relation from " + before + " to " + after);
    }

    /// <summary>
    /// Returns every record except Hater and Unknown, so states such as Rival or Fan are included
    /// too.
    /// </summary>
    public static List<DAO.Friend_data> FindFriends()
    {
        return FriendsALL.FindAll((Friend_data obj) => { return (obj.Relation != (int)EFriendRelation.Hater && obj.Relation != (int)EFriendRelation.Unknown); });
    }

    public static List<DAO.Friend_data> FindFriends(EFriendRelation onlyRelation)
    {
        return FriendsALL.FindAll((Friend_data obj) => { return obj.Relation == (int)onlyRelation; });
    }

    /// <summary>
    /// Returns records at the given relation and above, grouped in the order Unknown, Someone,
    /// Friend, Colaborator, More_than_friends, Dating, Engaged, Married. Colaborator is off this
    /// ladder: asking for it returns only collaborators, and asking for More_than_friends or higher
    /// leaves them out. Hater or any later member returns an empty list.
    /// </summary>
    public static List<DAO.Friend_data> FindEqualOrBetterThan(EFriendRelation relation)
    {
        List<DAO.Friend_data> l = new List<DAO.Friend_data>();
        if (relation == EFriendRelation.Unknown)
        {
            List<DAO.Friend_data> unknown = FindFriends(EFriendRelation.Unknown);
            foreach (DAO.Friend_data o in unknown) l.Add(o);
        }
        if (relation == EFriendRelation.Someone || relation == EFriendRelation.Unknown)
        {
            List<DAO.Friend_data> someone = FindFriends(EFriendRelation.Someone);
            foreach (DAO.Friend_data o in someone) l.Add(o);
        }
        if (relation == EFriendRelation.Friend || relation == EFriendRelation.Someone || relation == EFriendRelation.Unknown)
        {
            List<DAO.Friend_data> friends = FindFriends(EFriendRelation.Friend);
            foreach (DAO.Friend_data o in friends) l.Add(o);
        }
        if (relation == EFriendRelation.Colaborator || relation == EFriendRelation.Friend || relation == EFriendRelation.Someone || relation == EFriendRelation.Unknown)
        {
            List<DAO.Friend_data> more = FindFriends(EFriendRelation.Colaborator);
            foreach (DAO.Friend_data o in more) l.Add(o);
        }
        if (relation == EFriendRelation.More_than_friends || relation == EFriendRelation.Friend || relation == EFriendRelation.Someone || relation == EFriendRelation.Unknown)
        {
            List<DAO.Friend_data> more = FindFriends(EFriendRelation.More_than_friends);
            foreach (DAO.Friend_data o in more) l.Add(o);
        }
        if (relation == EFriendRelation.Dating || relation == EFriendRelation.More_than_friends || relation == EFriendRelation.Friend || relation == EFriendRelation.Someone || relation == EFriendRelation.Unknown)
        {
            List<DAO.Friend_data> dating = FindFriends(EFriendRelation.Dating);
            foreach (DAO.Friend_data o in dating) l.Add(o);
        }
        if (relation == EFriendRelation.Engaged || relation == EFriendRelation.Dating || relation == EFriendRelation.More_than_friends || relation == EFriendRelation.Friend || relation == EFriendRelation.Someone || relation == EFriendRelation.Unknown)
        {
            List<DAO.Friend_data> engaged = FindFriends(EFriendRelation.Engaged);
            foreach (DAO.Friend_data o in engaged) l.Add(o);
        }
        if (relation == EFriendRelation.Married || relation == EFriendRelation.Engaged || relation == EFriendRelation.Dating || relation == EFriendRelation.More_than_friends || relation == EFriendRelation.Friend || relation == EFriendRelation.Someone || relation == EFriendRelation.Unknown)
        {
            List<DAO.Friend_data> married = FindFriends(EFriendRelation.Married);
            foreach (DAO.Friend_data o in married) l.Add(o);
        }
        return l;
    }

    /// <summary>
    /// Returns the cached list itself, so a change made through it affects every other caller.
    /// </summary>
    public static List<DAO.Friend_data> GetAll()
    {
        return FriendsALL;
    }

    /// <summary>
    /// Returns the first record for that youtuber, or null when there is none.
    /// </summary>
    public static DAO.Friend_data GetByYoutuber(int yId)
    {
        return FriendsALL.Find((Friend_data f) => { return f.Youtuber == yId; });
    }

    /// <summary>
    /// Because of the numeric comparison, this matches Unknown, Someone and Friend only. Null is
    /// returned when none exist.
    /// </summary>
    public static DAO.Friend_data GetRandomFriend()
    {
        List<DAO.Friend_data> fd = FriendsALL.FindAll((Friend_data o) => { return o.Relation < (int)EFriendRelation.More_than_friends; });
        if (fd.Count == 0)
        {
            return null;
        }
        return fd[UnityEngine.Random.Range(0, fd.Count)];
    }

    /// <summary>
    /// Matches Someone and Friend, skipping the youtuber whose id is idExclude, which defaults to
    /// 1.
    /// </summary>
    public static DAO.Friend_data GetRandomKnown(long idExclude = 1)
    {
        List<DAO.Friend_data> fd = FriendsALL.FindAll((Friend_data o) => { return ((o.Relation == (int)EFriendRelation.Someone) || (o.Relation == (int)EFriendRelation.Friend)) && o.Youtuber != idExclude; });
        if (fd.Count == 0)
        {
            return null;
        }
        return fd[UnityEngine.Random.Range(0, fd.Count)];
    }

    /// <summary>
    /// Prefers known youtubers with no failed orders, other than the narrative youtuber and anyone
    /// in Game.instance.friends. If none remain, it falls back to GetRandomKnown, which ignores
    /// both the order count and the friends list and can still return null.
    /// </summary>
    public static Friend_data GetRandomKnownOrders()
    {
        List<DAO.Friend_data> fd = FriendsALL.FindAll((Friend_data o) => { return ((o.Relation == (int)EFriendRelation.Someone) || (o.Relation == (int)EFriendRelation.Friend)) && o.Orders_failed == 0; });
        long nID = Narrativa.GetYoutuberController().GetID();
        fd.RemoveAll((fr) => fr.Youtuber == nID);
        if (Game.instance.friends != null && Game.instance.friends.Count > 0)
        {
            for (int i = 0; i < Game.instance.friends.Count; ++i)
            {
                fd.RemoveAll((fr) => fr.Youtuber == Game.instance.friends[i].youtuberID);
            }
        }

        if (fd.Count == 0)
        {
            return GetRandomKnown(nID);
        }
        return fd[UnityEngine.Random.Range(0, fd.Count)];
    }

    /// <summary>
    /// Matches Friend or More_than_friends; returns null when neither exists.
    /// </summary>
    public static DAO.Friend_data GetRandomGoodFriend()
    {
        List<DAO.Friend_data> fd = FriendsALL.FindAll((Friend_data o) => { return (o.Relation == (int)EFriendRelation.Friend) || (o.Relation == (int)EFriendRelation.More_than_friends); });
        if (fd.Count == 0)
        {
            return null;
        }
        return fd[UnityEngine.Random.Range(0, fd.Count)];
    }

    public static string GetName(DAO.Friend_data fd)
    {
        // Looks the youtuber row up on every call, not from the cached relation record.
        DAO.Youtuber y = YoutuberDAO.GetYoutuber((int)fd.Youtuber);
        return y.Name;
    }

    #endregion
}
