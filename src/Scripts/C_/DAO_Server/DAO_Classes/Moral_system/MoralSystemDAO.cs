/*
 * Looks up moral-system rows by content type and channel subscriber count, loading two tables on
 * first use and caching them in static fields. GetMoralDecreaseRange picks the matching row whose
 * Subs is the smallest at or above the count, while GetMoralAction keeps the last matching row
 * whose Subs the count has reached.
 */
using DAO;
using UnityEngine;

public static class MoralSystemDAO
{
    /// <summary>
    /// Null until the first GetMoralDecreaseRange call, then reused.
    /// </summary>
    static Moral_system_datas _datasAll;
    static Moral_system_actions_datas _actionsAll;

    #region cache poll
    public enum Type { content, publication, expose }
    public enum Action { encargo, video, repeat, response, talk, evento, selfie_outside, selfie_in_house }

    public static Moral_system_data GetMoralDecreaseRange(Type type, long channelSubs)
    {
        if (_datasAll == null)
        {
            _datasAll = new Moral_system_datas();
            _datasAll.FillData(md => true, (a, b) => a.Subs.CompareTo(b.Subs));
        }
        Moral_system_data returned = null;

        for (int i = 0; i < _datasAll.Count; i++)
        {
            // Type is matched by enum name, so Type.publication matches "publication".
            if (_datasAll[i].Type == type.ToString() && _datasAll[i].Subs >= channelSubs)
            {
                // With rows at 1000 and 5000 subs and 3000 subs, this returns the 5000 row.
                if (returned == null || returned.Subs > _datasAll[i].Subs) returned = _datasAll[i];
            }
        }
        // When the count exceeds every row of this type, the last such row in table order is used;
        // the result stays null if the type has no rows.
        if (returned == null)
        {
            for (int i = _datasAll.Count - 1; i >= 0; i--)
            {
                if (_datasAll[i].Type == type.ToString())
                {
                    returned = _datasAll[i];
                    break;
                }
            }
        }

        return returned;
    }
    public static Moral_system_actions_data GetMoralAction(Type type, Action action, long channelSubs)
    {
        if(action == Action.encargo)
        {
            Debug.Log("<color=yellow>update moral system encargo, desactivado hasta nuevo aviso</color>");
            // Returns before the table loads.
            return null;
        }

        if (_actionsAll == null)
        {
            _actionsAll = new Moral_system_actions_datas();
            _actionsAll.FillData(md => true, (a, b) => a.Subs.CompareTo(b.Subs));
        }
        Moral_system_actions_data returned2 = null;

        for (int i = 0; i < _actionsAll.Count; i++)
        {
            if (_actionsAll[i].Type == type.ToString() && _actionsAll[i].Action == action.ToString()
                && channelSubs >= _actionsAll[i].Subs)
            {
                // Later qualifying rows overwrite earlier ones.
                returned2 = _actionsAll[i];
            }
        }


        return returned2;

    }


};
#endregion
