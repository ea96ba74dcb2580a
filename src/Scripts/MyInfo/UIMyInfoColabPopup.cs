/*
 * Drives the popup for hiring, renewing, firing or sending on vacation a youtuber who can work as
 * a collaborator. Show runs the entry checks first and returns silently or with an alert when the
 * popup must not open. If they pass, it loads performance, contract and friend data, fills the
 * labels and duration slider, hooks gamepad events and starts gamepad navigation on the panel.
 * Each action button needs no other popup to be visible, asks the collaborators engine or an
 * in-scene NPC to act, then calls Close and hides the Stats screen. Close undoes the gamepad
 * hooks, so Show and Close must stay paired.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;
using UnityEngine.UI;
using System;
using System.Linq;

public class UIMyInfoColabPopup : MonoBehaviour
{
    /// <summary>
    /// Owning screen; supplies the mood sprites and colors and receives the
    /// accionColaboradorPendiente flag after a hire or fire.
    /// </summary>
    UIMyInfoScreen parent;
    YoutuberController youtuber;
    /// <summary>
    /// Null when the youtuber has no contract; RefreshbuttonStates switches between hire and renew
    /// wording on this.
    /// </summary>
    Collaborator_contract contract;
    Collaborator_performance_feedback performance;
    Friend_data friendData;

    /// <summary>
    /// Mood read in Show; it sets the upper bound of the contract slider.
    /// </summary>
    Collaborators.Mood currentCollabMood;

    [Header("Labels")]
    public Text labelCambiarContrato;
    public Text labelDespedir;
    public Text labelVacaciones;
    [Space(5)]
    public Text labelBotonContrato;
    public Button buttonDespedir;
    public Button buttonVacaciones;

    [Header("Info")]
    public Text youtuberName;
    public Text youtuberLevel;
    [Space(5)]
    public Image colabRelationfillImage;
    public Text colabRelationNumber;
    public Text maxWeekVideosText;
    public Text salaryText;
    public Text currentcontractDuration;
    public Text currentMoodText;
    public Image RelationImage;

    [Header("Images")]
    public Image youtuberAvatar;
    public Image channeltype;

    [Header("New Contract")]
    public Slider sliderContractDuration;

    public Text textDynamicduration;
    
    public void Init(UIMyInfoScreen _parent)
    {
        parent = _parent;
        // Starts hidden; Close returns early if another popup is already visible, so the panel
        // stays active in that case.
        Close();
    }

    public void Show(YoutuberController _youtuber)
    {
        youtuber = _youtuber;

        // Read before the checks, because the hire checks only apply when there is no contract.
        contract = Game.instance.GetEngine().collaborators.GetContract(youtuber.GetID());

        //si el colaborador no tiene contrato y es mas del nivel del jugador no se puede contratar
        if (youtuber.GetID() == Game.instance.GetEngine().youtuber.GetID())
        {
            // The player's own youtuber never opens this popup and no alert is shown.
            return;
        }
        else
        {
            if(contract == null)
            {
                // A youtuber without a contract whose level is above the player's cannot be hired;
                // the alert closes with no further action.
                if (youtuber.mainLevel > Engine.Get().youtuber.mainLevel)
                {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_manage_collab_popup_alert_contract", "name_npc", youtuber.name), (ok) => { });
                    return;
                }

                Channel channel = ChannelDAO.getYoutuberChannel(youtuber.GetID());
                // A null channel passes this check; only a known channel of a different type
                // blocks hiring.
                if (channel != null && (int)Engine.GetChannelType() != channel.Type)
                {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_manage_collab_popup_alert_same_channel", "name_npc", youtuber.name), (ok) => { });
                    return;
                }

                if(Engine.Get().collaborators.IsHaterBlocked(_youtuber.GetID()))
                {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_manage_collab_alert_cant_contract", "name_npc", youtuber.name), (ok) => { });
                    return;
                }

                // Collaborator cap reached: hiring is refused before any UI is filled.
                if (!Engine.Get().collaborators.CanHireMorecollaborators())
                {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_manage_collab_alert_max_number", "name_npc", youtuber.name), (ok) => { });
                    return;
                }
            }
            else if(contract != null && (contract.Is_on_vacation == 1))
            {
                // A contracted collaborator on vacation cannot be managed, and no alert is shown.
                return;
            }
        }

        performance = Engine.Get().collaborators.GetPerformanceFeedback(youtuber.mainLevel);
        // Reloaded here so every refresh below uses the contract as it is after the checks.
        contract = Game.instance.GetEngine().collaborators.GetContract(youtuber.GetID());
        friendData = FriendData.GetByYoutuber(youtuber.GetID());

        RefreshYoutuberInfo();
        RefreshbuttonStates();

        currentCollabMood = Engine.Get().collaborators.GetCollaboratorMood(youtuber.GetID());

        // The slider is in months. In the tutorial it is pinned to 1; otherwise it starts at the
        // midpoint, e.g. a max of 6 gives 1 + (6 - 1) / 2 = 3.5.
        sliderContractDuration.minValue = 1f;

        if (Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.ContratarColaborador))
        {
            // tutorial
            sliderContractDuration.maxValue = 1;
            sliderContractDuration.value = 1;
        }
        else
        {
            sliderContractDuration.maxValue = Engine.Get().collaborators.GetMaxcontractDuration(currentCollabMood);
            sliderContractDuration.value = Mathf.Min(sliderContractDuration.maxValue, sliderContractDuration.minValue + (sliderContractDuration.maxValue - sliderContractDuration.minValue) / 2);
        }

        // Called directly because a Slider only raises its change event when the value actually
        // changes, and the duration label must be filled on every Show.
        OnDurationSliderChanged(sliderContractDuration.value);

        // Close removes these four handlers under the same check; adding one here means removing
        // it there too.
        if (InputEventManager.IsGamePadControlled)
        {
            InputEventManager.OnAction += OnButtonNuevoRenovar;
            InputEventManager.OnCancel += Close;
            InputEventManager.OnAlt1 += OnButtonDespedir;
            InputEventManager.OnAlt2 += OnButtonVacaciones;
        }

        gameObject.SetActive(true);

        // Con esto se inicializa el Gamepad para gestionar la navegación por el menú
        GamepadGUIController.instance.StartPanel(gameObject);

        //Tutorial finish
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbrirContratoColaborador);
    }

    public void Close()
    {
        // While an alert or confirm popup is showing, Cancel or any other Close request is ignored
        // so the panel stays underneath it.
        if (UIController.instance.IsTherePopupVisible())
        {
            return;
        }

        if (InputEventManager.IsGamePadControlled)
        {
            InputEventManager.OnAction -= OnButtonNuevoRenovar;
            InputEventManager.OnCancel -= Close;
            InputEventManager.OnAlt1 -= OnButtonDespedir;
            InputEventManager.OnAlt2 -= OnButtonVacaciones;
        }

        gameObject.SetActive(false);
        // terminamos la gestión del panel con el gamepad. Este método desconecta el gammepad para el UI y modifica la jerarquía de elementos seleccionables si fuera necesario
        GamepadGUIController.instance.EndPanel(gameObject);
    }

    void RefreshYoutuberInfo()
    {
        youtuberName.text = youtuber.name;
        youtuberLevel.text = LocaleManager.getLiteral("_nivel") + " " + LocaleManager.formatNumber(youtuber.mainLevel);

        // The photo arrives through a callback, possibly after the panel is gone, so the Image is
        // null-checked before use.
        Game.instance.youtubeGen.GetPhoto(youtuber, (photo, data) =>
        {
            if (youtuberAvatar != null)
            {
                youtuberAvatar.sprite = photo;
            }
        });

        channeltype.sprite = ChannelDAO.GetChannelTypeSprite(Engine.GetChannelType());
        // Relation progress as a fraction of the next level, e.g. level 30 with next level 60
        // gives 0.5. The label below shows it as 50; Image.fillAmount is clamped to 0..1, so the
        // label never passes 100.
        colabRelationfillImage.fillAmount = friendData.Level / FriendData.GetNextLevel(friendData);
        colabRelationNumber.text = LocaleManager.formatNumber(colabRelationfillImage.fillAmount * 100);
        maxWeekVideosText.text = LocaleManager.getLiteral("_manage_collab_performance_desc", "VideosCapPerWeek", performance.Videos_week.ToString());

        RelationImage.sprite = Game.instance.GetEngine().collaborators.GetMoodSpriteByID(youtuber.GetID(), parent.RealtionImages);
        colabRelationfillImage.sprite = Game.instance.GetEngine().collaborators.GetMoodColor(youtuber, parent.RealtionColors);

        // Weekly salary at the collaborator's current mood; the same call produces totalSalary in
        // the renew confirmation.
        float salary = Game.instance.GetEngine().collaborators.CalculateSalaryLevel(youtuber);
        salaryText.text = LocaleManager.getLiteral("_salary_per_week_", "money", LocaleManager.formatMoney(salary));
        
        if (currentcontractDuration != null)
        {
            // Remaining contract time is End_date minus the engine's current day, formatted as
            // time left.
            currentcontractDuration.text = LocaleManager.formatTimeLeft(contract.End_date - Game.instance.GetEngine().current_day);
        }
        currentMoodText.text = Game.instance.GetEngine().collaborators.GetMoodLiteral(youtuber);
    }

    /// <summary>
    /// Delegate method to refresh the buttons active states
    /// </summary>
    void RefreshbuttonStates()
    {
        labelCambiarContrato.gameObject.SetActive(true);
        // With no contract, only the hire wording is shown; fire and vacation need an existing
        // contract, so their labels and buttons are hidden.
        if (contract == null)
        {
            labelBotonContrato.text = LocaleManager.getLiteral("_manage_collab_contract_button").ToUpper();
            labelCambiarContrato.text = LocaleManager.getLiteral("_manage_collab_contract_button").ToUpper();
            labelDespedir.gameObject.SetActive(false);
            labelVacaciones.gameObject.SetActive(false);
            buttonDespedir.gameObject.SetActive(false);
            buttonVacaciones.gameObject.SetActive(false);
        }
        else
        {
            labelBotonContrato.text = LocaleManager.getLiteral("_manage_collab_renew_button").ToUpper();
            labelCambiarContrato.text = LocaleManager.getLiteral("_manage_collab_renew_button").ToUpper();
            labelDespedir.gameObject.SetActive(true);
            labelVacaciones.gameObject.SetActive(true);
            buttonDespedir.gameObject.SetActive(true);
            buttonVacaciones.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Writes the slider value as a number of months; Show calls it once after setting the slider.
    /// </summary>
    public void OnDurationSliderChanged(float newVal)
    {
        textDynamicduration.text = LocaleManager.formatNumber(newVal) + " " + LocaleManager.getLiteral("_months");
    }

    public void OnButtonNuevoRenovar()
    {
        if (UIController.instance.IsTherePopupVisible())
        {
            return;
        }

        // Months become days at 31 per month, e.g. a slider at 3 gives 93 days; the clamp keeps at
        // least one month.
        float duration = sliderContractDuration.value * 31f;
        if (duration < 31f)
            duration = 31f;

        // An existing collaborator takes the renew path, which asks for confirmation; a new hire
        // is sent without confirmation.
        if (Engine.Get().collaborators.IsCollaborator(youtuber.GetID()))
        {
           

            // The salary at Motivated mood is the base figure. The difference from the
            // current-mood salary is shown as the mood surcharge, e.g. 100 base and 130 total show
            // 30.
            float salaryForMood = Game.instance.GetEngine().collaborators.CalculateSalaryLevel(youtuber, Collaborators.Mood.Motivated);
            float totalSalary = Game.instance.GetEngine().collaborators.CalculateSalaryLevel(youtuber);
            float amountByMood = totalSalary - salaryForMood;
            Dictionary<string, string> parameters = new Dictionary<string, string> { { "collab_name", youtuber.name }, { "salary_mood", LocaleManager.formatMoney(salaryForMood) }, { "amount_by_mood", LocaleManager.formatMoney(amountByMood) }, { "total_salary", LocaleManager.formatMoney(totalSalary) } };
            string desc = LocaleManager.getLiteral("_manage_collab_popup_confirmation_renew_desc", parameters);
            string options = LocaleManager.getLiteral("_manage_collab_popup_confirmation_button_accept");
            string optionc = LocaleManager.getLiteral("_manage_collab_popup_confirmation_button_cancel");
            UIController.instance.ShowConfirmPopup(desc, options, optionc, (ok) =>
            {
                if (ok)
                {
                    FriendData.IncreaseRelation(FriendData.GetByYoutuber(youtuber.GetID()));
                    // Renews at the current-mood salary and the chosen duration in days.
                    Game.instance.GetEngine().collaborators.NewContract(youtuber.GetID(), duration, totalSalary);
                    Close();
                    UIController.instance.HideScreen(UIController.EPopup.Stats);
                }
            });
        }
        else
        {
            //send order to npc and close menu
            float salary = Game.instance.GetEngine().collaborators.CalculateSalaryLevel(youtuber);

            // If the youtuber is present in the scene, hiring goes through an ask-collaboration
            // order queued on player 0. The salary and duration are stored on the NPC for that
            // order to use later.
            PlayerStateManager npcNeedingcollaboratorSalary = Game.instance.GetPlayerInSceneWithId(youtuber.GetID());
            if (npcNeedingcollaboratorSalary != null)
            {
                Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_AskCollaboration, npcNeedingcollaboratorSalary, npcNeedingcollaboratorSalary.GetComponentInChildren<TPlayer>(),true, PlayerTalkState.ETalkSubject.None, 1));
                npcNeedingcollaboratorSalary.pendingCollaboratorSalary = salary;
                npcNeedingcollaboratorSalary.pendingCollaboratorDuration = duration;
            }
            else
            {
                // With no NPC in the scene, the contract is created at once.
                Game.instance.GetEngine().collaborators.NewContract(youtuber.GetID(), duration, salary);
                FriendData.IncreaseRelation(FriendData.GetByYoutuber(youtuber.GetID()), false);
            }

            //Tutorial
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.ContratarColaborador);

            Close();
            // Tells the owning screen that a collaborator action is in progress before the Stats
            // screen is hidden.
            parent.accionColaboradorPendiente = true;
            UIController.instance.HideScreen(UIController.EPopup.Stats);
        }

    }

    public void OnButtonVacaciones()
    {
        if (UIController.instance.IsTherePopupVisible())
        {
            return;
        }

        // Vacation only applies to existing collaborators; otherwise the button does nothing.
        if (Engine.Get().collaborators.IsCollaborator(youtuber.GetID()))
        {
            // The day count and mood points come from the collaborator keys table and are only
            // shown in the confirmation text; SendToVacation applies the actual effect.
            string daysCount = LocaleManager.formatTimeLeft(DAOExcel.Collaborator_keys.collaborator_hollidays_days.Value);
            string moodPoints = LocaleManager.formatNumber(DAOExcel.Collaborator_keys.collaborator_mood_points_hollidays.Value);

            Dictionary<string, string> parameters = new Dictionary<string, string> {{ "collab_name", youtuber.name }    ,
                                                                                    { "collaborator_hollidays_days", daysCount }    ,
                                                                                    { "collaborator_mood_points_hollidays", moodPoints } };

            string desc = LocaleManager.getLiteral("_manage_collab_popup_confirmation_hollidays_desc", parameters);
            // Vacaciones 
            string options = LocaleManager.getLiteral("_manage_collab_popup_confirmation_button_accept");
            string optionc = LocaleManager.getLiteral("_manage_collab_popup_confirmation_button_cancel");

            UIController.instance.ShowConfirmPopup(desc, options, optionc, (ok) =>
            {
                if (ok)
                {
                    Engine.Get().collaborators.SendToVacation(youtuber);
                    Close();
                    UIController.instance.HideScreen(UIController.EPopup.Stats);
                }
            });
        }
    }

    public void OnButtonDespedir()
    {
        if (UIController.instance.IsTherePopupVisible())
        {
            return;
        }

        // Firing only applies to existing collaborators; the cost is computed before the
        // confirmation so the text can show it.
        if (Engine.Get().collaborators.IsCollaborator(youtuber.GetID()))
        {
            float costMoneyNumber = Engine.Get().collaborators.GetMoneyFirecollaborator(youtuber);
            string costCollabstring = LocaleManager.formatMoney(costMoneyNumber);

            string desc = LocaleManager.getLiteral("_manage_collab_popup_confirmation_fire_desc", "collab_name", youtuber.name, "cost_fire_collab", costCollabstring);

            string options = LocaleManager.getLiteral("_manage_collab_popup_confirmation_button_accept");
            string optionc = LocaleManager.getLiteral("_manage_collab_popup_confirmation_button_cancel");

            UIController.instance.ShowConfirmPopup(desc, options, optionc, (ok) =>
            {
                if (ok)
                {
                    //Spend cost fire
                    PlayerStateManager npcNeedingcollaboratorSalary = Game.instance.GetPlayerInSceneWithId(youtuber.GetID());
                    if (npcNeedingcollaboratorSalary != null)
                    {
                        // With the NPC in the scene, firing becomes a stop-collaboration action.
                        // The fire cost is stored in pendingCollaboratorSalary for that action to
                        // use.
                        Game.instance.GetEngine().npc.PerformAction(Game.instance.player[0], npcNeedingcollaboratorSalary, FriendData.EFriendActions.StopColaboration, npcNeedingcollaboratorSalary.GetComponentInChildren<TPlayer>(), FriendData.GetByYoutuber(youtuber.GetID()));
                        npcNeedingcollaboratorSalary.pendingCollaboratorSalary = costMoneyNumber;
                    }
                    else
                    {
                        // With no NPC present, the cost is spent directly and the relation turns
                        // to Hater.
                        Game.instance.GetEngine().SpendWithoutCheck(costMoneyNumber);
                        FriendData.BreakRelation(FriendData.GetByYoutuber(youtuber.GetID()), FriendData.EFriendRelation.Hater);
                    }

                    parent.accionColaboradorPendiente = true;                    

                    Close();
                    UIController.instance.HideScreen(UIController.EPopup.Stats);
                }
            });
        }
    }
}
