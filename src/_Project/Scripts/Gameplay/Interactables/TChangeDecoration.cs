/*
 * A clickable panel whose menu has one entry, id 0, which opens the mission popup. If trDestiny is
 * unassigned, it falls back to the object's own transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class TChangeDecoration : TActionObject
{
    public Transform trDestiny;

    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("_events_panel");
        if (!trDestiny) trDestiny = transform;
    }

    public override void ClickedObject(Vector3 world)
    {
        base.ClickedObject(world);
        if (!canDoClick)
        {
            return;
        }

        List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();
        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_open_event_panel"), 0));
        UISpawner.CreateMenu(world, items.ToArray(), OnActionClicked, this);
    }

    private void OnActionClicked(int index)
    {
        NotClickedObject();
        if (index == -1)
        {
            return;
        }
        
        switch (index)
        {
            case 0:
                UIMissions mision = (UIMissions)UIController.instance.GetScreen(UIController.EPopup.MissionPopup);
                // Cleared before ShowScreen, so the flag is already false when the popup opens.
                UIController.instance.uiGame.fromMenuHud = false;
                UIController.instance.ShowScreen(UIController.EPopup.MissionPopup);
                break;
            // No menu entry uses id 1, so this case and the default case do nothing.
            case 1:
                break;
            default:
                break;
        }
    }
}
