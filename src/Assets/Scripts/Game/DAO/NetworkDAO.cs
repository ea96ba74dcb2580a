/*
 * Manages the fixed catalogue of networks and each save's Network_user membership records,
 * including joining, leaving, banning and the monthly goals a member must meet. Membership queries
 * filter by Engine.GetSavegame(), so each save keeps its own rows. A join goes from
 * JoinNetwork(ids), which looks up the channel's active membership, to the overload that settles
 * the old membership, then to InternalJoinNetwork, which writes the new row. Each month,
 * UpdateNetworkMemberStats adds up a member's counters, ResetMonthlyStats tests them against the
 * goal NetworkCondition picks and bans members who missed it, and DeleteBanneds later removes old
 * ban rows. The catalogue and its icons are loaded on first use and cached in static fields.
 */
using UnityEngine;
using System;
using DAO;

public class NetworkDAO
{
    /// <summary>
    /// Age in days after which DeleteBanneds removes a banned membership row.
    /// </summary>
    public const float days_banned_time = 30;



    /// <summary>
    /// Icon sprites, loaded once by GetNetworkSprite and shared by every later call.
    /// </summary>
    static Sprite[] textures;
    /// <summary>
    /// Loads the catalogue into _staticNetworks on the first call and returns that same cached
    /// instance afterwards.
    /// </summary>
    public static Networks GetNetworks()
    {

        if (_staticNetworks == null)
        {
            _staticNetworks = new Networks();
            _staticNetworks.GetAll();
        }
        return _staticNetworks;
    }

    public static Network GetNetwork(long idn)
    {
        // Find returns the first network whose Id matches, or null when none does.
        Network n = GetNetworks().Find(delegate (Network obj)
        {
            return obj.Id == idn;
        });

        if (n != null)
        {
            return n;
        }

        return null;
    }

    /// <summary>
    /// Obteniendo la network de un youtuber en especifico. monetiza-te de un canal.
    /// </summary>
    /// <returns>The network.</returns>
    /// <param name="channel">Channel.</param>
    public static Network GetNetwork(Channel channel)
    {

        // Only an unbanned membership of this save counts, so a channel whose only row is banned
        // gets null.
        Network_user netuser = NetworkDAO.GetNetworkChannel(channel.Id);

        if (netuser != null)
        {

            Network n = GetNetworks().Find(delegate (Network obj)
            {
                return obj.Id == netuser.Id_network;
            });

            if (n != null)
            {
                return n;
            }
        }

        return null;
    }

    /// <summary>
    /// Sprites are looked up by position, with network ids treated as 1-based: network 3 uses
    /// textures[2].
    /// </summary>
    public static Sprite GetNetworkSprite(Network network)
    {
        if (textures == null)
        {
            textures = Resources.LoadAll<Sprite>("Networks/icons_networks");//esto solo lo puedo cargar en el hilo principal... así que lo cargamos al principio
        }

        // An id larger than the sprite count gives null instead of reading past the array.
        if (network.Id > textures.Length)
            return null;
        return textures[network.Id - 1];
    }


    /// <summary>
    /// Obtenemos todos los networks_user de la save
    /// </summary>
    /// <returns>The all youtubers in network.</returns>
    public static Network_users GetAllNetworkUsers()
    {
        // Returns every membership row of the current save, banned ones included.
        Network_users lista = new Network_users();

        lista.FillData(delegate (Network_user o)
        {
            return o.Id_savegame == Engine.GetSavegame();
        });


        return lista;
    }


    /// <summary>
    /// Peticion de un youtuber para unirse a una network adjuntando su canal y el id de la network que busca
    /// </summary>
    /// <param name="id_youtuber">Id youtuber.</param>
    /// <param name="id_channel">Id channel.</param>
    /// <param name="id_network">Id network.</param>
    public static void JoinNetwork(long id_youtuber, long id_channel, long id_network, UIBoxNetwork.OnNetworkJoined _callback = null)
    {
        // Only an unbanned membership is passed on; with none, the overload below joins directly.
        Network_users users = new Network_users();

        users.FillData(delegate (Network_user o)
        {
            return o.Id_savegame == Engine.GetSavegame() && o.Id_channel == id_channel && o.Banned == 0;
        });
        if (users.Count > 0)
        {
            JoinNetwork(users[0], id_channel, id_youtuber, id_network, _callback);
        }
        else
        {
            JoinNetwork(null, id_channel, id_youtuber, id_network, _callback);
        }
    }
    /// <summary>
    /// A null user, or one whose current network differs and who is banned or has no network id
    /// above 0, falls through to a direct join. Passing the network the user is already in does
    /// nothing.
    /// </summary>
    public static void JoinNetwork(Network_user user, long id_channel, long id_youtuber, long id_network, UIBoxNetwork.OnNetworkJoined _callback = null)
    {

        if (user != null)
        {
            if (id_network != user.Id_network)
            {

                if (user.Banned == 0 && user.Id_network > 0)
                {
                    // Only the player is asked to confirm the switch and may pay a penalty; for
                    // any other youtuber the old row is deleted and the join goes ahead at once.
                    if (id_youtuber == Engine.Get().youtuber.GetID())
                    {
                        int moneyMulta = 0;
                        string text = string.Empty;

                        // The penalty grows with the old network id: leaving network 3 costs
                        // (3-1)*1000 = 2000, while leaving network 1 costs 0 and adds no penalty
                        // line to the text.
                        moneyMulta = (int)(user.Id_network - 1) * 1000;
                        text = LocaleManager.getLiteral("_confirm_change_network");
                        if (moneyMulta > 0)
                        {
                            text = text + "\n" + LocaleManager.getLiteral("_confirm_change_network_indemnizacion", "money", LocaleManager.formatMoney(moneyMulta));
                        }


                        UIController.instance.ShowConfirmPopup(text, LocaleManager.getLiteral("_aceptar"), LocaleManager.getLiteral("_cancelar"), delegate (bool ok)
                        {
                            if (ok)
                            {
                                // A zero penalty skips SpendMoney. If SpendMoney returns false,
                                // the old membership stays and nothing else happens.
                                if (moneyMulta == 0 || Engine.Get().SpendMoney(moneyMulta))
                                {
                                    Debug.LogError("ByeBye Network");
                                    // The old row is marked banned rather than deleted, so it
                                    // stays until DeleteBanneds removes it after the ban period.
                                    user.Banned = 1;
                                    user.Date_banned = Engine.Get().current_day;
                                    user.Save();

                                    Engine.Get().storyFactory.RemovePendingNetworkStories(true);


                                    InternalJoinNetwork(id_channel, id_youtuber, id_network);


                                    if (_callback != null)
                                        _callback();
                                }
                            }
                        });

                        // Returns straight away: for the player, the join and the callback happen
                        // only later, inside the popup's accept handler.
                        return;
                    }
                    else
                        user.Delete();
                }
                else
                {
                    // A banned row for the same network ends the call without rejoining.
                    if (user.Id_network == id_network)
                    {
                        Debug.Log("si esta baneado y es la misma netw");
                        return;
                    }
                }
            }
            else {
                // ya estaba en esa
                return;
            }
        }

        // The callback runs right after the join, which happens here synchronously.
        InternalJoinNetwork(id_channel, id_youtuber, id_network);
        if (_callback != null)
            _callback();


    }

    /// <summary>
    /// Writes a fresh membership row with all monthly counters at zero and the current day as the
    /// join date.
    /// </summary>
    private static void InternalJoinNetwork(long id_channel, long id_youtuber, long id_network)
    {

        Network_user user = new Network_user();
        user.Id_channel = id_channel;
        user.Id_network = id_network;
        user.Id_youtuber = id_youtuber;
        user.Banned = 0;
        user.Date_banned = 0;

        user.Month_money = 0;
        user.Month_subs = 0;
        user.Month_videos = 0;
        user.Month_views = 0;
        user.Month_events = 0;
        user.Month_encargos = 0;

        user.Join_date = Engine.Get().current_day;
        user.Id_savegame = Engine.GetSavegame();
        user.Save();


        // Stories, narrative and the update event are only touched when the player is the one
        // joining.
        if (id_youtuber == Engine.Get().youtuber.GetID())
        {
            Engine.Get().storyFactory.RemovePendingNetworkStories(true);
            Engine.Get().narrativa.OnJoinedNetworkEvent();
            EventUpdateNewNetwork nevnw = new EventUpdateNewNetwork();
            EventMessagingManager.TriggerEvent(nevnw);
        }


    }






    public static void DeleteBanneds()
    {

        DAO.DAOExcel.Network_user.DeleteData(delegate (Network_user o)
        {
            // Removes banned rows of this save that are older than the ban period: with
            // current_day 100, a row banned on day 69 is removed and one banned on day 70 is kept.
            return o.Banned > 0 && o.Date_banned < Engine.Get().current_day - days_banned_time && o.Id_savegame == Engine.GetSavegame();
        });

    }



    /// <summary>
    /// Chooses which monthly goal applies by counting the network's nonzero conditions and rotating
    /// through them by month: with all three set, month 7 gives 7 % 3 = 1, the events goal. A null
    /// network gives 0.
    /// </summary>
    public static int NetworkCondition(Network net)
    {
        if (net == null)
            return 0;
        int month = Engine.Get().agendaDAO.GetMonthFromDate(Engine.Get().current_day);
        int mod = 0;
        if (net.Cond_views_month > 0)
        {
            mod++;
        }
        if (net.Cond_events_month > 0)
        {
            mod++;
        }
        if (net.Cond_encargos_month > 0)
        {
            mod++;
        }


        return month % mod;

    }

    public static string getTitle(Network net)
    {

        // Case indexes follow NetworkCondition: 0 for views, 1 for events, 2 for encargos. Any
        // other value gives an empty string.
        switch (NetworkCondition(net))
        {
            case 0:
                {
                    return LocaleManager.getLiteral("Network_views_month_title", "visualizations", LocaleManager.formatNumberShort(net.Cond_views_month));
                }
            case 1:
                {
                    return LocaleManager.getLiteral("Network_events_month_title", "events", LocaleManager.formatNumberShort(net.Cond_events_month));
                }
            case 2:
                {
                    return LocaleManager.getLiteral("Network_encargos_month_title", "encargos", LocaleManager.formatNumberShort(net.Cond_encargos_month));
                }
        }


        return string.Empty;
    }

    public static string getDesc(Network net)
    {

        // Uses the same index-to-goal mapping as getTitle, with the description literals.
        switch (NetworkCondition(net))
        {
            case 0:
                {
                    return LocaleManager.getLiteral("Network_views_month_desc", "visualizations", LocaleManager.formatNumberShort(net.Cond_views_month));
                }
            case 1:
                {
                    return LocaleManager.getLiteral("Network_events_month_desc", "events", LocaleManager.formatNumberShort(net.Cond_events_month));
                }
            case 2:
                {
                    return LocaleManager.getLiteral("Network_encargos_month_desc", "encargos", LocaleManager.formatNumberShort(net.Cond_encargos_month));
                }
        }

        return string.Empty;
    }

    public static string getProgress(Network net)
    {
        // Same mapping again; these progress literals take no numeric argument.
        switch (NetworkCondition(net))
        {
            case 0:
                {
                    return LocaleManager.getLiteral("Network_views_month_progress");
                }
            case 1:
                {
                    return LocaleManager.getLiteral("Network_events_month_progress");
                }
            case 2:
                {
                    return LocaleManager.getLiteral("Network_encargos_month_progress");
                }
        }

        return string.Empty;
    }

    /// <summary>
    /// Checks only the goal chosen for the current month; a member meets it when its monthly
    /// counter is at least the network's condition.
    /// </summary>
    public static bool isCompleted(Network_user member)
    {
        Network net = GetNetwork(member.Id_network);


        switch (NetworkCondition(net))
        {
            case 0:
                {
                    if (net.Cond_views_month > member.Month_views)
                    {
                        return false;
                    }
                    break;
                }
            case 1:
                {
                    if (net.Cond_events_month > member.Month_events)
                    {
                        return false;
                    }

                    break;
                }
            case 2:
                {
                    if (net.Cond_encargos_month > member.Month_encargos)
                    {
                        return false;
                    }

                    break;
                }
        }


        return true;
    }



    public static void ResetMonthlyStats()
    {

        //mirar primero si entramos dentro del rango de condiciones que imponen las networks par a seguir dentro

        Network_users lista = new Network_users();
        // Only the player's unbanned memberships in this save are checked against their goals.
        lista.FillData(delegate (Network_user o)
        {
            return o.Id_youtuber == Engine.Get().youtuber.GetID() && o.Id_savegame == Engine.GetSavegame() && o.Banned == 0;
        });


        foreach (Network_user member in lista)
        {

            // Goals are only enforced after a full month in the network: joined in month 3, the
            // check first applies in month 5, because 3+1 < 5.
            int join = Engine.Get().agendaDAO.GetMonthFromDate(member.Join_date);
            int current = Engine.Get().agendaDAO.GetMonthFromDate(Engine.Get().current_day);
            // In the join month and the month after, a warning popup is shown instead of a check.
            if (join + 1 < current)
            {
                // si lleva mas de 1 mes y no ha cumplido estadisticas

                if (!isCompleted(member))
                {
                    Network net = GetNetwork(member.Id_network);

                    //baneado
                    banned(member, net);
                }

            }
            else {
                //primer mes en la network

                Network net = GetNetwork(member.Id_network);
                UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("_atention"), LocaleManager.getLiteral("_alert_1mes_from_network"), GetNetworkSprite(net), null);
            }


        }

        //reseteamos stats insertados por la network
        DAO.DAOExcel.Network_user.UpdateData(delegate (Network_user o)
        {
            // Counters are zeroed for every row of this save, including banned rows and other
            // youtubers, after the goal checks above have read them.
            o.Month_money = 0;
            o.Month_subs = 0;
            o.Month_videos = 0;
            o.Month_views = 0;
            o.Month_events = 0;
            o.Month_encargos = 0;
        }, delegate (Network_user o) { return o.Id_savegame == Engine.GetSavegame(); });

        // Lets listeners refresh their network display after the counters are reset.
        EventUpdateNewNetwork nevnw = new EventUpdateNewNetwork();
        EventMessagingManager.TriggerEvent(nevnw);
    }

    /// <summary>
    /// Marks the member banned as of today, saves the row and shows the network's ban popup.
    /// Pending network stories are cleared only when the member is the player.
    /// </summary>
    private static void banned(Network_user member, Network net)
    {
        member.Banned = 1;
        member.Date_banned = Game.instance.GetEngine().current_day;
        member.Save();

        Sprite sp = GetNetworkSprite(net);
        UIController.instance.ShowGenericPopupHomo(net.Name, LocaleManager.getLiteral("_banned_from_network"), sp, delegate (bool ok) { }, -1);

        if (member.Id_youtuber == Engine.Get().youtuber.GetID())
        {
            Engine.Get().storyFactory.RemovePendingNetworkStories(true);

        }
    }


    /// <summary>
    /// Considers only networks whose Req_min_subs is below subs, and returns null when there are
    /// none.
    /// </summary>
    public static Network FindBestNetwork(long subs)
    {


        Networks nets = GetNetworks();

        Network nett = null;
        long maxim = -1;
        for (int i = 0; i < nets.Count; i++)
        {

            if (nets[i].Req_min_subs < subs && subs > maxim)
            {
                nett = nets[i];
                maxim = nett.Req_min_subs;
            }
        }
        return nett;
    }

    /// <summary>
    /// Returns the first unbanned membership of the channel in this save, or null.
    /// </summary>
    public static Network_user GetNetworkChannel(long id_channel)
    {

        Network_users nus = new Network_users();
        nus.FillData(delegate (Network_user o)
        {

            return o.Id_savegame == Engine.GetSavegame() && o.Id_channel == id_channel && o.Banned == 0;
        }, null);

        if (nus.Count > 0)
            return nus[0];

        return null;
    }

    /// <summary>
    /// Unlike GetNetworkChannel, a banned row is also returned, as long as it matches both the
    /// network and the channel.
    /// </summary>
    public static Network_user GetNetworkChannelEvenIfBanned(long id_network, long id_channel)
    {

        Network_users nus = new Network_users();
        nus.FillData(delegate (Network_user o)
        {

            return o.Id_savegame == Engine.GetSavegame() && o.Id_channel == id_channel && o.Id_network == id_network;
        }, null);

        if (nus.Count > 0)
            return nus[0];

        return null;
    }


    /// <summary>
    /// Returns every row for the network in this save, banned ones included, sorted by Month_views
    /// from highest to lowest (p2 is compared to p1).
    /// </summary>
    public static Network_users GetNetworkMembers(long id_network)
    {

        Network_users nus = new Network_users();
        nus.FillData(delegate (Network_user o)
        {

            return o.Id_savegame == Engine.GetSavegame() && o.Id_network == id_network;
        }, delegate (Network_user p1, Network_user p2)
        {

            int compared = p2.Month_views.CompareTo(p1.Month_views);


            return compared;//A ⇔ B
        });
        return nus;
    }

    /// <summary>
    /// Miro si estoy en la mejor network
    /// </summary>
    /// <returns>The the best network.</returns>
    public static bool ImInTheBestNetwork(long id_channel)
    {
        Network_user net = NetworkDAO.GetNetworkChannel(id_channel);
        if (net != null)
        {
            // Only network id 5 counts as the best network here, and only for an unbanned
            // membership.
            if (net.Id_network == 5)// la mejor
                return true;
        }
        return false;
    }

    public static bool ImInAnyNetwork(long id_channel)
    {
        Network_user net = NetworkDAO.GetNetworkChannel(id_channel);
        if (net != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds up the monthly counters of all rows for the network, banned ones included, into a new
    /// Network_user that is never saved.
    /// </summary>
    public static Network_user GetNetworkStats(long id_network)
    {

        Network_users nus = new Network_users();
        nus.FillData(delegate (Network_user o)
        {

            return o.Id_savegame == Engine.GetSavegame() && o.Id_network == id_network;
        }, delegate (Network_user p1, Network_user p2)
        {

            int compared = p2.Month_views.CompareTo(p1.Month_views);


            return compared;//A ⇔ B
        });


        Network_user result = new Network_user();
        foreach (Network_user nu in nus)
        {

            result.Month_views += nu.Month_views;
            result.Month_subs += nu.Month_subs;
            result.Month_videos += nu.Month_videos;
            result.Month_money += nu.Month_money;

            result.Month_events += nu.Month_events;
            result.Month_encargos += nu.Month_encargos;

        }
        return result;
    }

    /// <summary>
    /// actualiza los datos de las redes por ID de canal (los lunes)
    /// </summary>
    /// <returns>The network.</returns>
    /// <param name="id_channel">Identifier channel.</param>
    /// <param name="views">Views.</param>
    /// <param name="subs">Subs.</param>
    /// <param name="money">Money.</param>
    public static Network_user UpdateNetworkMemberStats(long id_channel, long views, long subs, float money)
    {

        // A channel with no unbanned membership gets nothing updated, and null is returned.
        Network_user network = GetNetworkChannel(id_channel);
        if (network != null)
        {
            network.Month_views += views;
            network.Month_subs += subs;
            // Each call counts as one video on top of the views, subscribers and money it adds.
            network.Month_videos += 1;
            network.Month_money += money;
            network.Save();
            EventUpdateNewNetwork nevnw = new EventUpdateNewNetwork();
            EventMessagingManager.TriggerEvent(nevnw);
        }

        return network;

    }
    /// <summary>
    /// Copies only the four monthly counters from each given row onto the stored row with the same
    /// Id.
    /// </summary>
    public static void SaveOtherNetworkChanges(Network_users netUsers)
    {
        Network_user nu = null;
        for (int i = 0; i < netUsers.Count; i++)
        {
            nu = netUsers[i];
            DAO.DAOExcel.Network_user.UpdateData(delegate (Network_user o)
            {
                o.Month_views = nu.Month_views;
                o.Month_subs = nu.Month_subs;
                o.Month_videos = nu.Month_videos;
                o.Month_money = nu.Month_money;
            },
                delegate (Network_user o)
                { return o.Id == nu.Id; });
        }
        //si no los salvamos en este momento al final no se salvan en la base de datos
    }

    public static int CalcularMulta(Video video)
    {

        if (video != null)
        {
            if (Engine.Get() != null)
            {
                if (Engine.Get().youtuber != null)
                {
                    float multa = 4 * video.Copyright * Engine.Get().youtuber.mainLevel;
                    return (int)multa;
                }
            }
        }

        return 240;
    }

    /// <summary>
    /// Cached catalogue filled by GetNetworks on its first call.
    /// </summary>
    private static DAO.Networks _staticNetworks = null;
}
