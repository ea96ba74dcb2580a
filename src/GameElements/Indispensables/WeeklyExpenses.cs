/*
 * Works out the player's monthly costs, which are the current house's rent plus each
 * collaborator's salary, and tracks months those costs went unpaid in the savegame's Unpayed
 * counter. UpdateMonth queues an expenses notification when a house is held, compares the costs
 * against money and returns them without deducting anything. UpdateDay later gives a one-time
 * late-month reminder while exactly one month is unpaid and money is still short.
 * GetMonthlyExpensesLite serves a cached total for frequent reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeeklyExpenses
{
    public int last_week = -1;
    public int last_month = -1;
    /// <summary>
    /// Only the constructor clears this and UpdateDay sets it, so each instance shows the reminder
    /// at most once.
    /// </summary>
    public bool advised_low_money;
    static public float payToShowPopup;
    /// <summary>
    /// These two fields cache the result of GetMonthlyExpensesLite and the day it was computed.
    /// </summary>
    float lastExpensesCheck = 0;
    float lasExpensesAmount = 0;

    public WeeklyExpenses()
    {
        last_week = 0;
        last_month = -1;
        advised_low_money = false;
    }

    public void UpdateDay(float current_day, int current_house)
    {
        float expenses = GetMonthlyExpenses();
        if (Engine.Get().savegameData.Unpayed == 1 && !advised_low_money && expenses > Engine.Get().Money)
        {
            DateTime dateTime = LocaleManager.getDateTime(current_day);
            int day = dateTime.Day;
            // Only days 22 to 24 qualify, so day 21 or day 25 shows nothing.
            if (day > 21 && day < 25)
            {
                string message1 = LocaleManager.getLiteral("game_over_aviso_1semana");
                UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("title_game_over_aviso"), message1, Narrativa.GetOldMeController(), (ok) =>
                {
                });
                advised_low_money = true;
            }
        }

    }

    public void UpdateWeek(float current_week, int current_house)
    {

    }

    public float UpdateMonth(float current_month, int current_house)
    {
        UnityEngine.Debug.Log("Pagargastos mensuales!!!!");

        float gastos = GetMonthlyExpenses();

        //NOTIFICACION
        if (current_house > 0)
        {
            UINotification.Data data = new UINotification.Data(UINotification.EType.MONEY);
            data.title = LocaleManager.getLiteral("_notification_expenses_title");
            data.des = LocaleManager.getLiteral("_notification_expenses_desc", "money", LocaleManager.formatMoney(gastos));
            data.waitTime = 10;
            data.on_top = false;
            data.type = UINotification.EType.MONEY;
            data.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data.type];
            // If HUD options can't be shown, the callback returns early and leaves the
            // notification in place.
            data.callback = (ubox) =>
            {
                if (!UIController.instance.uiGame.canShowHudOptions())
                {
                    //desactivar esto osea se queda ahi y ya esta
                    return;
                }

                UIController.instance.uiGame.UpdateBoxOptionsAlerts();
                UIController.instance.uiGame.fromMenuHud = false;
                UIController.instance.ShowScreen(UIController.EPopup.WeeklyExpenses, () =>
                {
                    UIController.instance.uiGame.HideBoxOptions(0);
                });
                ubox.HideNotification(2);
            };
            UIController.instance.uiNotificationsManager.EnqueueNotification(data);
        }


        // With costs of 500 and money of 300, Unpayed goes from 0 to 1, which shows the warning
        // and unlocks the achievement. Another short month raises it to 2 with no popup.
        if (gastos > Engine.Get().Money)
        {
            Engine.Get().savegameData.Unpayed++;
            Engine.Get().savegameData.Save();

            if (Engine.Get().savegameData.Unpayed == 1)
            {
                UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("title_game_over_aviso"), LocaleManager.getLiteral("game_over_aviso"), Narrativa.GetOldMeController(), (ok) =>
                {

                });

                //Enviar logro de moroso
                Logros.Unlock(Logros.LogroID.ACH_MOROSO);

            }

        }
        else if (Engine.Get().savegameData.Unpayed != 0)
        {
            // The counter is only saved when it was nonzero, so paying months don't trigger a
            // save.
            Engine.Get().savegameData.Unpayed = 0;
            Engine.Get().savegameData.Save();
        }




        return gastos;
    }


    void AddMomPay()
    {
    }

    public float GetMonthlyExpenses()
    {
        float monthly_expenses = 0;
        int current_house = Game.instance.GetEngine().current_house;
        // A house index of 0 adds no rent. Only positive indices are looked up in the rent table.
        if (current_house > 0)
            monthly_expenses += HouseData.alquiler[current_house];

        List<YoutuberController> collaborators_list = Engine.Get().collaborators.Get();
        for (int i = 0; i < collaborators_list.Count; i++)
        {
            monthly_expenses += Engine.Get().collaborators.GetCollaboratorSalary(collaborators_list[i].GetID());
        }

        return monthly_expenses;
    }

    public float GetMonthlyExpensesLite()
    {
        // The total is recomputed once more than half a day has passed. If the last check was day
        // 10, day 10.4 returns the cached value and day 10.6 recomputes. Until day 0.5 this
        // returns 0.
        if (lastExpensesCheck + 0.5f < Engine.Get().current_day)
        {
            lastExpensesCheck = Engine.Get().current_day;
            lasExpensesAmount = GetMonthlyExpenses();
        }
        return lasExpensesAmount;
    }

    
}
