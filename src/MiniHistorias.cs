/*
 * Picks a random mini story from the database at key points of the day and on hourly checks, shows
 * it through UIController, and applies the effects of the side the player chooses. CheckKeyPoint
 * decides whether a story happens at all, from the timing gates and a dice roll; if the player
 * cannot see it yet, the story is kept in pending. Update shows that pending story once CanShow
 * allows it. Show picks a friend for stories about a friend and loads the texts, and the UI's
 * answer callback runs Apply and then shows the result text. The friend field is shared by Show,
 * Apply and ParsearTexto. The showing flag is set and cleared from outside through
 * MiniHistoriaShowing and MiniHistoriaClosed, and it blocks new stories while set.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

/// <summary>
/// The mini stories: at some moments of the day (key points) a short situation asks the player to choose;
/// the answer changes his money, fame, energy, hunger, subscribers, the status of the channel or a friend
/// (Mini_historia rows, the positive and the negative side). The texts come from the locale:
/// mini_historia_[id]_title, _pregunta, _ok, _no, _positivo and _negativo.
/// </summary>
public class MiniHistorias
{
    /// <summary>
    /// Only Periodico has its own probability; every other key point uses PROBABILITY_PER_KEYPOINT.
    /// </summary>
    public enum KeyPoint
    {
        Periodico,
        FinVideo,
        AfterTienda,
        AfterExamen,
        AfterEstudiar,
        InicioEvento,
    }

    // What the story is about: its [item_name]
    public enum Item
    {
        /// <summary>
        /// Compared by name with the Item column of Mini_historia, so each name here must match
        /// that column's text exactly.
        /// </summary>
        Ninguno,
        Amigo,
    }

    /// <summary>
    /// The roll fails when Random.value is above the probability, so about 15 in 100 key point
    /// checks go on.
    /// </summary>
    const float PROBABILITY_PER_KEYPOINT = 0.15f;
    const float PROBABILITY_PERIODICO = 0.02f;
    const float MIN_DAYS_BETWEEN = 2f;

    bool showing = false;
    /// <summary>
    /// Starting far in the past lets the first check pass the MIN_DAYS_BETWEEN gate on any early
    /// day.
    /// </summary>
    float lastDay = -100f;
    /// <summary>
    /// At most one story waits here, and CheckKeyPoint rolls nothing new while it is set.
    /// </summary>
    Mini_historia pending = null;
    /// <summary>
    /// Chosen in Show and read by Apply and ParsearTexto; it keeps the last story's friend until
    /// the next Show.
    /// </summary>
    YoutuberController friend = null;

    public void Init()
    {
        showing = false;
        pending = null;
        friend = null;
        lastDay = -100f;
    }

    // Hourly: the stories left for later and the ones that happen any time
    public void Update()
    {
        // The waiting story goes first, and returning stops the same hour from also rolling a
        // newspaper story.
        if (pending != null && CanShow())
        {
            Mini_historia historia = pending;
            pending = null;
            Show(historia);
            return;
        }

        CheckKeyPoint(KeyPoint.Periodico);
    }

    // showNow: false when the player is leaving or arriving; the story waits to be back home
    public void CheckKeyPoint(KeyPoint keyPoint, VideoMaker video = null, bool showNow = true)
    {
        // No story while one is open, one is waiting, or the tutorial runs.
        if (showing || pending != null || Engine.Get() == null || Engine.Get().tutorial.istutorialActive)
            return;

        // With lastDay 5, day 6 gives 1 < 2 and returns; day 7 gives 2 and goes on.
        if (Engine.Get().current_day - lastDay < MIN_DAYS_BETWEEN)
            return;

        // A video made by another youtuber never triggers a story.
        if (video != null && video.data != null && video.data.Id_youtuber != Engine.Get().youtuber.GetID())
            return;

        float probability = keyPoint == KeyPoint.Periodico ? PROBABILITY_PERIODICO : PROBABILITY_PER_KEYPOINT;
        if (Random.value > probability)
            return;

        List<Mini_historia> all = Database.Select<Mini_historia>(null);
        if (all.Count == 0)
            return;

        Mini_historia historia = all[Random.Range(0, all.Count)];
        // Recorded at roll time, so a deferred story also starts the two day gap.
        lastDay = Engine.Get().current_day;

        if (showNow && CanShow())
        {
            Show(historia);
        }
        else
        {
            // Shown later by Update once CanShow is true.
            pending = historia;
        }
    }

    // At home, with the player free (not on his way out to an event or a job)
    bool CanShow()
    {
        return Game.instance != null && !Game.instance.loading && Loader.IsInHouse() && UIController.instance != null
            && !Engine.Get().tutorial.istutorialActive && Game.instance.player[0] != null
            && Game.instance.player[0].currentOrder == EOrderActions.OA_None;
    }

    void Show(Mini_historia historia)
    {
        friend = null;
        // With no friend at Friend level or better, friend stays null: the text falls back to the
        // _amigo literal and the friend level change is skipped.
        if (historia.Item == Item.Amigo.ToString())
        {
            List<Friend_data> friends = FriendData.FindEqualOrBetterThan(FriendData.EFriendRelation.Friend);
            if (friends.Count > 0)
            {
                friend = YoutuberDAO.GetYoutuberController(friends[Random.Range(0, friends.Count)].Youtuber);
            }
        }

        string key = "mini_historia_" + historia.Id;
        Sprite sprite = Resources.Load<Sprite>("MiniHistorias/historia_" + historia.Id);

        // The callback receives the player's choice; the effects are applied before the result
        // text is built.
        UIController.instance.ShowMiniHistoria(
            ParsearTexto(LocaleManager.getLiteral(key + "_title"), historia),
            ParsearTexto(LocaleManager.getLiteral(key + "_pregunta"), historia),
            ParsearTexto(LocaleManager.getLiteral(key + "_ok"), historia),
            ParsearTexto(LocaleManager.getLiteral(key + "_no"), historia),
            sprite,
            (bool positive) =>
            {
                Apply(historia, positive);
                string text = ParsearTexto(LocaleManager.getLiteral(key + (positive ? "_positivo" : "_negativo")), historia);
                UIController.instance.ShowMiniHistoriaResult(historia, text, positive);
            });
    }

    void Apply(Mini_historia historia, bool positive)
    {
        Engine engine = Engine.Get();
        YoutuberController youtuber = engine.youtuber;
        Channel channel = ChannelDAO.getChannel();

        long money = positive ? historia.Money_positivo : historia.Money_negativo;
        long fama = positive ? historia.Fama_positivo : historia.Fama_negativo;
        long energia = positive ? historia.Cansancio_positivo : historia.Cansancio_negativo;
        long hambre = positive ? historia.Hambre_positivo : historia.Hambre_negativo;
        long subs = positive ? historia.Subscriptores_positivo : historia.Subscriptores_negativo;
        long status = positive ? historia.Status_subscriptores_positivo : historia.Status_subscriptores_negativo;
        long amigo = positive ? historia.Nivel_amigo_positivo : historia.Nivel_amigo_negativo;

        // A zero column means no change to that value.
        if (money != 0)
        {
            engine.AddMoney(money);
        }
        if (energia != 0)
        {
            // Clamped to 0..100, so 90 energy plus 25 ends at 100.
            youtuber.energy = Mathf.Clamp(youtuber.energy + energia, 0f, 100f);
        }
        if (hambre != 0)
        {
            youtuber.hunger = Mathf.Clamp(youtuber.hunger + hambre, 0f, 100f);
        }
        if (channel != null)
        {
            if (fama != 0)
            {
                ChannelDAO.UpdateMoral(channel, 0f, 0f, fama, true);
            }
            if (subs != 0)
            {
                // subs is a percentage of the current subscribers: 20000 subscribers with subs 5
                // gives 20000 * 5 / 100 = 1000, with any fraction truncated by the cast.
                ChannelDAO.IncreaseChannelSubscribers(channel, (long)(channel.Subscribers * subs / 100f));
            }
            if (status != 0)
            {
                channel.Status = Mathf.Clamp(channel.Status + status, 0f, 100f);
                // Status is saved here on the channel itself.
                channel.Save();
            }
        }
        if (amigo != 0 && friend != null)
        {
            Friend_data fd = FriendData.GetByYoutuber(friend.GetID());
            // A positive value raises the level by itself; a negative one becomes a fraction, so
            // -30 decrements by 0.3.
            if (amigo > 0)
                FriendData.IncreaseLevel(fd, amigo);
            else
                FriendData.DecrementRelationLevel(fd, -amigo / 100f);
        }

        // Saves the energy and hunger changes.
        youtuber.Save();
    }

    // The placeholders of a story's text: [item_name], [player_name]
    public string ParsearTexto(string text, Mini_historia historia)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        string itemName = string.Empty;
        if (historia != null && historia.Item == Item.Amigo.ToString())
        {
            // For friend stories the name of the chosen friend, else a generic literal.
            itemName = friend != null ? friend.name : LocaleManager.getLiteral("_amigo");
        }
        else if (historia != null && !string.IsNullOrEmpty(historia.Item))
        {
            // For any other item, the Item text is used as a locale key.
            itemName = LocaleManager.getLiteral(historia.Item);
        }

        text = text.Replace("[item_name]", itemName);
        if (Engine.Get() != null && Engine.Get().youtuber != null)
        {
            // Without a youtuber, [player_name] stays in the text.
            text = text.Replace("[player_name]", Engine.Get().youtuber.name);
        }
        return text;
    }

    public void MiniHistoriaShowing()
    {
        showing = true;
    }

    public void MiniHistoriaClosed()
    {
        showing = false;
    }
}
