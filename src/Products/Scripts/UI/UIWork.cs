/*
 * Job offer screen: each In creates one UIWorkBox per job and gives gamepad focus to the first
 * box. The job list is rebuilt only when the game day changes, from work entries for the current
 * channel or any channel (-1) whose house level has been reached, with MaxJobsPerDay passed to
 * FillData. Boxes are destroyed in OnDisable, so each opening builds a fresh set from the cached
 * list. lastSelectedDoor is static and is read by UIWorkBox when an accepted job is queued.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DAO;

public class UIWork : UIGenericScreen
{

    //-------------------------------------------------------------------------
    #region Editor vars

    public GameObject workboxPrefab;
    public Transform workContainer;
    public GameObject GotoText;
    #endregion


    //-------------------------------------------------------------------------
    #region Private vars


    private int jobs_day = -1;
    private Jobs_datas jobs;

    public const int MaxJobsPerDay = 3;

    public static TDoor lastSelectedDoor;

    #endregion
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    #region Overrides of generic panel

    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnCancel -= ButtonClose;
        // Destroying the boxes here keeps the next In from stacking new ones on old ones.
        DeleteChildren(workContainer);
    }

    void DeleteChildren(Transform t)
    {        
        // Children are gathered before any is destroyed, so the transform is not changed while it
        // is being iterated.
        List<GameObject> list = new List<GameObject>();
        foreach (Transform child in t)
        {
            list.Add(child.gameObject);
        }
        list.ForEach(child => Destroy(child));
    }

    protected override void FillData()
    {
        if (Game.instance.loading)
            return;

        int crntDay = (int)Game.instance.GetEngine().current_day;
        // On the same day the cached offers are reused, so reopening shows the same jobs.
        if (jobs_day != crntDay)
        {
            jobs = new Jobs_datas();
            jobs.FillData(w =>
                            w.Is_work == 1
                            && (w.Channel == -1 || w.Channel == (int)Engine.GetChannelType())
                            && w.House <= Game.instance.GetEngine().current_house, 
                            null, UIWork.MaxJobsPerDay);
            jobs_day = crntDay;
        }

        Selectable first = null;

        var count = 0;
        foreach (Jobs_data d in jobs)
        {
            UIWorkBox item = GetBoxItem(d.Key);
            item.Init(d);
            // first stays null when there is no gamepad controller.
            if (count == 0)
            {
                if (GamepadGUIController.instance != null)
                {
                    first = item.buttonAccept;
                }
            }

            EventTrigger trigger = item.buttonAccept.GetComponent<EventTrigger>();

            // The hover entry is added only when the box has no EventTrigger yet; it shows
            // GotoText only while the accept button is interactable.
            if (trigger == null)
            {
                trigger = item.buttonAccept.gameObject.AddComponent<EventTrigger>();

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((data) => 
                {
                    if (item.buttonAccept.interactable)
                    {
                        GotoText.SetActive(true);
                    }                        
                    else
                    {
                        GotoText.SetActive(false);
                    }
                });
                trigger.triggers.Add(entry);               
            }
            count++;
        }

        // Unlike the check above, this needs the gamepad controller to exist whenever FillData
        // gets past the loading check.
        GamepadGUIController.instance.ResetPanel();
        GamepadGUIController.instance.SetFirstItem(first);
    }

   
    UIWorkBox GetBoxItem(string workName)
    {
        GameObject instance = Instantiate(workboxPrefab, Vector3.zero, Quaternion.identity);

        // Passing false keeps the prefab's local values under the container instead of its world
        // placement.
        instance.transform.SetParent(workContainer, false);
        instance.SetActive(true);

        return instance.GetComponent<UIWorkBox>();
    }

    /// <summary>
    /// Cancel is subscribed on each In and unsubscribed only in OnDisable.
    /// </summary>
    public override void In(delegate_InFinished callback = null)
    {
        base.In();

        FillData();

        if (callback != null)
            callback();
       
       
        InputEventManager.OnCancel += ButtonClose;
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        base.Out();

        if (callback != null)
            callback();
    }
    #endregion



    public void ButtonClose()
    {
        if (GamepadGUIController.instance != null)
        {
            if (GamepadGUIController.instance.InItem(gameObject))
                return;
        }

        Out();
    }
}
