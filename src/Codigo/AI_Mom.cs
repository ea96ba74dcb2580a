using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.UI;

public class AI_Mom : AI_Base
{
    /// <summary>
    /// Guards the dispatch so the opening interaction is issued once per cycle. It is re-armed when
    /// `manager` is idle with no action, or while `player[0]` is entering or leaving the house.
    /// </summary>
    private bool _once = false;
    /// <summary>
    /// Set by every path that finishes the visit; the next pass of cUpdate that sees it true sends
    /// `manager` to the door and stops all further dispatch.
    /// </summary>
    public bool end = false;
    /// <summary>
    /// Static and shared by every instance. WEEKLY_PAY congratulates at 15 or more, pays above 5
    /// and scolds otherwise; MONITORING scolds below 10.
    /// </summary>
    public static float numHoursStudy = 0f;

    /// <summary>
    /// Chosen through SetTodo; until then it holds the enum's first member, WEEKLY_PAY.
    /// </summary>
    private WhatToDo toDo;

    /// <summary>
    /// Rounded mark of the last finished exam, set only in the AFTER_EXAM dispatch and read by
    /// AfterBronca and AddCastigs.
    /// </summary>
    private int nextExamMark;
    /// <summary>
    /// Assigned a non-null value only in the AFTER_EXAM dispatch, which is the only path that
    /// reaches ShowAfterMomPopupAndEnd, where it is read.
    /// </summary>
    private DAO.Exam exam;

    bool playerLocked = false;


    /// <summary>
    /// When set, AddCastigs flags this monitor as held through TechnologyDAO.SetHasMom(1, ...) on a
    /// first or second failed exam.
    /// </summary>
    public TMonitor monitorToSteal = null;

    /// <summary>
    /// Recomputed every frame while waiting; true once `player[0]` can receive the interaction.
    /// </summary>
    private bool conditionToAttack;

    public override void Init()
    {
        base.Init();

        // Clears any pending cleaning triggers so they cannot fire on the animator during the
        // visit.
        manager.AnimatorResetTrigger("clean_right");
        manager.AnimatorResetTrigger("clean_left");

        StartCoroutine(cUpdate());
    }

    public void SetTodo(WhatToDo _todo)
    {
        toDo = _todo;
    }

    public enum WhatToDo
    {
        WEEKLY_PAY,
        BEFORE_EXAM,
        AFTER_EXAM,
        GIVE_MONITOR,
        MONITORING
    }

    /// <summary>
    /// The game_paused check is made only at the top of each pass. The wait loops and timed yields
    /// inside a pass keep running even if the game pauses meanwhile.
    /// </summary>
    IEnumerator cUpdate()
    {
        while (true)
        {
            if (Game.instance.GetEngine().game_paused == false)
            {
                if (!end)
                {
                    // Holds here while `manager` itself is entering or leaving, keeping its action
                    // cleared so no order starts.
                    while (manager.currentStateEnum == EPlayerStates.PS_EnterHouse || manager.currentStateEnum == EPlayerStates.PS_ExitHouse)
                    {
                        manager.currentAction = EPlayerActions.PA_None;
                        yield return null;
                    }
                    // While `player[0]` is entering or leaving, `_once` is cleared so the opening
                    // interaction is issued again after the player returns. The check repeats
                    // roughly once a second.
                    while (Game.instance.player[0].currentStateEnum == EPlayerStates.PS_EnterHouse || Game.instance.player[0].currentStateEnum == EPlayerStates.PS_ExitHouse)
                    {
                        manager.currentAction = EPlayerActions.PA_None;
                        _once = false;
                        yield return new WaitForSeconds(1f);
                        yield return null;
                    }

                    // Clears the cleaning action only once layer 0 is in an "idle"-tagged state
                    // and not in a transition, so a cleaning animation is not cut off mid-play.
                    while (manager.currentStateEnum == EPlayerStates.PS_Clean)
                    {
                        AnimatorStateInfo info = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
                        if (info.IsTag("idle") && !manager.root_animator_player.IsInTransition(0))
                        {
                            manager.currentAction = EPlayerActions.PA_None;
                        }

                        yield return null;
                    }

                    // This first check also accepts PS_Walk, but the re-check inside the wait loop
                    // below does not. A walking player therefore passes only if already walking on
                    // this first evaluation.
                    conditionToAttack = (Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Walk ||
                                        Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Idle ||
                                        Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Bronca ||
                                        Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Congratulate ||
                                        Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Paga ||
                                        Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Present ||
                                        Game.instance.player[0].currentStateEnum == EPlayerStates.PS_GiveMonitor) &&
                                        Game.instance.player[0].gameObject.activeSelf &&
                                        Game.instance.player[0].currentAction != EPlayerActions.PA_EnterHouse &&
                                        Game.instance.player[0].currentAction != EPlayerActions.PA_ExitHouse &&
                                        !(Game.instance.player[0].currentOrderQueue != null && Game.instance.player[0].currentOrderQueue.order == EOrderActions.OA_CreateVideo);

                    // PS_Bronca and PS_Paga are OR-ed in again after the full check. In those two
                    // states the player passes even if inactive, entering or leaving the house, or
                    // creating a video.
                    conditionToAttack = conditionToAttack || Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Bronca;
                    conditionToAttack = conditionToAttack || Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Paga;

                    // Keeps `manager`'s action cleared every frame until the player becomes
                    // available.
                    while (!conditionToAttack)
                    {
                        manager.currentAction = EPlayerActions.PA_None;
                        conditionToAttack = (Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Idle ||
                                            Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Bronca ||
                                            Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Congratulate ||
                                            Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Paga ||
                                            Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Present ||
                                            Game.instance.player[0].currentStateEnum == EPlayerStates.PS_GiveMonitor) &&
                                            Game.instance.player[0].gameObject.activeSelf &&
                                            Game.instance.player[0].currentAction != EPlayerActions.PA_EnterHouse &&
                                            Game.instance.player[0].currentAction != EPlayerActions.PA_ExitHouse &&
                                            !(Game.instance.player[0].currentOrderQueue != null && Game.instance.player[0].currentOrderQueue.order == EOrderActions.OA_CreateVideo);
                        
                        conditionToAttack = conditionToAttack || Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Bronca;
                        conditionToAttack = conditionToAttack || Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Paga;

                        yield return null;
                    }

                    if (!_once)
                    {
                        if (toDo == WhatToDo.BEFORE_EXAM)
                        {
                            // BEFORE_EXAM judges the upcoming exam's mark. For example, 5.9 leads
                            // to Bronca and 6.0 to Congratulations.
                            float mark = ExamDAO.GetMark(ExamDAO.GetNext(), true);

                            if (mark < 6)
                            {
                                Bronca();
                            }
                            else
                            {
                                Congratulations();
                            }
                        }
                        else if (toDo == WhatToDo.WEEKLY_PAY)
                        {
                            // For example, 15 hours congratulates (followed by pay in the
                            // follow-up below), 10 pays directly, and exactly 5 scolds (5 is not
                            // above 5).
                            if (numHoursStudy >= 15f)
                            {
                                Congratulations();
                            }
                            else if (numHoursStudy > 5f)
                            {
                                Paga();
                            }
                            else
                            {
                                Bronca();
                            }
                        }
                        else if (toDo == WhatToDo.GIVE_MONITOR)
                        {
                            // With no technology flagged as held, the visit simply ends.
                            DAO.Technology_owned techOwned = TechnologyDAO.GetTechHasMom();

                            if(techOwned == null)
                            {
                                end = true;
                                manager.currentAction = EPlayerActions.PA_None;
                            }
                            else
                            {
                                // The scene object is matched by id and group. The `as` cast
                                // yields null for a match that is not a TComputerPart, which ends
                                // the visit the same way as no match.
                                TComputerPart computerPart = Game.instance.tObjects.Find( o => o.id == (int)techOwned.Id_technology && o.GetGroup() == (int)techOwned.Id_group) as TComputerPart;

                                if (computerPart == null)
                                {
                                    end = true;
                                    manager.currentAction = EPlayerActions.PA_None;
                                }
                                else
                                {
                                    // A clone of the part is placed in the left hand bone with its
                                    // local transform reset. The original object is recorded in
                                    // `monitorToGive` so AfterGiveMonitor can read its TMonitor.
                                    GameObject monitorObject = GameObject.Instantiate<GameObject>(computerPart.gameObject);
                                    monitorObject.transform.SetParent(manager.gameObject.GetComponentInChildren<BipedBones>().handBoneL);
                                    monitorObject.transform.localPosition = Vector3.zero;
                                    monitorObject.transform.localRotation = Quaternion.identity;
                                    monitorObject.transform.localScale = Vector3.one;
                                    monitorObject.SetActive(true);
                                    manager.monitorToGive = computerPart.gameObject;
                                    manager.AnimatorPlay("anim_mom_TakeMonitor_idle", 0, 0);
                                    GiveMonitor();
                                }
                            }
                        }
                        else if (toDo == WhatToDo.MONITORING)
                        {
                            // Exactly 10 hours congratulates; anything below scolds.
                            if (numHoursStudy < 10f)
                            {
                                Bronca();
                            }
                            else
                            {
                                Congratulations();
                            }
                        }
                        else //AFTER_EXAM
                        {
                            // If no finished exam is found, the visit ends with no consequence.
                            exam = ExamDAO.GetLastExamDone();

                            if (exam == null)
                            {
                                end = true;
                                manager.currentAction = EPlayerActions.PA_None;
                            }
                            else
                            {
                                // Mathf.RoundToInt sends halves to the even integer. For example,
                                // 4.5 becomes 4 and is scolded, while 5.5 becomes 6 and is
                                // congratulated.
                                nextExamMark = Mathf.RoundToInt(exam.Mark);

                                StartConsequence();
                            }
                        }

                        _once = true;
                    }

                    // Checks the outcome only at the end of the frame in which the dispatch may
                    // have changed orders.
                    yield return new WaitForEndOfFrame();

                    // BEFORE_EXAM follow-up: once `manager` goes from the scolding or
                    // congratulation back to idle, the next exam is flagged as visited and saved.
                    // A popup variant 0–2 is then shown, since the integer Random.Range excludes
                    // 3.
                    if (toDo == WhatToDo.BEFORE_EXAM)
                    {
                        if (manager.previousStateEnum == EPlayerStates.PS_Bronca && manager.currentStateEnum == EPlayerStates.PS_Idle)
                        {
                            ExamDAO.GetNext().Mom_appeared = 1; 
                            ExamDAO.GetNext().Save();

                            // The popup callback unlocks the work narrative and shows its popup,
                            // but only if work access is still locked.
                            UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("_title_mom_before_exam"), LocaleManager.getLiteral("_des_mom_angry_before_exam_" + UnityEngine.Random.Range(0, 3)), AssetsLoader.Instance.GetImage("Store/Other/mama_face", "").sprite, (ok) =>
                            {
                                if (Engine.Get().narrativa.CanAccessTrabajo() == false)
                                {
                                    Engine.Get().narrativa.OnCanGoWorkEvent();

                                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("narrativa_trabajar_title"), LocaleManager.getLiteral("narrativa_trabajar"), AssetsLoader.Instance.GetImage("Store/Other/mama_face", "").sprite, ok2 => {

                                    }, -1f, false);
                                }
                            });

                            // Waits 2 seconds before leaving, so the departure follows the popup.
                            yield return new WaitForSeconds(2f);
                            end = true;
                            manager.currentAction = EPlayerActions.PA_None;
                        }
                        if (manager.previousStateEnum == EPlayerStates.PS_Congratulate && manager.currentStateEnum == EPlayerStates.PS_Idle)
                        {
                            ExamDAO.GetNext().Mom_appeared = 1;
                            ExamDAO.GetNext().Save();

                            UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("_title_mom_before_exam"), LocaleManager.getLiteral("_des_mom_happy_before_exam_" + UnityEngine.Random.Range(0, 3)), AssetsLoader.Instance.GetImage("Store/Other/mama_happy", "").sprite, (ok) =>
                            {
                                if (Engine.Get().narrativa.CanAccessTrabajo() == false)
                                {
                                    Engine.Get().narrativa.OnCanGoWorkEvent();

                                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("narrativa_trabajar_title"), LocaleManager.getLiteral("narrativa_trabajar"), AssetsLoader.Instance.GetImage("Store/Other/mama_happy", "").sprite, ok2 =>
                                    {

                                    });
                                }
                            });

                            yield return new WaitForSeconds(2f);
                            end = true;
                            manager.currentAction = EPlayerActions.PA_None;
                        }
                    }
                    else if (toDo == WhatToDo.WEEKLY_PAY)
                    {
                        // WEEKLY_PAY follow-up: after a congratulation or a scolding ends, Paga is
                        // issued and `player[0]` switches to PS_Paga aimed at `manager`. The visit
                        // ends only after the payment state returns to idle.
                        if (manager.previousStateEnum == EPlayerStates.PS_Congratulate && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                        {
                            // If Paga finds castig 7 active, it sets `end` at once. The player is
                            // still switched to PS_Paga on the next lines.
                            Paga();
                            Game.instance.player[0].targetPlayer = manager;
                            Game.instance.player[0].ChangeState(EPlayerStates.PS_Paga);
                        }
                        if (manager.previousStateEnum == EPlayerStates.PS_Bronca && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                        {
                            Paga();
                            Game.instance.player[0].targetPlayer = manager;
                            Game.instance.player[0].ChangeState(EPlayerStates.PS_Paga);
                        }
                        if (manager.previousStateEnum == EPlayerStates.PS_Paga && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                        {
                            end = true;
                            manager.currentAction = EPlayerActions.PA_None;
                        }
                    }
                    else if (toDo == WhatToDo.AFTER_EXAM)
                    {
                        // AFTER_EXAM follow-up: a finished scolding goes to AfterBronca, a
                        // finished congratulation goes to the result popup, and a finished PC
                        // steal or present also goes to the popup and ends the visit.
                        if (manager.previousStateEnum == EPlayerStates.PS_Bronca && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                        {
                            AfterBronca();
                        }
                        else if (manager.previousStateEnum == EPlayerStates.PS_Congratulate && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                        {
                            AfterCongratulate();
                        }
                        else if (manager.previousStateEnum == EPlayerStates.PS_StealPC && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                        {
                            ShowAfterMomPopupAndEnd();
                        }
                        else if (manager.previousStateEnum == EPlayerStates.PS_Present && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                        {
                            ShowAfterMomPopupAndEnd();
                        }
                    }
                    else if (toDo == WhatToDo.MONITORING)
                    {
                        // MONITORING follow-up: it mirrors BEFORE_EXAM, flagging and saving the
                        // next exam, using its own popup keys, and leaving after 2 seconds.
                        if (manager.previousStateEnum == EPlayerStates.PS_Bronca && manager.currentStateEnum == EPlayerStates.PS_Idle)
                        {
                            ExamDAO.GetNext().Mom_appeared = 1;
                            ExamDAO.GetNext().Save();

                            UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("title_mom_monitoring"), LocaleManager.getLiteral("des_mom_monitoring_bad_" + UnityEngine.Random.Range(0, 3)), AssetsLoader.Instance.GetImage("Store/Other/mama_face", "").sprite, (ok) =>
                            {
                                if (Engine.Get().narrativa.CanAccessTrabajo() == false)
                                {
                                    Engine.Get().narrativa.OnCanGoWorkEvent();

                                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("narrativa_trabajar_title"), LocaleManager.getLiteral("narrativa_trabajar"), AssetsLoader.Instance.GetImage("Store/Other/mama_face", "").sprite, (ok2) =>
                                    {

                                    });
                                }
                            });

                            yield return new WaitForSeconds(2f);
                            end = true;
                            manager.currentAction = EPlayerActions.PA_None;
                        }
                        if (manager.previousStateEnum == EPlayerStates.PS_Congratulate && manager.currentStateEnum == EPlayerStates.PS_Idle)
                        {
                            ExamDAO.GetNext().Mom_appeared = 1;
                            ExamDAO.GetNext().Save();

                            UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("title_mom_monitoring"), LocaleManager.getLiteral("des_mom_monitoring_good_" + UnityEngine.Random.Range(0, 3)), AssetsLoader.Instance.GetImage("Store/Other/mama_happy", "").sprite, (ok) =>
                            {
                                if (Engine.Get().narrativa.CanAccessTrabajo() == false)
                                {
                                    Engine.Get().narrativa.OnCanGoWorkEvent();

                                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("narrativa_trabajar_title"), LocaleManager.getLiteral("narrativa_trabajar"), AssetsLoader.Instance.GetImage("Store/Other/mama_happy", "").sprite, (ok2) =>
                                    {

                                    });
                                }
                            });

                            yield return new WaitForSeconds(2f);
                            end = true;
                            manager.currentAction = EPlayerActions.PA_None;
                        }
                    }
                    else if (toDo == WhatToDo.GIVE_MONITOR && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                    {
                        if (manager.previousStateEnum == EPlayerStates.PS_GiveMonitor)
                        {
                            yield return new WaitForSeconds(1f);
                            AfterGiveMonitor();
                        }
                        else
                        {
                            CastigDAO.RemoveCastig(CastigDAO.idCastigMonitorActive);
                        }
                    }

                    if (manager.currentAction == EPlayerActions.PA_None &&
                        manager.currentStateEnum == EPlayerStates.PS_Idle)
                    {
                        _once = false;
                    }
                }

                if (end)
                {
                    // Targets the first TDoor in `tObjects`. Obstacle avoidance is switched off
                    // for the walk out, and the infinite loop parks this coroutine so nothing else
                    // is issued.
                    OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, manager, Game.instance.tObjects.Find(o => o is TDoor));
                    newOrder.wantedState = EPlayerStates.PS_ExitHouse;
                    manager.currentOrderQueue = newOrder;
                    manager.currentAction = EPlayerActions.PA_ExitHouse;

                    manager.chrMoveto.GetAgent().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

                    while (true)
                    {
                        yield return null;
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Picks the face from the raw mark: above 6 is happy, below 5 is angry and 5–6 is neutral. The
    /// message key comes from the rounded mark; for example, 7.4 gives "_exam_consec_mark_7" with
    /// the happy face.
    /// </summary>
    void ShowAfterMomPopupAndEnd()
    {
        string mama = "mama_neutral";
        
        if (exam.Mark > 6f)
        {
            mama = "mama_happy";
        }
        else if (exam.Mark < 5f)
        {
            mama = "mama_face";
        }

        string desidMsg = "_exam_consec_mark_" + Mathf.RoundToInt(exam.Mark);

        // Marks of 4 or lower use the total failed-exam count instead: 0 or 1 gives
        // "_exam_consec_mark_1", 2 gives "_2", and 3 or more gives "_3".
        if (exam.Mark <= 4f)
        {
            long numFail = ExamDAO.GetNumberOfExamsFailed();

            if (numFail == 0 || numFail == 1)
            {
                desidMsg = "_exam_consec_mark_1";
            }
            else if (numFail == 2)
            {
                desidMsg = "_exam_consec_mark_2";
            }
            else
            {
                desidMsg = "_exam_consec_mark_3";
            }
        }

        UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("_exam_consec_title"), LocaleManager.getLiteral(desidMsg, "mark", LocaleManager.getLiteral("nota_examen_" + exam.Mark)), AssetsLoader.Instance.GetImage("Store/Other/" + mama, "").sprite, (ok) => { });
        end = true;
        manager.currentAction = EPlayerActions.PA_None;

        // Flags the exam as followed up and saves it, then applies the money reward or castig and
        // returns `player[0]` to idle.
        exam.Mom_appeared_after = 1; 
        exam.Save();

        AddCastigs();

        Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
    }

    /// <summary>
    /// Clears the held flag for the monitor that was given, restores the smoke state on every
    /// TComputer, removes the monitor castig, and ends the visit with `player[0]` back in idle.
    /// </summary>
    void AfterGiveMonitor()
    {
        if (manager.monitorToGive != null)
        {
            TMonitor monitor = manager.monitorToGive.GetComponent<TMonitor>();
            TechnologyDAO.SetHasMom(0, monitor.id, monitor.GetGroup());
        }

        List<TObject> computers = Game.instance.tObjects.FindAll(to => to is TComputer);
        foreach (TComputer computer in computers)
        {
            if (computer != null)
            {
                computer.recoverSmokeState();
            }
        }

        CastigDAO.RemoveCastig(CastigDAO.idCastigMonitorActive);
        end = true;
        manager.currentAction = EPlayerActions.PA_None;
        Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
    }

    void AfterCongratulate()
    {
        ShowAfterMomPopupAndEnd();
    }

    /// <summary>
    /// Reached only after an AFTER_EXAM scolding. For a rounded mark of 5 or less, the player's
    /// orders are cancelled, the player is put in PS_Paga and `manager` goes to steal the PC. The
    /// game autosaves when the save data counts exactly 2 failed exams.
    /// </summary>
    void AfterBronca()
    {
        if (nextExamMark <= 5)
        {
            Game.instance.player[0].CancelAllOrders();
            Game.instance.player[0].ChangeState(EPlayerStates.PS_Paga);
            RobarPC();

            if (Engine.Get().savegameData.Failed_exams == 2)
            {
                Game.instance.AutoSave();
            }
        }
        else
        {
            ShowAfterMomPopupAndEnd();
        }
    }

    /// <summary>
    /// Works from the rounded mark. At 4 or below, castig 1 runs until 2 days ahead on the first
    /// failure or 4 days ahead on the second; smoke is stopped on all computers and
    /// `monitorToSteal` is flagged. A count of 0, or 3 or more, adds nothing.
    /// </summary>
    void AddCastigs()
    {
        if (nextExamMark <= 4)
        {
            long numFail = ExamDAO.GetNumberOfExamsFailed();

            if (numFail == 1)
            {
                CastigDAO.AddCastig(1, Engine.Get().current_day + 2);

                List<TObject> computers = Game.instance.tObjects.FindAll(to => to is TComputer);
                foreach (TComputer computer in computers)
                {
                    computer.forceStopSmoke();
                }

                if (monitorToSteal != null)
                {
                    TechnologyDAO.SetHasMom(1, monitorToSteal.id, monitorToSteal.GetGroup());
                }
            }
            else if (numFail == 2)
            {
                CastigDAO.AddCastig(1, Engine.Get().current_day + 4);

                List<TObject> computers = Game.instance.tObjects.FindAll(to => to is TComputer);
                foreach (TComputer computer in computers)
                {
                    computer.forceStopSmoke();
                }

                if (monitorToSteal != null)
                {
                    TechnologyDAO.SetHasMom(1, monitorToSteal.id, monitorToSteal.GetGroup());
                }
            }
            else if (numFail >= 3)
            {
            }
        }
        else if (nextExamMark <= 7)
        {
            //Add 25€
            Game.instance.GetEngine().AddMoney(25);
        }
        else
        {
            //Add 50€
            Game.instance.GetEngine().AddMoney(50);
        }
    }

    /// <summary>
    /// Uses the rounded mark: 4 scolds and 5 congratulates.
    /// </summary>
    void StartConsequence()
    {
        if (nextExamMark > 4)
        {
            Congratulations();
        }
        else
        {
            Bronca();
        }
    }

    /// <summary>
    /// Puts `player[0]` in PS_Paga while `manager` walks with the monitor order toward the first
    /// TComputer. The AFTER state is checked in the GIVE_MONITOR follow-up.
    /// </summary>
    void GiveMonitor()
    {
        Game.instance.player[0].ChangeState(EPlayerStates.PS_Paga);
        OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, manager, Game.instance.tObjects.Find(o => o is TComputer));
        manager.currentOrderQueue = newOrder;
        manager.targetPlayer = newOrder.targetPlayer;
        manager.currentOrderQueue.wantedState = EPlayerStates.PS_GiveMonitor;
        manager.currentAction = EPlayerActions.PA_GiveMonitor;
    }

    /// <summary>
    /// Targets the first TComputer with obstacle avoidance off. It also cancels the player's orders
    /// and the youtuber's current video work, so the steal is not competing with them.
    /// </summary>
    void RobarPC()
    {
        OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, manager, Game.instance.tObjects.Find(o => o is TComputer));
        manager.currentOrderQueue = newOrder;
        manager.targetPlayer = newOrder.targetPlayer;
        manager.currentOrderQueue.wantedState = EPlayerStates.PS_StealPC;
        manager.currentAction = EPlayerActions.PA_StealPC;

        manager.chrMoveto.GetAgent().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        Game.instance.player[0].CancelAllOrders();
        Engine.Get().CancelCurrentWorkingVideo(Engine.Get().youtuber.GetID());
    }

    /// <summary>
    /// Builds an order from `player[0]` with the TPlayer found in its children as the target, and
    /// copies that target to `manager`. Congratulations and Present follow the same pattern with
    /// other states and actions.
    /// </summary>
    void Bronca()
    {
        OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, Game.instance.player[0], Game.instance.player[0].GetComponentInChildren<TPlayer>());
        manager.currentOrderQueue = newOrder;
        manager.targetPlayer = newOrder.targetPlayer;
        manager.currentOrderQueue.wantedState = EPlayerStates.PS_Bronca;
        manager.currentAction = EPlayerActions.PA_Bronca_Interaction;
    }

    void Present()
    {
        OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, Game.instance.player[0], Game.instance.player[0].GetComponentInChildren<TPlayer>());
        manager.currentOrderQueue = newOrder;
        manager.targetPlayer = newOrder.targetPlayer;
        manager.currentOrderQueue.wantedState = EPlayerStates.PS_Present;
        manager.currentAction = EPlayerActions.PA_Present_Interaction;
    }

    void Congratulations()
    {
        OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, Game.instance.player[0], Game.instance.player[0].GetComponentInChildren<TPlayer>());
        manager.currentOrderQueue = newOrder;
        manager.targetPlayer = newOrder.targetPlayer;
        manager.currentOrderQueue.wantedState = EPlayerStates.PS_Congratulate;
        manager.currentAction = EPlayerActions.PA_Congratulate_Interaction;
    }

    /// <summary>
    /// While castig 7 is active, no money is paid and the visit ends at once.
    /// </summary>
    void Paga()
    {
        if (CastigDAO.GetIsCastigActive(7))
        {
            end = true;
            manager.currentAction = EPlayerActions.PA_None;
            return;
        }

        OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, Game.instance.player[0], Game.instance.player[0].GetComponentInChildren<TPlayer>());
        manager.currentOrderQueue = newOrder;
        manager.targetPlayer = newOrder.targetPlayer;
        manager.currentOrderQueue.wantedState = EPlayerStates.PS_Paga;
        manager.currentAction = EPlayerActions.PA_Paga_Interaction;

        // Adds `payToShowPopup` cast to int to the player's money. Outside the tutorial, the popup
        // face is happy above 50, angry between 0 and 50 exclusive, and neutral at exactly 50 or
        // at 0 or below.
        Game.instance.GetEngine().AddMoney((int)WeeklyExpenses.payToShowPopup);

        if (!Engine.Get().tutorial.istutorialActive)
        {
            string momImg = "mama_neutral";

            if (WeeklyExpenses.payToShowPopup > 50)
            {
                momImg = "mama_happy";
            }
            else if (WeeklyExpenses.payToShowPopup < 50 && WeeklyExpenses.payToShowPopup >0)
            {
                momImg = "mama_face";
            }

            UIController.instance.ShowGenericPopupHomo(LocaleManager.formatMoney(WeeklyExpenses.payToShowPopup, 0), LocaleManager.getLiteral("_noti_paga_description"), AssetsLoader.Instance.GetImage("Store/Other/" + momImg, "").sprite);
        }
    }
}
