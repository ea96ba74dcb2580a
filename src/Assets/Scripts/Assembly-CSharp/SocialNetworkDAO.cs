/*
 * Generates, stores and reads an in-game social-media feed, kept as Social_network rows per
 * savegame. DaylyUpdate drives the daily generation. It runs brand posts for the player's channel
 * type (upcoming events, song and game releases, past event results), influencer posts from a
 * random follower with a generated cover sprite, fan posts from channel desire thresholds, and a
 * lore post. Posts by youtubers go through CreateNewRow and company posts through
 * CreateNewRowCompany, which blocks duplicates via Exist. Both save the row and reload the current
 * page with the static currentfilter. GetMessageNPC separately builds conversation lines by
 * subject and adequation, while friendList is loaded by RechargeFriends and kept in step with
 * stored rows by CreateNewFollower and UnFollowFB.
 */
using DAO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each instance keeps its own follower list and last loaded page. The featured-post cache, its
/// refresh countdown and the active feed filter are static, so every instance shares them.
/// </summary>
public class SocialNetworkDAO
{
    /// <summary>
    /// Row count passed to FillData when loading a feed page; the page loaders sort by Date
    /// descending, so a page holds the newest posts, up to this many.
    /// </summary>
    private int MaxRows = 20;

    /// <summary>
    /// Countdown for the featured cache: DaylyUpdate lowers it by one per call and getDestacados
    /// rebuilds once it is below zero. With a balance value of 3, the rebuild happens on the first
    /// getDestacados call after the fourth DaylyUpdate (3, 2, 1, 0, -1).
    /// </summary>
    private static int days_to_refresh;

    /// <summary>
    /// Static featured list built by getDestacados; it is null until the first call, which forces
    /// the first build.
    /// </summary>
    private static DAO.Social_networks newnet;

    /// <summary>
    /// Followed youtubers. Random picks from this list author the influencer, fan and lore posts,
    /// and its ids select the rows loaded by RechargeFriendMessages.
    /// </summary>
    public List<SocialNetworkFriend> friendList;
    private Dictionary<string, Sprite> photoCache;

    /// <summary>
    /// Current feed page. Each Recharge call assigns a new query result here, so a reference
    /// returned earlier by GetMessages keeps the older rows.
    /// </summary>
    private DAO.Social_networks social_networksDAO;

    /// <summary>
    /// Half-day base spacing between feed times; SetNextTimeFeed jitters it by up to half its own
    /// size either way.
    /// </summary>
    private float baseTimeFeed = 0.5f;
    private float nextTimeFeed;



    /// <summary>
    /// Upper bound of the numbered suffix on lore keys; tweetLore draws a suffix from 1 to this
    /// value inclusive.
    /// </summary>
    private int num_random_messages = 10;   
    /// <summary>
    /// Starts with an empty follower list. RechargeFriends or CreateNewFollower must fill it before
    /// the influencer and fan generators run, since they index it at a random position without
    /// checking its count.
    /// </summary>
    public SocialNetworkDAO()
    {
        friendList = new List<SocialNetworkFriend>();
        photoCache = new Dictionary<string, Sprite>();
              
  
    }

    private void SetNextTimeFeed()
    {
        // Next feed time is 0.5 days ahead plus a random offset in [-0.25, 0.25], so with
        // current_day 10 it lands between 10.25 and 10.75.
        nextTimeFeed = Game.instance.GetEngine().current_day + baseTimeFeed + UnityEngine.Random.Range(-baseTimeFeed * 0.5f, baseTimeFeed * 0.5f);
    }


    /// <summary>
    /// Returns the cached featured list and rebuilds it only when there is none or the countdown
    /// has gone negative. A rebuild takes the last 30 days of rows of Type 0, 1 and 2, each sorted
    /// by Weight highest first, and interleaves them by rank. It stops after a round that takes an
    /// entry from all three lists or once three or more entries are in, so the result holds zero to
    /// four rows.
    /// </summary>
    public DAO.Social_networks getDestacados()
    {
        if(newnet==null|| days_to_refresh < 0)
        {
            // The countdown is reset from the balance value before the build, so the next rebuild
            // waits that many daily updates plus one.
            days_to_refresh = (int)DAO.DAOExcel.Game_balance.socialmedia_hourly_time.Value;
            // A fresh list replaces the cache, so the previous featured rows are dropped rather
            // than merged.
            newnet = new DAO.Social_networks();
            DAO.Social_networks net_brand = new DAO.Social_networks();

            DAO.Social_networks net_livers = new DAO.Social_networks();
            DAO.Social_networks net_fans = new DAO.Social_networks();
            // The comparer compares p2 to p1, which sorts by Weight descending. The date test is
            // strict, so a row dated exactly 30 days back is left out.
            net_brand.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Date > Engine.Get().current_day - 30 && o.Type == 0, (p1, p2) => p2.Weight.CompareTo(p1.Weight));
            net_livers.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Date > Engine.Get().current_day - 30 && o.Type == 1, (p1, p2) => p2.Weight.CompareTo(p1.Weight));
            net_fans.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Date > Engine.Get().current_day - 30 && o.Type == 2, (p1, p2) => p2.Weight.CompareTo(p1.Weight));
            // The longest of the three lists bounds the rounds; a shorter list simply stops
            // contributing after its last rank.
            int max = Mathf.Max(Mathf.Max(net_brand.Count, net_livers.Count), net_fans.Count);
            // Counts additions across all rounds, not per round.
            int contador = 0;
            for (int i = 0; i < max; i++)
            {
                if (net_brand.Count > i)
                {
                    contador++;
                    newnet.Add(net_brand[i]);
                }
                if (net_livers.Count > i)
                {
                    contador++;
                    newnet.Add(net_livers[i]);

                }
                if (net_fans.Count > i)
                {
                    contador++;
                    newnet.Add(net_fans[i]);

                }

                // All three lists have a rank-i entry, so this round has added one of each and the
                // build stops.
                if ((net_fans.Count > i && net_brand.Count > i && net_livers.Count > i)) 
                {
                    return newnet;
                }
                // Example: with 2 rows in the first list, none in the second and 2 in the third,
                // round 0 adds two (total 2) and round 1 adds two more (total 4), so the build
                // stops with four rows. With one list of 5 rows and the others empty, three rounds
                // add one each and it stops at 3.
                if(contador>=3)
                {
                    return newnet;
                }
            }
        }      
        // Also reached when all lists are empty or the rounds run out before the threshold,
        // leaving fewer rows in the cache.
        return newnet;
    }

    /// <summary>
    /// Scans the publication rows of the given type, matched by the enum's name string, and keeps
    /// the one with the highest Weight_outstanding. The strict comparison keeps the first of equal
    /// rows, and an empty list yields null.
    /// </summary>
    DAO.Socialmedia_publication_data getMoreWeight(YoutubersEnums.Socialmedia_Type st)
    {
        DAO.Socialmedia_publication_data mp = null;
        List<DAO.Socialmedia_publication_data> lmp;
        lmp = DAO.DAOExcel.Socialmedia_publication_data.fillByType(st.ToString());
        for (int i = 0; i < lmp.Count; i++)
        {
            if (mp != null)
            {
                if (lmp[i].Weight_outstanding > mp.Weight_outstanding)
                {
                    mp = lmp[i];
                }
            } else mp = lmp[i];
        }
        return mp;
    }

    void createGamingTweet(DAO.Agenda fd, string literal, long weigth)
    {
        // Only agenda entries of Type 2 produce a post; any other entry is ignored silently.
        if (fd.Type == 2)
        {
            // Extra_data must hold an integer event id here, because int.Parse throws on anything
            // else.
            DAO.Event evento = EventDAO.GetEvent(int.Parse(fd.Extra_data));
            string evento_name = LocaleManager.getLiteral(evento.Name);
            // The localized event name fills the "event" placeholder of the chosen literal.
            string str_final = LocaleManager.getLiteral(literal, "event", evento_name);
            DAO.Company_data c = CompanyDAO.GetCompanyById(evento.Id_company);
            Sprite icon = null;
            // The company image is attached only when the company is found; otherwise the post has
            // no icon.
            if (c != null)
                icon = CompanyDAO.GetCompanyImage(c);
            // No flag is set on the event, so later days can post it again. CreateNewRowCompany
            // only blocks a copy with the same date, message and company.
            CreateNewRowCompany(evento.Id_company, str_final, icon, weigth, YoutubersEnums.Socialmedia_Type.brand);
        }
    }

    /// <summary>
    /// Posts at most once per event: the Tweeted flag is checked first, then set and saved right
    /// after posting.
    /// </summary>
    void createTweet(DAO.Event evento, string literal, long weigth)
    {
        if (evento.Tweeted == 0)
        {
            DAO.Company_data c = CompanyDAO.GetCompanyById(evento.Id_company);
            Sprite icon = null;
            if (c != null)
                icon = CompanyDAO.GetCompanyImage(c);
            CreateNewRowCompany(evento.Id_company, literal, icon, weigth, YoutubersEnums.Socialmedia_Type.brand);
            // The flag is set even when CreateNewRowCompany declines to save (a duplicate or
            // company id 0), so such an event is not tried again.
            evento.Tweeted = 1;
            evento.Save();
        }
    }

    /// <summary>
    /// Picks the brand generator for the player's channel type. Fashion, Life and any other value
    /// have none and return false.
    /// </summary>
    bool tweetBrand(ChannelDAO.ChannelType ctype)
    {
        bool done=false;
        switch (ctype)
        {
            case ChannelDAO.ChannelType.Cocina: //culinario
                done = cookingTweetPublish();
                break;
            case ChannelDAO.ChannelType.Fashion:
                break;
            case ChannelDAO.ChannelType.Gaming: //gaming
                done=gamingTweetPublish();
                break;
            case ChannelDAO.ChannelType.Life:
                break;
            case ChannelDAO.ChannelType.Music: //musica
                done=musicTweetPublish();
                break;
        }
        return done;
    }

    bool cookingTweetPublish()
    {
        // One current_day snapshot is used for every date window below.
        float todayNowYeahYeah = Game.instance.GetEngine().current_day;
        List<DAO.Socialmedia_publication_data> pub_data = DAO.DAOExcel.Socialmedia_publication_data.fillByType(YoutubersEnums.Socialmedia_Type.brand.ToString());
        int max_random_reminders = 5; //{0}, te recuerdo que se estrena esta semana. No te pierdas la oportunidad, que {0} está a a la vuelta de la esquina...etc
        long modificador_de_peso_result_good= 10;
        long modificador_de_peso_result_bad= 10;
        long modificador_de_peso_event_alert= 10;
        // Weights default to 10 and come from publication rows whose keys start with each prefix.
        // When several rows match, the last one read wins.
        for (int i = 0; i < pub_data.Count; i++)
        {                   
            if (pub_data[i].Keys.StartsWith("social_brand_event_alert"))
            {
                modificador_de_peso_event_alert = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys.StartsWith("social_brand_event_result_good"))
            {
                modificador_de_peso_result_good = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys.StartsWith("social_brand_event_result_bad"))
            {
                modificador_de_peso_result_bad = pub_data[i].Weight_outstanding;
            }
        }
        bool some_is_posted = false;
        string subject = "cooking";
        List<DAO.Agenda> posibles = Game.instance.GetEngine().agendaDAO.GetNextTen(todayNowYeahYeah);
        foreach (DAO.Agenda a in posibles)//Info next events
        {
            long id_evento = 0;
            // TryParse leaves the id at 0 on a non-numeric Extra_data instead of throwing.
            long.TryParse(a.Extra_data, out id_evento);
            DAO.Event evento = Game.instance.GetEngine().events.GetEvent((int)id_evento);
            if (evento != null)
            {
                // Only events that are already paid or have no cost are announced.
                if (evento.Payed == 1 || evento.Cost == 0)
                {
                    // This goes through createGamingTweet, which posts only for agenda Type 2, yet
                    // some_is_posted is set for every qualifying event. The suffix runs from 1 to
                    // max_random_reminders, since Range's int upper bound is exclusive.
                    createGamingTweet(a, "social_brand_event_alert_" + subject + "_" + UnityEngine.Random.Range(1, max_random_reminders + 1), modificador_de_peso_event_alert);
                    some_is_posted = true;
                }
            }           
        }
        // Result posts are made only for the last ten past events that map to one of the three
        // restaurant event types.
        DAO.Events past_events = EventDAO.GetLastTenPastEvents();
        foreach (DAO.Event pe in past_events)
        {
            DAO.Event_data ed = DAO.DAOExcel.Event_data.getByid(pe.Id_event);
            if (ed != null)
            {
                EventDAO.EType e_type = (EventDAO.EType)ed.Type;
                if (e_type == EventDAO.EType.Restaurante1 || e_type == EventDAO.EType.Restaurante2 || e_type == EventDAO.EType.Restaurante3)
                {
                    DAO.Cocina_desafio_data ny = DesafioDAO.GetDesafioData(pe);
                    // Without challenge data the mark falls back to the enum default. The check
                    // below needs the data anyway, so that case takes the bad branch.
                    DesafioDAO.DesafioMark dm = ny != null ? DesafioDAO.calculateDesafioMark((int)ny.Puntuacion) : default(DesafioDAO.DesafioMark);
                    // A mark of 3 or more counts as a good result; everything else, including
                    // missing challenge data, is posted as bad, with suffixes 1 to 5.
                    if (ny != null && (int)dm >= 3)
                    {
                        string str_final = LocaleManager.getLiteral("social_brand_event_result_good_" + UnityEngine.Random.Range(1, 6), "name", Game.instance.player[0].youtuber.name, "event", LocaleManager.getLiteral(pe.Name));
                        // createTweet flags the event, so each event gets only one post through
                        // it, whichever branch or generator reaches it first.
                        createTweet(pe, str_final, modificador_de_peso_result_good);
                        some_is_posted = true;
                    }
                    else
                    {
                        string str_final = LocaleManager.getLiteral("social_brand_event_result_bad_" + UnityEngine.Random.Range(1, 6), "name", Game.instance.player[0].youtuber.name, "event", LocaleManager.getLiteral(pe.Name));
                        createTweet(pe, str_final, modificador_de_peso_result_bad);
                        some_is_posted = true;
                    }
                }        
            }                                
        }
        return some_is_posted;
    }

    /// <summary>
    /// Follows the cooking generator's shape, adding songs. It posts reminders for songs launched
    /// within the last day, announcements for songs launching six to seven days ahead, alerts for
    /// upcoming paid or free events, and results for recent concerts.
    /// </summary>
    bool musicTweetPublish()
    {
        float todayNowYeahYeah = Game.instance.GetEngine().current_day;
        List<DAO.Socialmedia_publication_data> pub_data = DAO.DAOExcel.Socialmedia_publication_data.fillByType(YoutubersEnums.Socialmedia_Type.brand.ToString());
        int max_random_announce = 10; //{0} te informa que el DJ{1}, va a lanzar una nueva vídeo {2}, que esperáis con impaciencia,,,,etc
        int max_random_reminders = 10; //{0}, te recuerdo que se estrena esta semana. No te pierdas la oportunidad, que {0} está a a la vuelta de la esquina...etc
        int max_random_alert = 5; //{0}, te recuerdo que se estrena esta semana. No te pierdas la oportunidad, que {0} está a a la vuelta de la esquina...etc


        long announce_max_posibles = 10;
        long reminder_max_posibles = 10;
        long modificador_de_peso_announce = 10;
        long modificador_de_peso_reminder = 10;
        long modificador_de_peso_event_alert = 10;
        long modificador_de_peso_event_result_good = 10;
        long modificador_de_peso_event_result_bad = 10;



        // Release and reminder settings need an exact key match and also supply the tweet cap and
        // the number of key variants. Alert and result weights use prefix matches, with the last
        // match winning.
        for (int i = 0; i < pub_data.Count; i++)
        {
            if (pub_data[i].Keys == "social_brand_available_release")
            {
                announce_max_posibles = pub_data[i].Max_tweet; //maximo numero de tweets sobre el tema
                max_random_announce = (int)pub_data[i].Num_keys;
                modificador_de_peso_announce = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_brand_available_reminder")
            {
                reminder_max_posibles = pub_data[i].Max_tweet; //maximo numero de tweets sobre el tema
                max_random_reminders = (int)pub_data[i].Num_keys;
                modificador_de_peso_reminder = pub_data[i].Weight_outstanding;
            }            
            if (pub_data[i].Keys.StartsWith("social_brand_event_alert"))
            {
                modificador_de_peso_event_alert = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys.StartsWith("social_brand_event_result_good"))
            {
                modificador_de_peso_event_result_good = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys.StartsWith("social_brand_event_result_bad"))
            {
                modificador_de_peso_event_result_bad = pub_data[i].Weight_outstanding;
            }
        }



        bool some_is_posted = false;
        string subject = "music";
        

        DAO.Music_songs availablesongs = new DAO.Music_songs();
        // The window [today - 1, today] is inclusive at both ends; with today 12.4 it takes launch
        // dates from 11.4 to 12.4.
        availablesongs.FillData(o => o.Launch_date >= todayNowYeahYeah - 1 && o.Launch_date <= todayNowYeahYeah, null, 1);
        // The reminder count is capped by the table's Max_tweet value, or 10 when no row matches.
        int count = Mathf.Min(availablesongs.Count, (int)reminder_max_posibles);
        for (int i = 0; i < count; i++)
        {
            string str_final = LocaleManager.getLiteral("social_brand_available_reminder_" + subject + "_" + UnityEngine.Random.Range(1, max_random_reminders + 1), "song", availablesongs[i].Name);
            CreateNewRowCompany(availablesongs[i].Id_company_discografica, str_final, null, modificador_de_peso_reminder, YoutubersEnums.Socialmedia_Type.brand);
            some_is_posted = true;
        }
        // Emptied before reuse so the announcements do not include the reminder songs.
        availablesongs.Clear();
        // Takes songs launching six to seven days ahead; the "days" placeholder is always filled
        // with 7.
        availablesongs.FillData(o => o.Launch_date >= todayNowYeahYeah + 6 && o.Launch_date <= todayNowYeahYeah + 7, null, 1);

        count = Mathf.Min(availablesongs.Count, (int)announce_max_posibles);
        for (int i = 0; i < count; i++)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("song", availablesongs[i].Name);
            data.Add("company_name", CompanyDAO.GetCompanyById( availablesongs[i].Id_company_discografica).Name);
            data.Add("days", "7");
            string str_final = LocaleManager.getLiteral("social_brand_available_release_" + subject + "_" + UnityEngine.Random.Range(1, max_random_announce + 1), data);
            CreateNewRowCompany(availablesongs[i].Id_company_discografica, str_final, null, modificador_de_peso_announce, YoutubersEnums.Socialmedia_Type.brand);
            some_is_posted = true;
        }
        //eventos  
        List<DAO.Agenda> posibles = Game.instance.GetEngine().agendaDAO.GetNextTen(todayNowYeahYeah);
        foreach (DAO.Agenda a in posibles)//Info next events
        {
            long id_evento = 0;
            long.TryParse(a.Extra_data, out id_evento);
            DAO.Event evento = Game.instance.GetEngine().events.GetEvent((int)id_evento);
            if (evento != null)
            {
                if (evento.Payed==1 || evento.Cost == 0)
                {
                    // Unlike the cooking path, this builds the alert text itself and posts through
                    // createTweet, so each event is alerted once and then carries the Tweeted
                    // flag.
                    string str_final = LocaleManager.getLiteral("social_brand_event_alert_" + subject + "_" + UnityEngine.Random.Range(1, max_random_alert + 1), "event", LocaleManager.getLiteral(evento.Name));                    
                    createTweet(evento, str_final, modificador_de_peso_event_alert);
                    some_is_posted = true;
                }
            } 
        }
        DAO.Events past_events = EventDAO.GetLastTenPastEvents();
        foreach (DAO.Event pe in past_events)
        {
            DAO.Event_data ed = DAO.DAOExcel.Event_data.getByid(pe.Id_event);
            if (ed != null)
            {
                EventDAO.EType e_type = (EventDAO.EType)ed.Type;
                if (ed != null)
                {
                    // Only the three concert event types get a result post.
                    if (e_type == EventDAO.EType.Concierto1 || e_type == EventDAO.EType.Concierto2 || e_type == EventDAO.EType.Concierto3)
                    {
                        //concert
                        DAO.Concert_data cd = ConcertDAO.GetConcertById(pe.Param1);
                        ConcertDAO.ConcertMark cm = ConcertDAO.getConcertMark(cd);
                        // A concert mark of 3 or more is posted as good and anything else as bad.
                        // The suffix range reuses max_random_alert, 1 to 5.
                        if (cd != null && (int)cm >= 3)
                        {
                            string str_final = LocaleManager.getLiteral("social_brand_event_result_good_" + UnityEngine.Random.Range(1, max_random_alert + 1), "name", Game.instance.player[0].youtuber.name, "event", LocaleManager.getLiteral(pe.Name));
                            createTweet(pe, str_final, modificador_de_peso_event_result_good);
                            some_is_posted = true;
                        }
                        else
                        {
                            string str_final = LocaleManager.getLiteral("social_brand_event_result_bad_" + UnityEngine.Random.Range(1, max_random_alert + 1), "name", Game.instance.player[0].youtuber.name, "event", LocaleManager.getLiteral(pe.Name));
                            createTweet(pe, str_final, modificador_de_peso_event_result_bad);
                            some_is_posted = true;
                        }
                    }
                }
            }                                    
        }
        return some_is_posted;
    }
    /// <summary>
    /// Gaming version of the brand generator. It restricts games to the current savegame and reads
    /// every setting by exact key rather than by prefix.
    /// </summary>
    bool gamingTweetPublish()
    {
       
        float todayNowYeahYeah = Game.instance.GetEngine().current_day;
        List<DAO.Socialmedia_publication_data> pub_data = DAO.DAOExcel.Socialmedia_publication_data.fillByType(YoutubersEnums.Socialmedia_Type.brand.ToString());
        int max_random_announce = 10;//juego x disponible ya
        int max_random_reminders = 10;//te recuerdo que el juego x ya disponible xxx
        int max_random_alert = 5;//realizaras el lunes el evento, tenemos muchas ganas que empiece,,,,,

        long announce_max_posibles = 10;
        long reminder_max_posibles = 10;
        long modificador_de_peso_announce = 10;
        long modificador_de_peso_reminder = 10;
        long modificador_de_peso_event_new = 10;
        long modificador_de_peso_event_alert = 10;
        long modificador_de_peso_event_result_good = 10;
        long modificador_de_peso_event_result_bad = 10;

        for (int i = 0; i < pub_data.Count; i++)
        {
            if (pub_data[i].Keys == "social_brand_available_release")
            {
                announce_max_posibles = pub_data[i].Max_tweet; //maximo numero de tweets sobre el tema
                max_random_announce = (int)pub_data[i].Num_keys;
                modificador_de_peso_announce = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_brand_available_reminder")
            {
                reminder_max_posibles = pub_data[i].Max_tweet; //maximo numero de tweets sobre el tema
                max_random_reminders = (int)pub_data[i].Num_keys;
                modificador_de_peso_reminder = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_brand_event_new")
            {
                modificador_de_peso_event_new = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_brand_event_alert")
            {
                modificador_de_peso_event_alert = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_brand_event_result_good")
            {
                modificador_de_peso_event_result_good = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_brand_event_result_bad")
            {
                modificador_de_peso_event_result_bad = pub_data[i].Weight_outstanding;
            }
        }
        bool some_is_posted = false;
        string subject = "gaming";
        
        DAO.Gaming_games availablegames = new DAO.Gaming_games();           
        // Takes games of this savegame launched in [today - 1, today], capped by the reminder
        // Max_tweet.
        availablegames.FillData(o => o.Launch_date >= todayNowYeahYeah -1 && o.Launch_date <= todayNowYeahYeah && o.Id_savegame==Game.instance.GetEngine().savegameData.Id, null, 1);
        int count = Mathf.Min(availablegames.Count, (int)reminder_max_posibles);
        for (int i = 0; i < count; i++)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // The platform id is turned into an enum name and then into the full console name
            // shown in the text.
            data.Add("console_name", GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName( availablegames[i].Id_platform)));
            data.Add("game", availablegames[i].Name);
            string str_final = LocaleManager.getLiteral("social_brand_available_reminder_" + subject + "_" + UnityEngine.Random.Range(1, max_random_reminders + 1), data);           
            CreateNewRowCompany(availablegames[i].Id_company, str_final, null, modificador_de_peso_reminder, YoutubersEnums.Socialmedia_Type.brand);
            some_is_posted = true;
        }
        availablegames.Clear();
        // Takes games launching six to seven days ahead; the "days" placeholder is always 7.
        availablegames.FillData(o => o.Launch_date >= todayNowYeahYeah+6 && o.Launch_date <= todayNowYeahYeah+7 && o.Id_savegame == Game.instance.GetEngine().savegameData.Id, null, 1);
        //"Aquí tenéis toda la info del juego x...anuncio de cualquier índole..{0}" con los juegos del tema
        count = Mathf.Min(availablegames.Count, (int)announce_max_posibles);
        for (int i = 0; i < count; i++)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("console_name", GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(availablegames[i].Id_platform)));
            data.Add("game", availablegames[i].Name);
            data.Add("days", "7");
            string str_final = LocaleManager.getLiteral("social_brand_available_release_" + subject + "_" + UnityEngine.Random.Range(1, max_random_announce + 1), data);
            // publicidad sobre lanzamiento juego el 7 de lanzamiento         
            CreateNewRowCompany(availablegames[i].Id_company,str_final, null, modificador_de_peso_announce, YoutubersEnums.Socialmedia_Type.brand);
            some_is_posted = true;
        }
        // Every one of the next ten agenda entries sets some_is_posted, though createGamingTweet
        // posts only for Type 2 entries and CreateNewRowCompany may still reject a duplicate.
        List<DAO.Agenda> posibles = Game.instance.GetEngine().agendaDAO.GetNextTen(todayNowYeahYeah);
        foreach (DAO.Agenda a in posibles)
        {
            createGamingTweet(a, "social_brand_event_alert_"+subject+"_" + UnityEngine.Random.Range(1, max_random_alert + 1), modificador_de_peso_event_alert);
            some_is_posted = true;
        }
        posibles.Clear();
        // The same agenda query, anchored at today - 7, feeds the new-event text with its own
        // weight and suffixes 1 to max_random_alert.
        posibles = Game.instance.GetEngine().agendaDAO.GetNextTen(todayNowYeahYeah-7);
        foreach (DAO.Agenda a in posibles)
        {
            createGamingTweet(a, "social_brand_event_new_" + UnityEngine.Random.Range(1, max_random_alert + 1), modificador_de_peso_event_new);
            some_is_posted = true;
        }
        DAO.Events past_events = EventDAO.GetLastTenPastEvents();
        foreach (DAO.Event pe in past_events)
        {
            // Attended events that have a company get a result post judged by Dress_score: a
            // positive score is good, and zero or below is bad.
            if (pe != null && pe.Assisted == 1 && pe.Id_company!=0)
            {
                string str_final ="";
                if (pe.Dress_score>0)
                {
                    str_final = LocaleManager.getLiteral("social_brand_event_result_good_" + UnityEngine.Random.Range(1, max_random_alert + 1), "name", Game.instance.player[0].youtuber.name, "event", LocaleManager.getLiteral(pe.Name));
                } else
                {
                    str_final = LocaleManager.getLiteral("social_brand_event_result_bad_" + UnityEngine.Random.Range(1, max_random_alert + 1), "name", Game.instance.player[0].youtuber.name, "event", LocaleManager.getLiteral(pe.Name));
                }
               
                DAO.Company_data c = CompanyDAO.GetCompanyById(pe.Id_company);
                Sprite icon = null;
                if (c != null)
                    icon = CompanyDAO.GetCompanyImage(c);
                // Both outcomes are posted with the good-result weight. The post does not check
                // Tweeted, so only Exist's same-date test blocks repeats.
                CreateNewRowCompany(pe.Id_company, str_final, icon, modificador_de_peso_event_result_good, YoutubersEnums.Socialmedia_Type.brand);
                some_is_posted = true;
            }
            else
            {
                // Events not attended, or without a company, go through createTweet and so get the
                // new-event text once.
                createTweet(pe, LocaleManager.getLiteral("social_brand_event_new_" + UnityEngine.Random.Range(1, max_random_alert + 1), "event", LocaleManager.getLiteral(pe.Name)), modificador_de_peso_event_new);
                some_is_posted = true;
            }                                 
        }
        return some_is_posted;
    }
    /// <summary>
    /// Posts the same literal once per game, under each game's company, when type is 0, and reports
    /// whether anything was posted.
    /// </summary>
    bool publicGameBrandTweet(DAO.Gaming_games games, string literal, long peso, int type)
    {
        bool some_is_posted = false;
        for (int i = 0; i < games.Count; i++)
        {
            switch (type)
            {
                case 0://publications brand
                    CreateNewRowCompany(games[i].Id_company, literal, null, peso, YoutubersEnums.Socialmedia_Type.brand);
                    some_is_posted = true;
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }
        }
        return some_is_posted;
    }
    /// <summary>
    /// Influencer counterpart of tweetBrand: Cocina, Gaming and Music have generators, and other
    /// types return false.
    /// </summary>
    bool tweetInfluencers(ChannelDAO.ChannelType ctype)
    {
        bool done = false;
        switch (ctype)
        {
            case ChannelDAO.ChannelType.Cocina: //culinario
                done = tweetInfluencersCocina();
                break;
            case ChannelDAO.ChannelType.Fashion:
                break;
            case ChannelDAO.ChannelType.Gaming: //gaming
                done = tweetInfluencersGaming();
                break;
            case ChannelDAO.ChannelType.Life:
                break;
            case ChannelDAO.ChannelType.Music: //musica
                done = tweetInfluencersMusic();
                break;
        }
        return done;
    }
    /// <summary>
    /// Posts one trending-recipe message from a random follower with a generated cover image. It
    /// returns true as soon as the cover is requested, which is before the post exists.
    /// </summary>
    bool tweetInfluencersCocina()
    {
        bool some_is_posted = false;
        List<DAO.Socialmedia_publication_data> pub_data = DAO.DAOExcel.Socialmedia_publication_data.fillByType(YoutubersEnums.Socialmedia_Type.influencer.ToString());
        // Defaults of 0 make the suffix draw Range(1, 1), which returns 1. Without a table row,
        // the key therefore ends in _1 and the post has weight 0.
        int max_random_tend = 0;//las top de #lastnight 
        int max_random_fact = 0;//cocina un clásico de la literatura
        long tend_weight = 0;
        long fact_weight = 0;

        for (int i = 0; i < pub_data.Count; i++)
        {
            if (pub_data[i].Keys == "social_influencer_trending")
            {
                max_random_tend = (int)pub_data[i].Num_keys;
                tend_weight = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_influencer_tips")
            {
                max_random_fact = (int)pub_data[i].Num_keys;
                fact_weight = pub_data[i].Weight_outstanding;
            }
        }

        //select some friend
        float todayNowYeahYeah = Game.instance.GetEngine().current_day;
        // Random index into friendList, so at least one follower is required.
        SocialNetworkFriend sf = friendList[UnityEngine.Random.Range(0, friendList.Count)];


        // tendencia  Cocina    {0}{1}//información vídeo receta
        DAO.Cocina_recetas recetas = new DAO.Cocina_recetas();
        // Only recipes launched by today are candidates; with none, nothing is posted and false is
        // returned.
        recetas.FillData(o => o.Launch_date <= todayNowYeahYeah, null, 1);
        if (recetas.Count > 0)
        {
            DAO.Cocina_receta recetada = recetas[UnityEngine.Random.Range(0, recetas.Count)];
            string str_final = LocaleManager.getLiteral("social_influencer_trending_cooking_" + UnityEngine.Random.Range(1, max_random_tend + 1), "recipe", recetada.Name);
            // The cover type is drawn from the music video types.
            VideoMaker.VideoType type = VideoMaker.MusicVideoTypes[UnityEngine.Random.Range(0, VideoMaker.MusicVideoTypes.Length)];
            // The cover arrives through a callback whose closure keeps sf and str_final. The row
            // is created only when the callback runs, with a sprite covering the whole texture and
            // a centred pivot.
            VideoCaratulaGenerator.Instance.GetCaratulaForVideo(sf.youtuber, recetada, type, this, (tex, data) =>
            {
                Sprite sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                CreateNewRow(sf.youtuber.GetID(), str_final, sprite, tend_weight, YoutubersEnums.Socialmedia_Type.influencer);
            });
            // Set as soon as the cover is requested, so DaylyUpdate may queue its notification
            // before the row is saved.
            some_is_posted = true;
        }
        return some_is_posted;
    }
    /// <summary>
    /// Same flow as the recipe version but for launched songs; it also picks a random instrument
    /// for the cover.
    /// </summary>
    bool tweetInfluencersMusic()
    {
        bool some_is_posted = false;
        List<DAO.Socialmedia_publication_data> pub_data = DAO.DAOExcel.Socialmedia_publication_data.fillByType(YoutubersEnums.Socialmedia_Type.influencer.ToString());
        int max_random_tend = 0;//las top de #lastnight 
        int max_random_fact = 0;//cocina un clásico de la literatura
        long tend_weight = 0;
        long fact_weight = 0;

        for (int i = 0; i < pub_data.Count; i++)
        {
            if (pub_data[i].Keys == "social_influencer_trending")
            {
                max_random_tend = (int)pub_data[i].Num_keys;
                tend_weight = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_influencer_tips")
            {
                max_random_fact = (int)pub_data[i].Num_keys;
                fact_weight = pub_data[i].Weight_outstanding;
            }
        }

        //select some friend
        float todayNowYeahYeah = Game.instance.GetEngine().current_day;
        SocialNetworkFriend sf = friendList[UnityEngine.Random.Range(0, friendList.Count)];


        // tendencia  musica     {0}{1}//canción            
        DAO.Music_songs songs = new DAO.Music_songs();
        songs.FillData((o) => o.Launch_date <= todayNowYeahYeah, null, 1);


        if (songs.Count > 0)
        {
            DAO.Music_song songsada = songs[UnityEngine.Random.Range(0, songs.Count)];
            string str_final = LocaleManager.getLiteral("social_influencer_trending_music_" + UnityEngine.Random.Range(1, max_random_tend + 1), "song", songsada.Name);
            VideoMaker.VideoType type = VideoMaker.MusicVideoTypes[UnityEngine.Random.Range(0, VideoMaker.MusicVideoTypes.Length)];
            // The instrument id is drawn from 0 to 29 inclusive.
            DAO.Instrument_data instrumentdata = InstrumentDAO.GetInstrument(UnityEngine.Random.Range(0, 30));
            VideoCaratulaGenerator.Instance.GetCaratulaForVideo(sf.youtuber, songsada, instrumentdata, type, this, (tex, data) =>
            {
                Sprite sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                CreateNewRow(sf.youtuber.GetID(), str_final, sprite, tend_weight, YoutubersEnums.Socialmedia_Type.influencer);
            });
            some_is_posted = true;
        }
        return some_is_posted;
    }
    
    /// <summary>
    /// Same flow for launched games of the current savegame, using gaming video types for the
    /// cover.
    /// </summary>
    bool tweetInfluencersGaming()
    {
        bool some_is_posted = false;
        List<DAO.Socialmedia_publication_data> pub_data = DAO.DAOExcel.Socialmedia_publication_data.fillByType(YoutubersEnums.Socialmedia_Type.influencer.ToString());
        int max_random_tend = 0;//las top de #lastnight 
        int max_random_fact = 0;//cocina un clásico de la literatura
        long tend_weight = 0;
        long fact_weight = 0;

        for (int i = 0; i < pub_data.Count; i++)
        {
            if (pub_data[i].Keys == "social_influencer_trending")
            {
                max_random_tend = (int)pub_data[i].Num_keys;
                tend_weight = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_influencer_tips")
            {
                max_random_fact = (int)pub_data[i].Num_keys;
                fact_weight = pub_data[i].Weight_outstanding;
            }
        }

        long trend = DAO.DAOExcel.Game_balance.socialmedia_influencer_trending.Value;
        //select some friend
        float todayNowYeahYeah = Game.instance.GetEngine().current_day;
        SocialNetworkFriend sf = friendList[UnityEngine.Random.Range(0, friendList.Count)];

        

        // tendencia tematica {0}{1}//titulo        
        DAO.Gaming_games juegoTrending1 = new DAO.Gaming_games();
        // Filters by the current savegame id as well as by launch date.
        juegoTrending1.FillData((o) => o.Launch_date <= todayNowYeahYeah && o.Id_savegame == Game.instance.GetEngine().savegameData.Id, null, 1);
        if(juegoTrending1.Count>0)
        {
            DAO.Gaming_game juegada = juegoTrending1[UnityEngine.Random.Range(0, juegoTrending1.Count)];
            string str_final2 = LocaleManager.getLiteral("social_influencer_trending_gaming_" + UnityEngine.Random.Range(1, max_random_tend + 1), "game", juegada.Name);
            VideoMaker.VideoType type = VideoMaker.GamingVideoTypes[UnityEngine.Random.Range(0, VideoMaker.GamingVideoTypes.Length)];
            VideoCaratulaGenerator.Instance.GetCaratulaForVideo(sf.youtuber, juegada, type, this, (tex, data) =>
            {
                Sprite sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                CreateNewRow(sf.youtuber.GetID(), str_final2, sprite, tend_weight, YoutubersEnums.Socialmedia_Type.influencer);
            }); some_is_posted = true;
        }
        return some_is_posted;

    }


    /// <summary>
    /// Fan posts driven by the player's channel desires against two balance thresholds. Each desire
    /// below the bad threshold gives one bad post, up to three, each from its own random follower.
    /// Only when no desire is low does any desire above the good threshold give a single good post.
    /// </summary>
    bool tweetFans()
    {
        List<DAO.Socialmedia_publication_data> pub_data = DAO.DAOExcel.Socialmedia_publication_data.fillByType(YoutubersEnums.Socialmedia_Type.fan.ToString());
        int max_random_bad = 0;
        int max_random_good = 0;
        long bad_weight=0;
        long good_weight=0;
       
        for (int i = 0; i < pub_data.Count; i++)
        {
            if (pub_data[i].Keys == "social_fan_moral_bad")
            {
                max_random_bad = (int)pub_data[i].Num_keys;
                bad_weight = pub_data[i].Weight_outstanding;
            }
            if (pub_data[i].Keys == "social_fan_moral_good")
            {
                max_random_good = (int)pub_data[i].Num_keys;
                good_weight = pub_data[i].Weight_outstanding;
            }
        }

        bool some_is_posted =false;
        long bad_moral = DAO.DAOExcel.Game_balance.socialmedia_fan_moral_bad.Value;
        long good_moral = DAO.DAOExcel.Game_balance.socialmedia_fan_moral_good.Value;
        
       DAO.Channel channel = ChannelDAO.getChannel();
        //moral Fan
        if (channel.ContentDesire< bad_moral || channel.ExposureDesire < bad_moral || channel.PublicationDesire < bad_moral) //"{0}, estoy hater de tu canal "XXX"
        {
            

            // Each desire is tested on its own, so one update can produce two or three posts.
            if (channel.ContentDesire < bad_moral)
            {
                some_is_posted = true;

                SocialNetworkFriend sf = friendList[UnityEngine.Random.Range(0, friendList.Count)];
                string str_final = LocaleManager.getLiteral("social_fan_moral_bad_content_" + UnityEngine.Random.Range(1, max_random_bad + 1), "name", Game.instance.player[0].youtuber.name);
                CreateNewRow(sf.youtuber.GetID(), str_final, null, bad_weight, YoutubersEnums.Socialmedia_Type.fan);
            }
            if (channel.ExposureDesire < bad_moral)
            {
                some_is_posted = true;

                SocialNetworkFriend sf = friendList[UnityEngine.Random.Range(0, friendList.Count)];
                string str_final = LocaleManager.getLiteral("social_fan_moral_bad_exposure_" + UnityEngine.Random.Range(1, max_random_bad + 1), "name", Game.instance.player[0].youtuber.name);
                CreateNewRow(sf.youtuber.GetID(), str_final, null, bad_weight, YoutubersEnums.Socialmedia_Type.fan);
            }
            if (channel.PublicationDesire < bad_moral)
            {
                some_is_posted = true;

                SocialNetworkFriend sf = friendList[UnityEngine.Random.Range(0, friendList.Count)];
                string str_final = LocaleManager.getLiteral("social_fan_moral_bad_publication_" + UnityEngine.Random.Range(1, max_random_bad + 1), "name", Game.instance.player[0].youtuber.name);
                CreateNewRow(sf.youtuber.GetID(), str_final, null, bad_weight, YoutubersEnums.Socialmedia_Type.fan);
            }
        }
        else if (channel.ContentDesire > good_moral || channel.ExposureDesire > good_moral || channel.PublicationDesire > good_moral)  // "{0} sigoi sin entender tu cana, pero me he cagao"
        {
            some_is_posted = true;
            SocialNetworkFriend sf = friendList[UnityEngine.Random.Range(0, friendList.Count)];
            string str_final = LocaleManager.getLiteral("social_fan_moral_good_" + UnityEngine.Random.Range(1, max_random_good + 1), "name", Game.instance.player[0].youtuber.name);
            CreateNewRow(sf.youtuber.GetID(), str_final, null, good_weight, YoutubersEnums.Socialmedia_Type.fan);
        }
        return some_is_posted;
    }

    /// <summary>
    /// Makes one lore post per call from a random follower, naming another youtuber looked up from
    /// that follower's id. It returns false only when there are no followers.
    /// </summary>
    bool tweetLore()
    {
        //"lore sobre youtubers pasaodos"
        List<DAO.Socialmedia_publication_data> pub_data = DAO.DAOExcel.Socialmedia_publication_data.fillByType(YoutubersEnums.Socialmedia_Type.fan.ToString());
        int max_random = 0;
        long lore_weight=0;
        for (int i = 0; i < pub_data.Count; i++)
        {
            if (pub_data[i].Keys == "social_fan_lore")
            {
                max_random = (int)pub_data[i].Num_keys;
                lore_weight = pub_data[i].Weight_outstanding;
            }
        }

        if (friendList.Count > 0)
        {          
            SocialNetworkFriend sf = friendList[UnityEngine.Random.Range(0, friendList.Count)];
            DAO.Youtuber another_y = YoutuberDAO.GetRandomOtherYoutuber(sf.youtuber.GetID());//lores de viejos amigos          
            // The suffix range comes from num_random_messages, 1 to 10, not from the table's
            // Num_keys.
            string str_final = LocaleManager.getLiteral("social_fan_lore_generic_" + UnityEngine.Random.Range(1, num_random_messages + 1), "name_other", another_y.Name);//soy fan de otro canal x pero eres de mis favoritos
            // Posted as Unknown type with the lore weight from the fan table, which is 0 when the
            // key is missing.
            CreateNewRow(sf.youtuber.GetID(), str_final, null, lore_weight, YoutubersEnums.Socialmedia_Type.Unknown);           
            return true;
        }
        return false;
    }
    /// <summary>
    /// Does nothing unless the wall tutorial state and its post-tutorial step are both finished.
    /// </summary>
    public void publishDailyMessage(float current_day, int lastday, YoutuberController youtuber)
    {       
        bool publish_enabled = Engine.Get().tutorial.IsCompleted<TutorialStateMuro>() && Engine.Get().tutorial.IsPostTutorialfinished(TutorialManager.PostTutorial.Muro);

        if (publish_enabled)
        {            
            int count = (int)Mathf.Floor(current_day);
            float currentTime = Game.instance.GetEngine().current_day - count;
            count = count % 7;
            currentTime *= 24f;
           
            int h = (int)Mathf.Floor(currentTime);
            

          
        }
    }


    /// <summary>
    /// Daily driver, called once per game day. It lowers the featured countdown, runs the
    /// generators for the player's channel type and, if any reported a post, queues one
    /// social-network notification.
    /// </summary>
    public void DaylyUpdate()
    {
        // Lowered before anything else, so getDestacados sees the new value on its next call.
        days_to_refresh--;
        DAO.Channel channel = ChannelDAO.getChannel();
        ChannelDAO.ChannelType ctype = (ChannelDAO.ChannelType)channel.Type;
        
        // Brand tweets
        bool publish =tweetBrand(ctype);
        //influencers (galixs)
        publish = tweetInfluencers(ctype) || publish;
        //fans al azar (amigues)
        publish =tweetInfluencers(ctype) || publish;
        publish =tweetFans()|| publish;
        // Lore always runs, and its result does not count toward the notification.
        tweetLore();

        // A new notification is not queued while one of the same type is still showing.
        if (publish && !UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.SOCIAL_NETWORK_POST))
        {
            
                UINotification.Data data = new UINotification.Data(UINotification.EType.SOCIAL_NETWORK_POST);
                data.title = LocaleManager.getLiteral("_notification_tweets_title");
                data.des = LocaleManager.getLiteral("_notification_tweets_desc");
                data.waitTime = 10;
                data.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data.type];
                data.on_top = false;
                data.color = UINotification.eventcolor.blue;
                data.type = UINotification.EType.SOCIAL_NETWORK_POST;
                // The callback hides the box with a 2f argument when it is invoked.
                data.callback = (uibox) =>
                {
                    uibox.HideNotification(2f);
                };
                UIController.instance.uiNotificationsManager.EnqueueNotification(data);            
        }
    }

    /// <summary>
    /// Builds a comment about the youtuber's channel from seven bands of a 0 to 99 roll: output
    /// rate, subscriber mood, subscribers per view, income, channel tips and game tips at 15% each,
    /// and upcoming events at 10%. A band whose condition does not hold leaves the response null,
    /// and the banal text is used instead.
    /// </summary>
    private string GetMessageNPCChannel(ChannelDAO.ChannelType _channelType, PlayerTalkState.ETalkSubject subject, YoutuberController yc)
    {
        string response = null;
        DAO.Channel channel = ChannelDAO.getChannel(_channelType, yc.GetID());
        int dice = UnityEngine.Random.Range(0, 100);
        if (dice < 15)
        {
            // Videos per day since creation: 30 videos in 40 days is 0.75 (too many), 3 in 40 is
            // 0.075 (too few), and 10 in 40 is 0.25, which falls through to banal. A channel
            // created today gives a zero divisor: a positive count becomes infinity (too many),
            // while zero videos gives NaN, which matches neither branch.
            float vidsday = channel.Num_videos / (Game.instance.GetEngine().current_day - channel.Creation_date);
            if (vidsday >= 0.5)
            {//muchos vídeos
                response = LocaleManager.getLiteral("social_comment_channel_toomuch_videos_" + UnityEngine.Random.Range(1, 3), "name", yc.data.Name);
            }
            else if (vidsday <= 0.1)
            {
                //pocos vídeos
                //{0} pero porque te cuesta publicar? Se necesitan más videos en tu canal,
                response = LocaleManager.getLiteral("social_comment_channel_toofew_videos_" + UnityEngine.Random.Range(1, 3), "name", yc.data.Name);
            }
        }
        else if (dice < 30)
        {
            // A status of 65 or more reads as happy and 35 or less as angry; values in between
            // give no comment here.
            if (channel.Status  >= 65)
            {
                //happy subs
                response = LocaleManager.getLiteral("social_comment_channel_happy_subs_" + UnityEngine.Random.Range(1, 3), "name", yc.data.Name);
            }
            else if (channel.Status <= 35)
            {
                //angry subs
                response = LocaleManager.getLiteral("social_comment_channel_angry_subs_" + UnityEngine.Random.Range(1, 3), "name", yc.data.Name);
            }
        }
        else if (dice < 45)
        {
            // "muchos subscriptores por visualización({0}"
            if (channel.Views > 0)
            {
                // Subscribers as a percentage of views: 50 of 10000 is 0.5 (too few), 400 of 10000
                // is 4 (too many), and values from 1 to 3 say nothing. The Views check avoids
                // dividing by zero.
                float subviewpercent = 100f * ((float)channel.Subscribers / (float)channel.Views);
                if (subviewpercent < 1)
                {
                    response = LocaleManager.getLiteral("social_comment_channel_toofew_subs_" + UnityEngine.Random.Range(1, 3));
                }
                else if (subviewpercent > 3)
                {
                    response = LocaleManager.getLiteral("social_comment_channel_toomuch_subs_" + UnityEngine.Random.Range(1, 3));
                }
            }
        }
        else if (dice < 60)
        {
            response = LocaleManager.getLiteral("social_comment_channel_income_" + UnityEngine.Random.Range(1, 4));
        }
        else if (dice < 75)//preguntas del foro,normalitas
        {
            //"esto de la parada de los gatos está muy bien, yo tuve una racha pareciada, {0}
            response = LocaleManager.getLiteral("social_comment_channel_tips_" + UnityEngine.Random.Range(1, 6));
        }
        else if (dice < 90)//preguntas del foro,normalitas

        {
            //c-j.socialmedia.comment.game.tips.1	UHMMMM, Creo que no le estás sacando el suficiente partido a los juegos. Investiga sus mecánicas, nunca los veas "de pasada" ... es una pena no sacarles el juego necesario ;)
            response = LocaleManager.getLiteral("social_comment_game_tips_" + UnityEngine.Random.Range(1, 6));
        }
        else // events future opinion
        {
            // Only runs when there is a next event; otherwise the banal fallback below applies.
            DAO.Event next = EventDAO.GetNext();
            if(next != null)
            response = LocaleManager.getLiteral("social_comment_future_events_" + UnityEngine.Random.Range(1, 4), "event", LocaleManager.getLiteral(next.Name));
        }

        // Fallback that guarantees a string whenever a band had nothing to say, with suffixes 1 to
        // 3.
        if (response == null)
        {
            response = LocaleManager.getLiteral("social_comment_channel_banal_" + UnityEngine.Random.Range(1, 4));
        }
        return response;
    }

    /// <summary>
    /// Picks one of five game topics from a 0 to 99 roll (20, 15, 25, 20 and 20 percent). Each
    /// topic sorts candidate games so that index 0 fits best and produces text only when that game
    /// passes a threshold; otherwise a banal genre comment is built.
    /// </summary>
    private string GetMessageNPCGame(ChannelDAO.ChannelType _channelType, PlayerTalkState.ETalkSubject subject, YoutuberController yc, float date)
    {
        string response = null;       
        int dice = UnityEngine.Random.Range(0, 100);
        DAO.Gaming_games games = new DAO.Gaming_games();
        if (dice < 20)
        {//"Las tasas de hype(1) durante a espera del juego (2)7 lo mantienen como uno de los más esperados, sientes la hipe por el juego?","social_comment_gaming_0","Sigo las hypes de los juegos de tu canal/se que xx estaran satisfechos :)",null),
            // Games of this savegame that are announced but not yet launched, highest Hype first;
            // the top one needs Hype of 7 or more.
            games.FillData(o => o.Anounce_date <= date && o.Launch_date >= date && o.Id_savegame == Game.instance.GetEngine().savegameData.Id, (p1, p2) => {
               
                int res = p2.Hype.CompareTo(p1.Hype);
                
                return res;
            }, 1);
            if(games.Count>= 1 && games[0].Hype >=7)//hype juego de plataforma
               response = LocaleManager.getLiteral("social_comment_games_futurehype_" + UnityEngine.Random.Range(1, 5), "console_name", GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(games[0].Id_platform)), "game_name", games[0].Name);


        }
        else if (dice < 35)
        {//"Las tasas de hype vuelven más interesantes algunos juegos: (3) Espero con impaciencia comerme las uñas con este juego (4)",
            games.FillData(o => o.Launch_date <= date && o.Retire_date>=date && o.Id_savegame == Game.instance.GetEngine().savegameData.Id, (p1, p2) =>
            {

                // Ranks by how far Hype exceeds Rating, and posts when the top game has Hype of at
                // least 6 and Rating of at most 5.
                int res = (p2.Hype-p2.Rating).CompareTo(p1.Hype - p1.Rating);
                
                return res;
            }, 1);
            if (games.Count >= 1 && games[0].Hype >= 6 && games[0].Rating <=5)//hype rating no superan expectativas
                response = LocaleManager.getLiteral("social_comment_games_badhype_" + UnityEngine.Random.Range(1, 4), "console_name", GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(games[0].Id_platform)), "game_name", games[0].Name);
        }
        else if (dice < 60)
        {//"Juegosin elbajo rating de la comunidad"(5) los aborrezco
            games.FillData(o => o.Launch_date <= date && o.Retire_date >= date && o.Id_savegame == Game.instance.GetEngine().savegameData.Id, (p1, p2) => {
              
                // Ranks by Rating*10 minus current trending. Rating 7 with trending 5 scores 65
                // and beats Rating 8 with trending 30 at 50, so well-rated games with little
                // trending come first; the top one needs Rating above 6.
                int res = (p2.Rating*10 - p2.Trending_current).CompareTo(p1.Rating*10 -p1.Trending_current);
               
                return res;
            }, 1);
            if (games.Count >= 1 && games[0].Rating > 6)// Juegos con buen rating (bueno en si, y ademas es trending en youtube o ..)
                response = LocaleManager.getLiteral("social_comment_games_badtrending_" + UnityEngine.Random.Range(1, 4), "console_name", GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(games[0].Id_platform)), "game_name", games[0].Name);


        }
        else if (dice < 80)
        {//"Rating muy bueno&challenge/ he comprado esta semana el (6).. no me estaba perdiendo nada el (7)"
            games.FillData(o => o.Launch_date <= date && o.Retire_date >= date && o.Id_savegame == Game.instance.GetEngine().savegameData.Id, (p1, p2) => {
                
                // Adds trending instead, so well-rated games that also trend come first.
                int res = (p2.Rating * 10  + p2.Trending_current).CompareTo(p1.Rating * 10 + p1.Trending_current);
                
                return res;
            }, 1);
            if (games.Count >= 1 && games[0].Rating > 6)// Juegos con buen rating (bueno en si, y ademas es trending en youtube o ..)
                response = LocaleManager.getLiteral("social_comment_games_goodtrending_" + UnityEngine.Random.Range(1, 4), "console_name", GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(games[0].Id_platform)), "game_name", games[0].Name);

        }
        else //"Bajas notas eun restaurante conocido de los juegos rasos y al alcance de todos (8) he terminado el (9) aún no se xq llega a las manos de tan poca gente"
        {
            games.FillData(o => o.Launch_date <= date && o.Retire_date >= date && o.Id_savegame == Game.instance.GetEngine().savegameData.Id, (p1, p2) => {
                
                // The comparer runs p1 to p2 here, giving ascending order, so the weakest game by
                // Rating*10 + trending comes first; it must have Rating below 5.
                int res = (p1.Rating * 10 + p1.Trending_current).CompareTo(p2.Rating * 10 + p2.Trending_current);
                
                return res;

            }, 1);
            if (games.Count >= 1 && games[0].Rating < 5)
                response = LocaleManager.getLiteral("social_comment_games_badgames_" + UnityEngine.Random.Range(1, 4), "console_name", GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(games[0].Id_platform)), "game_name", games[0].Name);
        }
        if (response == null)//genero activo
        {
            // Excludes platform ids 1, 2, 5 and 6 and compares savegame with >=. games[0] is then
            // read without a count check, so a row must be present.
            games.FillData(o => o.Launch_date <= date && o.Retire_date >= date && o.Id_savegame >= Engine.GetSavegame() && o.Id_platform != 1 && o.Id_platform != 2 && o.Id_platform != 5 && o.Id_platform != 6, null, 1, true);
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("game_name", games[0].Name);
            data.Add("console_name", GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(games[0].Id_platform)));
            data.Add("genre_name", GamingGameLibraryDAO.getGenreName((GamingGameLibraryDAO.GamingGameGenre)games[0].Id_genre));
            response = LocaleManager.getLiteral("social_comment_games_banal_" + UnityEngine.Random.Range(1, 4), data);
        }
        return response;
    }
    /// <summary>
    /// Platform topics use the same 0 to 99 split: new release, upcoming retirement, rumoured
    /// announcement, low traction and high traction. Each is gated by a 90-day window or a traction
    /// threshold, with a banal fallback.
    /// </summary>
    private string GetMessageNPCPlatform(ChannelDAO.ChannelType _channelType, PlayerTalkState.ETalkSubject subject, YoutuberController yc, float date)
    {
        string response = null;
        int dice = UnityEngine.Random.Range(0, 100);
        DAO.Gaming_platforms pc = new DAO.Gaming_platforms();
        if (dice<20)
        {//"Algunos rumores sitúan la consola (1) es hora de que lo cuentes", item 13		c-j.socialmedia.comment.gamingplatform.new.1	Oye.. me han dicho que te han visto con la nueva consola! Pues cuenta ¿que tal?
            // Announced, unretired platforms other than ids 1, 2, 5 and 6, oldest announcement
            // first. It posts only when that platform launched at least 90 days before today.
            pc.FillData(o => o.Anounce_date <= date && o.Retire_date >= date && o.Id !=1 && o.Id != 2 && o.Id != 5 && o.Id != 6, (p1, p2) => {
               
                int res = p1.Anounce_date.CompareTo(p2.Anounce_date);
                
                return res;
            }, 1);
            if (pc.Count >= 1 && pc[0].Launch_date + 90 <=date)// sale a la venta una nueva consola
                response = LocaleManager.getLiteral("social_comment_gamingplatform_new_" + UnityEngine.Random.Range(1, 5), "console_name", GamingGameLibraryDAO.getConsoleModel(pc[0].Name), "console_brand", GamingGameLibraryDAO.getConsoleBrand(pc[0].Name));
        }
        else
        if (dice < 35)
        {//"Hace tiempo que se sabe que la consola no volverá a emitirse (2) la lleves o no la lleves, ha sido un placer informar de ello.","social_comment_gamingplatform_0","Me dan penita las consolas descatalogadas, aunque estén obsoletas, me gusta el retro. Tu tampoco tienes estos juegos?",null),
            // Active platforms, earliest retirement first; it posts only when that retirement is
            // still 90 or more days away. Example: retirement on day 400 qualifies with today 300
            // but not with today 320.
            pc.FillData(o => o.Anounce_date<= date && o.Retire_date >= date, (p1, p2) => {
               
                int res = p1.Retire_date.CompareTo(p2.Retire_date);
              
                return res;
            }, 1);
            if (pc.Count >= 1 && pc[0].Retire_date - 90  >= date)// comentario sobre retire de una plataforma
                response = LocaleManager.getLiteral("social_comment_gamingplatform_old_" + UnityEngine.Random.Range(1, 4), "console_name", GamingGameLibraryDAO.getConsoleModel(pc[0].Name), "console_brand", GamingGameLibraryDAO.getConsoleBrand(pc[0].Name));

        }
        else
         if (dice < 60)
        {//""Me están entrando muchas ganas de hacerme con esa consola (3) lo hablamos en comunidad? 		c-j.socialmedia.comment.gamingplatform.future.1	Veo que te está planteando dar el salto a la nueva consola, ¿estás contento con la actual? ;)
            // Platforms announced today or later, earliest first; it posts when that announcement
            // is at most 90 days away.
            pc.FillData(o => o.Anounce_date >= date, (p1, p2) => {
              
                int res = p1.Anounce_date.CompareTo(p2.Anounce_date);
               
                return res;
            }, 1);
            if (pc.Count >= 1 && pc[0].Anounce_date - 90 <= date)// comentario sobre rumorues de nueva plataforma
                response = LocaleManager.getLiteral("social_comment_gamingplatform_future_" + UnityEngine.Random.Range(1, 4), "console_name", GamingGameLibraryDAO.getConsoleModel(pc[0].Name), "console_brand", GamingGameLibraryDAO.getConsoleBrand(pc[0].Name));


        }
        else
         if (dice < 80)
        {
          //"Hay consolas que están pasadas de moda, (4) ya no se fabrican son obsoletas, tus juegos para está consola seguro que quedan muy nostálgicos :)","social_comment_gamingplatform_0","opino que pierdes el tiempo con consolas tan antiguas, deberías aparcarla ya y comprarte un modelo nuevo"
            pc.FillData(o => o.Anounce_date <= date && o.Retire_date >= date, (p1, p2) => {
               
                // Lowest traction first; a traction of 25 or below gives the flop comment.
                int res = p1.Traction.CompareTo(p2.Traction);
               
                return res;
            }, 1);
            if (pc.Count >= 1 && pc[0].Traction <= 25)// comentario sobre platform bajo tráfico
                response = LocaleManager.getLiteral("social_comment_gamingplatform_flop_" + UnityEngine.Random.Range(1, 4), "console_name", GamingGameLibraryDAO.getConsoleModel(pc[0].Name), "console_brand", GamingGameLibraryDAO.getConsoleBrand(pc[0].Name));

        }
        else //"Parece que le ha entrado el gusanillo del retro (5) espero que cómo te queda lo de las consola antiguas","social_comment_gamingplatform_0","No sé que decirte, pero se que xxx en twitter estáis diciendo que esta consola la compra todo el mundo, bastante pasada de moda
        {
            pc.FillData(o => o.Anounce_date <= date && o.Retire_date >= date, (p1, p2) => {
               
                // Highest traction first; a traction of 75 or above gives the top-seller comment.
                int res = p2.Traction.CompareTo(p1.Traction);
              
                return res;
            }, 1);
            if (pc.Count >= 1 && pc[0].Traction >= 75)// comentario sobre paltaform alto tráfico
                response = LocaleManager.getLiteral("social_comment_gamingplatform_topseller_" + UnityEngine.Random.Range(1, 4), "console_name", GamingGameLibraryDAO.getConsoleModel(pc[0].Name), "console_brand", GamingGameLibraryDAO.getConsoleBrand(pc[0].Name));

        }
        if (response == null)
        {
            response = LocaleManager.getLiteral("social_comment_gamingplatform_banal_" + UnityEngine.Random.Range(1, 4));
        }
        return response;
    }

    /// <summary>
    /// Key prefixes for gaming comments when the player's channel does not match the subject;
    /// GetMessageNPC appends a suffix of 1 or 2.
    /// </summary>
    static string[] posible_comments_gaming = {"social_comment_gamingplatform_new_","social_comment_gamingplatform_old_", "social_comment_gamingplatform_future_", "social_comment_gamingplatform_flop_",
        "social_comment_gamingplatform_topseller_","social_comment_gamingplatform_banal_","social_comment_games_futurehype_","social_comment_games_badhype_","social_comment_games_badtrending_"
    ,"social_comment_games_goodtrending_","social_comment_games_badgames_","social_comment_games_banal_"};
     /// <summary>
     /// Music prefixes for the same off-topic case, completed with a suffix from 1 to 3.
     /// </summary>
     static string[] posible_comments_music = { "social_comment_songs_badtrending_", "social_comment_songs_goodtrending_", "social_comment_songs_badsongs_","social_comment_instrument_banal_"};


    /// <summary>
    /// Song topics from a 0 to 99 roll (60, 20 and 20 percent), using the same ranking formulas as
    /// the game topics. There is no fallback, so null is returned when the top song misses its
    /// threshold or no song is active.
    /// </summary>
    private string GetMessageNPCSong(ChannelDAO.ChannelType _channelType, PlayerTalkState.ETalkSubject subject, YoutuberController yc, float date)
    {
        string response = null;
        int dice = UnityEngine.Random.Range(0, 100);
        DAO.Music_songs s = new DAO.Music_songs();
        if (dice < 60) // songs with highest rating and trending not in top list
        {//"Comentarios al azar unas notas bajas al malo de la (9) solo çuna veces he entendido lo que intentaba el autor"
            s.FillData(o => o.Launch_date <= date && o.Retire_date >= date, (p1, p2) =>
            {

                int res = (p2.Rating * 10 - p2.Trending_current).CompareTo(p1.Rating * 10 - p1.Trending_current);

                return res;
            }, 1);
            if (s.Count >= 1 && s[0].Rating > 6)
                response = LocaleManager.getLiteral("social_comment_songs_badtrending_" + UnityEngine.Random.Range(1, 4), "song_name", s[0].Name);


        }
        else if (dice < 80)// songs with highest rating and not in top trending list
        {//"Rating muy bueno&challenge/ he comprado esta semana el (6).. no me estaba perdiendo nada el (7)"
            s.FillData(o => o.Launch_date <= date && o.Retire_date >= date, (p1, p2) =>
            {

                int res = (p2.Rating * 10 + p2.Trending_current).CompareTo(p1.Rating * 10 + p1.Trending_current);

                return res;
            }, 1);
            if (s.Count >= 1 && s[0].Rating > 6)
                response = LocaleManager.getLiteral("social_comment_songs_goodtrending_" + UnityEngine.Random.Range(1, 4), "song_name", s[0].Name);

        }
        else //"Bajas notas... al alcnace de todos he escuchado x cancioón sin parar y me ha dejado muy triste"
        {
            s.FillData(o => o.Launch_date <= date && o.Retire_date >= date, (p1, p2) =>
            {

                int res = (p1.Rating * 10 + p1.Trending_current).CompareTo(p2.Rating * 10 + p2.Trending_current);

                return res;

            }, 1);
            if (s.Count >= 1 && s[0].Rating < 5)
                response = LocaleManager.getLiteral("social_comment_songs_badsongs_" + UnityEngine.Random.Range(1, 4), "song_name", s[0].Name);
        }
        return response;
    }


    /// <summary>
    /// Picks any instrument at random from the full list and names it in a banal comment; the row
    /// Id is cast to the Instrument enum for the name lookup.
    /// </summary>
    private string GetMessageNPCInstrument(ChannelDAO.ChannelType _channelType, PlayerTalkState.ETalkSubject subject, YoutuberController yc, float date)
    {
        string response = null;       
        DAO.Instrument_datas ids = InstrumentDAO.GetAllInstruments();
        response = LocaleManager.getLiteral("social_comment_instrument_banal_" + UnityEngine.Random.Range(1, 4), "instrument_name", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)ids[UnityEngine.Random.Range(0, ids.Count)].Id));   
        return response;
    }

    /// <summary>
    /// Returns an NPC line for a talk subject. A talkAdequation of -2 gives a dress-code remark, a
    /// value above zero gives a topic comment, and any other value gives the subject's bad line.
    /// Subjects without a case return null.
    /// </summary>
    public string GetMessageNPC(ChannelDAO.ChannelType _channelType, PlayerTalkState.ETalkSubject subject, int talkAdequation)
    {
        if (talkAdequation == -2)
        {
            return LocaleManager.getLiteral("social_comment_bad_dresscode");
        }

        float date = Game.instance.GetEngine().current_day;
        YoutuberController yc = Game.instance.GetEngine().youtuber;
        string response = null;
        //c-j.socialmedia.comment.??.bad.1	Hombre! te has bolao bonita, pues puede que si sea el traje adecuado.
        //c-j.socialmedia.comment.??.bad.2	Qué te has bolao demasiado, por eso no te habrán invitado como corresponde
        //c-j.socialmedia.comment.??.bad.3	Te habrás vestio de acuerdo a las normas de etiqueta pero la etiqueta esn una birria vamos
        //c-j.socialmedia.comment.??.good.1	Cuidado no te has pasado desiendo  a lo soberbio: un estilo supremo.
        //c-j.socialmedia.comment.??.good.2	Me has gustado mucho, a ver cuando se lo ponen x o y
        //c-j.socialmedia.comment.??.good.3	Me ha encantado el traje con el que te has colado a la fiesta, buen careto :D
        switch (subject)
        {
            case PlayerTalkState.ETalkSubject.GamingChannel:
                if (talkAdequation > 0)
                {
                    // With a gaming channel, the comment is about the savegame's games or
                    // platforms, half each.
                    if ((ChannelDAO.ChannelType)_channelType == ChannelDAO.ChannelType.Gaming)
                    {
                        float dice = UnityEngine.Random.Range(0f, 1f);
                        if (dice <= 0.5)
                        {
                            response = GetMessageNPCGame(_channelType, subject, yc, date);
                        }
                        else
                        {
                            response = GetMessageNPCPlatform(_channelType, subject, yc, date);
                        }
                    }
                    else
                    {
                        // Otherwise the text is filled with a random genre, name and platform,
                        // rerolling the platform while it is one of the excluded ids. The enum
                        // must hold some other value, or this loop never ends.
                        GamingGameLibraryDAO.GamingGameGenre gamingchannelordinary = EnumUtil.GetOneRandom<GamingGameLibraryDAO.GamingGameGenre>();
                        GamingPlatformDAO.GamingPlatform randomplatform = EnumUtil.GetOneRandom<GamingPlatformDAO.GamingPlatform>();
                        List<int> consolasVaritas = new List<int>();
                        consolasVaritas.Add(1);
                        consolasVaritas.Add(2);
                        consolasVaritas.Add(5);
                        consolasVaritas.Add(6);
                        while (consolasVaritas.Contains((int)randomplatform))
                        { randomplatform = EnumUtil.GetOneRandom<GamingPlatformDAO.GamingPlatform>(); }

                        Dictionary<string, string> data = new Dictionary<string, string>();
                        data.Add("game_name", GamingGameLibraryDAO.getRandomName((int)gamingchannelordinary));
                        data.Add("console_name", GamingGameLibraryDAO.getConsoleModel(GamingPlatformDAO.GetConsoleEnumName((int)randomplatform)));
                        data.Add("console_brand", GamingGameLibraryDAO.getConsoleBrand(GamingPlatformDAO.GetConsoleEnumName((int)randomplatform)));
                        data.Add("genre_name", GamingGameLibraryDAO.getGenreName(gamingchannelordinary));
                        // Uses a random prefix from the gaming list plus a suffix of 1 or 2.
                        response = LocaleManager.getLiteral(posible_comments_gaming[UnityEngine.Random.Range(0, (posible_comments_gaming.Length))] + UnityEngine.Random.Range(1, 3).ToString(), data);
                    }
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_gaming_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.MusicChannel:
                if (talkAdequation > 0)
                {
                    if ((ChannelDAO.ChannelType)_channelType == ChannelDAO.ChannelType.Music)
                    {
                        // Same 50/50 split between song and instrument comments; the song side may
                        // return null.
                        float dice = UnityEngine.Random.Range(0f, 1f);
                        if (dice <= 0.5)
                        {
                            response = GetMessageNPCSong(_channelType, subject, yc, date);
                        }
                        else
                        {
                            response = GetMessageNPCInstrument(_channelType, subject, yc, date);
                        }
                    }
                    else
                    {
                        // A random genre and instrument fill the placeholders of a random music
                        // prefix, with a suffix from 1 to 3.
                        MusicLibraryDAO.MusicSongGenre gamingchannelordinary = EnumUtil.GetOneRandom<MusicLibraryDAO.MusicSongGenre>();
                        InstrumentDAO.Instrument randomplatform = EnumUtil.GetOneRandom<InstrumentDAO.Instrument>();

                        Dictionary<string, string> data = new Dictionary<string, string>();
                        data.Add("song_name", MusicLibraryDAO.getRandomName((int)gamingchannelordinary));
                        data.Add("instrument_name", InstrumentDAO.GetInstrumentName(randomplatform));
                        string preresponse = posible_comments_music[UnityEngine.Random.Range(0, (posible_comments_music.Length))];
                        response = LocaleManager.getLiteral(preresponse + UnityEngine.Random.Range(1, 4), data);
                    }
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_music_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.CookingChannel:
                if (talkAdequation > 0)
                {
                    // Gives 40% good recipe lines, 30% bad recipe lines (0.4 to 0.7) and 30%
                    // utensil lines.
                    float dice = UnityEngine.Random.Range(0f, 1f);
                    if (dice <= 0.4)
                    {
                        response = LocaleManager.getLiteral("social_comment_recipes_good_" + UnityEngine.Random.Range(1, 4));
                    }
                    else if (dice <= 0.7)
                    {
                        response = LocaleManager.getLiteral("social_comment_recipes_bad_" + UnityEngine.Random.Range(1, 4));
                    }
                    else
                    {
                        response = LocaleManager.getLiteral("social_comment_utensils_banal_" + UnityEngine.Random.Range(1, 4));
                    }
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_cooking_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.FashionChannel:
                if (talkAdequation > 0)
                {
                    // Same 40/30/30 split for fashion; low adequation also uses the bad fashion
                    // lines.
                    float dice = UnityEngine.Random.Range(0f, 1f);
                    if (dice <= 0.4)
                    {
                        response = LocaleManager.getLiteral("social_comment_fashion_good_" + UnityEngine.Random.Range(1, 4));
                    }
                    else if (dice <= 0.7)
                    {
                        response = LocaleManager.getLiteral("social_comment_fashion_bad_" + UnityEngine.Random.Range(1, 4));
                    }
                    else
                    {
                        response = LocaleManager.getLiteral("social_comment_clothes_banal_" + UnityEngine.Random.Range(1, 4));
                    }
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_fashion_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.Channel:
                if (talkAdequation > 0)
                {
                    // Only this subject draws on the channel statistics.
                    response = GetMessageNPCChannel(_channelType, subject, yc);
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_channel_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.Courses:
                if (talkAdequation > 0)
                {
                    // Starts with the bad course line and replaces it only when a random course
                    // exists.
                    response = LocaleManager.getLiteral("social_comment_course_bad_" + UnityEngine.Random.Range(1, 4));
                    if (Game.instance.GetEngine().courses != null)
                    {
                        DAO.Course course = Game.instance.GetEngine().courses.GetRandomCourse();
                        if (course != null)
                        { 
                            // Course titles are keyed by type plus one, so type 0 reads
                            // curso_titulo_1.
                            string name_course_liteal = LocaleManager.getLiteral("curso_titulo_"+ (((int)course.Type)+1));
                            response = LocaleManager.getLiteral("social_comment_course_good_" + UnityEngine.Random.Range(1, 4), "name_course", name_course_liteal);


                        }
                    }



                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_course_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.Fame:
                if (talkAdequation > 0)
                {
                    response = LocaleManager.getLiteral("social_comment_fama_good_" + UnityEngine.Random.Range(1, 4));
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_fama_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.Party:
                // When no future party exists, the name placeholder is filled with an empty
                // string.
                DAO.Event party_event = Game.instance.GetEngine().youtuber.GetFutureParty();
                string party_name = string.Empty;
                if (party_event != null)
                {
                    party_name = LocaleManager.getLiteral(party_event.Name);
                }
                if (talkAdequation > 0)
                {                  
                    response = LocaleManager.getLiteral("social_comment_fiesta_good_" + UnityEngine.Random.Range(1, 4), "name_party", party_name);
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_fiesta_bad_" + UnityEngine.Random.Range(1, 4), "name_party", party_name);
                }
                break;
            case PlayerTalkState.ETalkSubject.People:
                if (talkAdequation > 0)
                {
                    response = LocaleManager.getLiteral("social_comment_gente_good_" + UnityEngine.Random.Range(1, 4));
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_gente_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.Dating:
                if (talkAdequation > 0)
                {
                    response = LocaleManager.getLiteral("social_comment_citas_good_" + UnityEngine.Random.Range(1, 4));
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_citas_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.Money:
                if (talkAdequation > 0)
                {
                    response = LocaleManager.getLiteral("social_comment_dinero_good_" + UnityEngine.Random.Range(1, 4));
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_dinero_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.Movies:
                // The film name also comes from the youtuber's future party event and is empty
                // when there is none.
                DAO.Event mov_event = Game.instance.GetEngine().youtuber.GetFutureParty();
                string movie_name = string.Empty;
                if (mov_event != null)
                {
                    movie_name = LocaleManager.getLiteral(mov_event.Name);
                }
                if (talkAdequation > 0)
                {
                    response = LocaleManager.getLiteral("social_comment_cine_good_" + UnityEngine.Random.Range(1, 4), "name_film", movie_name);
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_cine_bad_" + UnityEngine.Random.Range(1, 4), "name_film", movie_name);
                }
                break;
            case PlayerTalkState.ETalkSubject.Arrou:
                if (talkAdequation > 0)
                {
                    // Good lines here have six variants and bad ones three.
                    response = LocaleManager.getLiteral("social_comment_arrou_good_" + UnityEngine.Random.Range(1, 7));
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_arrou_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
            case PlayerTalkState.ETalkSubject.Yatch:
                if (talkAdequation > 0)
                {
                    response = LocaleManager.getLiteral("social_comment_yate_good_" + UnityEngine.Random.Range(1, 7));
                }
                else
                {
                    response = LocaleManager.getLiteral("social_comment_yate_bad_" + UnityEngine.Random.Range(1, 4));
                }
                break;
        }
        return response;
    }

    /// <summary>
    /// Reloads the follower list from this savegame's stored friend rows. The list is cleared
    /// first, so entries held only in memory are dropped, and null rows are skipped.
    /// </summary>
    public void RechargeFriends()
    {
        DAO.Social_network_friends social_network_friendsDAO = new DAO.Social_network_friends();
        social_network_friendsDAO.FillData(o => o.Id_savegame == Engine.GetSavegame(), null, -1);
        friendList.Clear();
        foreach (DAO.Social_network_friend f in social_network_friendsDAO)
        {
            if (f == null)
            {
                continue;
            }
            SocialNetworkFriend friend = new SocialNetworkFriend((int)f.Youtuber_id);
            friendList.Add(friend);
        }
    }

    /// <summary>
    /// Loads the newest rows of this savegame, of every type for the all filter or only the
    /// matching Type otherwise, and replaces the current page.
    /// </summary>
    public void RechargeMessages(YoutubersEnums.Socialmedia_Type filter)
    {
        social_networksDAO = new DAO.Social_networks();
        List<long> fids = new List<long>();
        foreach (SocialNetworkFriend s in friendList)
        {
            if (s == null || s.youtuber == null)
            {
                continue;
            }
            fids.Add(s.youtuber.GetID());
        }
        fids.Add(Game.instance.GetEngine().youtuber.GetID());

        if (filter == YoutubersEnums.Socialmedia_Type.all)
        {
            social_networksDAO.FillData(o => o.Id_savegame == Engine.GetSavegame(), (p1, p2) => p2.Date.CompareTo(p1.Date), MaxRows);
        }
        else
        {                      
            social_networksDAO.FillData(o => o.Id_savegame == Engine.GetSavegame()  && o.Type == (int)filter, (p1, p2) => p2.Date.CompareTo(p1.Date), MaxRows);
        }
    }

    /// <summary>
    /// Loads the newest rows written by followed youtubers or by the first player, whatever their
    /// type.
    /// </summary>
    public void RechargeFriendMessages(YoutubersEnums.Socialmedia_Type filter)
    {
        social_networksDAO = new DAO.Social_networks();
        List<long> fids = new List<long>();
        foreach (SocialNetworkFriend s in friendList)
        {
            if (s == null || s.youtuber == null)
            {
                continue;
            }
            fids.Add(s.youtuber.GetID());
        }
        // Followers with a null youtuber were skipped above, so their rows are not included.
        social_networksDAO.FillData(o => o.Id_savegame == Engine.GetSavegame() && (fids.Contains(o.Youtuber_id)|| o.Youtuber_id == Game.instance.player[0].youtuberID), (p1, p2) => p2.Date.CompareTo(p1.Date), MaxRows);
    }



    /// <summary>
    /// Also stores the filter in the static currentfilter, which later posts use to reload the
    /// page, so the feed stays on the last shown filter.
    /// </summary>
    public DAO.Social_networks GetMessages(YoutubersEnums.Socialmedia_Type filter)
    {
        currentfilter = filter;
        RechargeMessages(filter);
        return social_networksDAO;
    }
    /// <summary>
    /// Also sets currentfilter, but later saves reload through RechargeMessages, not this
    /// followers-only query.
    /// </summary>
    public DAO.Social_networks GetFriendMessages(YoutubersEnums.Socialmedia_Type filter)
    { 
        currentfilter = filter;
        RechargeFriendMessages(filter);
        return social_networksDAO;
    }

    /// <summary>
    /// Static, so every instance shares the same active filter; it starts at all.
    /// </summary>
    private static YoutubersEnums.Socialmedia_Type currentfilter = YoutubersEnums.Socialmedia_Type.all;

    /// <summary>
    /// Counts the player's text-only posts within the loaded own-type page, so at most MaxRows are
    /// seen. The call also switches currentfilter and the current page to own.
    /// </summary>
    public int GetMyMessagesCount()
    {
        int count = 0;
        List<DAO.Social_network> msgs = GetMessages(YoutubersEnums.Socialmedia_Type.own)
            .FindAll(m => (int)m.Youtuber_id == Engine.Get().youtuber.GetID() && string.IsNullOrEmpty(m.Photo_id));

        count = msgs.Count;

        return count;
    }
    /// <summary>
    /// Same count for posts that have a photo id.
    /// </summary>
    public int GetMySelfiesCount()
    {
        int count = 0;
        List<DAO.Social_network> msgs = GetMessages(YoutubersEnums.Socialmedia_Type.own)
            .FindAll(m => (int)m.Youtuber_id == Engine.Get().youtuber.GetID() && !string.IsNullOrEmpty(m.Photo_id));

        count = msgs.Count;

        return count;
    }
    /// <summary>
    /// Saves a post written by a youtuber and runs its side effects. The social-life check runs
    /// before Save so it measures the gap to the previous post; run afterwards, it would find this
    /// post dated today and, with 0.5 subtracted, compute -20 minutes and give no increase.
    /// </summary>
    public DAO.Social_network CreateNewRow(int youtuberID, string message, Sprite image, long weigth, YoutubersEnums.Socialmedia_Type stype)
    {
        CheckSocialLifeIncrease(youtuberID);

        DAO.Social_network social_networkDAO = new DAO.Social_network();
        social_networkDAO.Id_savegame = Engine.GetSavegame();
        social_networkDAO.Youtuber_id = youtuberID;
        // Line breaks are removed from every saved message.
        social_networkDAO.Message = message.Replace("\n", string.Empty);
        social_networkDAO.Type = (int)stype;
        social_networkDAO.Weight = weigth;
        social_networkDAO.Date = Engine.Get().current_day;

        if (image != null)//si tiene foto, pongo el photo id, sino lo dejo vacio
        {
            // The photo id combines the local time text, the savegame and the author.
            social_networkDAO.Photo_id = DateTime.UtcNow.ToLocalTime().ToString() + "_" + Engine.GetSavegame() + "_" + youtuberID;
        }

        social_networkDAO.Save();

        //guardar foto
        if (image != null)
        {
            // The photo key also uses Id, read after Save, and the whole day number, so Save must
            // come first.
            FileCacheManager.SetPhoto("social", social_networkDAO.Photo_id + social_networkDAO.Id + (int)Mathf.Floor(social_networkDAO.Date), image.texture, true);
        }

        // Reloads the page with the last used filter so the new post appears.
        RechargeMessages(currentfilter);
        // Only the player's own posts reach the tutorial and narrative hooks: a post with an image
        // counts as a selfie, and one without as a message.
        if (youtuberID == Game.instance.GetEngine().youtuber.GetID())
        {
            if (image != null)
            {
                Engine.Get().tutorial.CancelPostTutorial(TutorialManager.PostTutorial.Selfie);
                Engine.Get().narrativa.OnSelfieMade();
            }
            else
            {
                Engine.Get().narrativa.OnSocialMediaMyMessage();
            }
        }

        // Fires for every saved row, whether or not the player wrote it.
        Engine.Get().TriggerEventSocialNetworkPost((int)social_networkDAO.Id);

        return social_networkDAO;
    }

    /// <summary>
    /// Saves a company post unless its company id is 0 or an identical post exists, returning null
    /// in those cases. Brand posts get the company's name in place of [company_name] when the
    /// company is found, and no youtuber id is set.
    /// </summary>
    public DAO.Social_network CreateNewRowCompany(long companyID, string message, Sprite image, long weigth = 0, YoutubersEnums.Socialmedia_Type stype = YoutubersEnums.Socialmedia_Type.Unknown)
    {
        DAO.Social_network social_networkDAO = new DAO.Social_network();
        social_networkDAO.Id_savegame = Engine.GetSavegame();
        //add company name
        if (stype == YoutubersEnums.Socialmedia_Type.brand && companyID!=0)
        {
            DAO.Company_data cdao = CompanyDAO.GetCompanyById(companyID);
            if(cdao!=null)
            message = message.Replace("[company_name]", CompanyDAO.GetCompanyName(cdao));
        }
        social_networkDAO.Company_id = companyID;
        social_networkDAO.Message = message.Replace("\n", string.Empty);
        social_networkDAO.Type = (int)stype;
        social_networkDAO.Weight = weigth;
        social_networkDAO.Date = Game.instance.GetEngine().current_day;
        if (!Exist(social_networkDAO) && companyID!=0)
        {
            social_networkDAO.Save();
            RechargeMessages(currentfilter);
            return social_networkDAO;
        }
        return null;
    }

    /// <summary>
    /// Looks for a copy among Type 0 rows from the last seven days; a copy needs the same Date,
    /// Message and Company_id. Date is compared exactly, so the same text on another day is not a
    /// copy.
    /// </summary>
    public bool Exist(DAO.Social_network newMes)
    {

        DAO.Social_networks social_networksDAO2 = new DAO.Social_networks();
        social_networksDAO2.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Date > Engine.Get().current_day - 7 && o.Type == 0, (p1, p2) => p2.Weight.CompareTo(p1.Weight));

        foreach (DAO.Social_network dao in social_networksDAO2)
        {
            if (newMes.Date == dao.Date && newMes.Message == dao.Message && newMes.Company_id == dao.Company_id)
            {
                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// Raises the player's social life for a new post, by less when the previous post is recent.
    /// Posts by other authors are ignored.
    /// </summary>
    public void CheckSocialLifeIncrease(int youtuberID)
    {
        if (youtuberID != Game.instance.GetEngine().youtuber.GetID())
        { return; }
        float minutes = 20;

        DAO.Social_networks social_networksDAO2 = new DAO.Social_networks();

        // Sorting by descending Id makes the first row the latest saved post.
        social_networksDAO2.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Youtuber_id == youtuberID, (p1, p2) => p2.Id.CompareTo(p1.Id), 1);

        if (social_networksDAO2.Count > 0)
        {
            // For gaps under two days, minutes come out as 20 * (elapsed - 1): 1.25 days gives 5,
            // 1.5 days gives 10, and one day or less gives nothing. Two days or more keeps the
            // full 20.
            float daysSinceLastMessage = Game.instance.GetEngine().current_day - social_networksDAO2[0].Date - 0.5f;
            if (daysSinceLastMessage < 1.5f)
            {
                minutes -= ((1.5f - daysSinceLastMessage) * minutes);
            }
        }
        if (minutes > 0)
        {
            Game.instance.GetEngine().youtuber.socialLifeIncrease(minutes);
        }
    }

    /// <summary>
    /// Matches by youtuber id against the in-memory list only.
    /// </summary>
    public bool IsFollower(int youtuberID)
    {
        SocialNetworkFriend sfriend = friendList.Find(fr => fr.youtuber.GetID() == youtuberID);
        return sfriend != null;
    }

    /// <summary>
    /// Stores a follower row and adds it in memory; it does nothing when the youtuber is already
    /// followed.
    /// </summary>
    public void CreateNewFollower(int youtuberID)
    {
        if (IsFollower(youtuberID))
        { return; }

        DAO.Social_network_friend friend = new DAO.Social_network_friend();

        friend.Id_savegame = Engine.GetSavegame();
        friend.Youtuber_id = (long)youtuberID;
        friend.Save();

        SocialNetworkFriend f = new SocialNetworkFriend(youtuberID);
        friendList.Add(f);
    }

    /// <summary>
    /// Removes both the stored rows and the in-memory entries for that id.
    /// </summary>
    public void UnFollowFB(int youtuberID)
    {
        DAO.DAOExcel.Social_network_friend.DeleteData(o => o.Id_savegame == Engine.GetSavegame() && o.Youtuber_id == youtuberID);
        friendList.RemoveAll(sf => sf.youtuber.GetID() == youtuberID);
    }


    /// <summary>
    /// The player's own id returns a fresh wrapper that is not in friendList; other ids return the
    /// stored follower, or null when not followed.
    /// </summary>
    public SocialNetworkFriend GetFollower(int yID)
    {
        if(yID == Game.instance.GetEngine().youtuber.GetID())
        { return new SocialNetworkFriend(yID);  }
        foreach(SocialNetworkFriend follower in friendList)
        {
            if(follower.youtuber.GetID() == yID)
            {
                return follower;
            }
        }
        return null;
    }

}
