/*
 * Keeps a list of youtuber entries cloned from a template item under trContent. Add clones and
 * fills one entry. Open and Close show or hide all clones and track isOpen for ToggleOpenClose.
 * Empty destroys the clones. SetActiveLastAdded highlights the entry whose id matches and gives it
 * gamepad focus.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMyInfoMenuYoutuber : MonoBehaviour {

    public UIMyInfoMenuYoutuberItem originalItem;
    public Transform trContent;

    bool isOpen = false;

    /// <summary>
    /// Holds only the clones; originalItem is never added, so Open, Close and Empty leave it alone,
    /// apart from Empty hiding it.
    /// </summary>
    List<UIMyInfoMenuYoutuberItem> items = new List<UIMyInfoMenuYoutuberItem>();

    public void Add(YoutuberController youtuber, UIMyInfoMenuYoutuberItem.Delegate_OnPointerEnter _callback, bool odd, UIMyInfoScreen infoscreen, bool hire = false)
    {
        UIMyInfoMenuYoutuberItem item = GetItem();
        item.gameObject.SetActive(true);

        item.Fill(youtuber, _callback, odd, infoscreen,hire);

        items.Add(item);
    }

    public void ToggleOpenClose()
    {
        if(isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void Open()
    {
        isOpen = true;
        for(int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        isOpen = false;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys every clone, hides the template, and through Close resets isOpen to false.
    /// </summary>
    public void Empty()
    {
        foreach (UIMyInfoMenuYoutuberItem item in items)
        {
            GameObject.Destroy(item.gameObject);
        }
        items.Clear();
        originalItem.gameObject.SetActive(false);
        Close();
    }


    /// <summary>
    /// Every entry is checked: the matching one is highlighted and focused and every other one is
    /// unhighlighted. If two entries share the id, both are highlighted and focus ends on the later
    /// one.
    /// </summary>
    public void SetActiveLastAdded(int yId)
    {
        if (items.Count == 0)
        {
            return;
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].yid == yId)
            {
                items[i].SetActive();
                if (GamepadGUIController.instance != null)
                {
                    if (items[i].GetComponent<Selectable>() != null)
                    {
                        GamepadGUIController.instance.ResetPanel();
                        GamepadGUIController.instance.SetFirstItem(items[i].GetComponent<Selectable>());
                    }
                }
            }
            else
            {
                items[i].SetInactive();
            }
        }
    }

    UIMyInfoMenuYoutuberItem GetItem()
    {
        // SetParent keeps world position by default, so the local position, rotation and scale are
        // reset afterwards to make the clone sit at the container's origin at unit scale.
        GameObject obj = Object.Instantiate(originalItem.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        obj.transform.SetParent(trContent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        return obj.GetComponent<UIMyInfoMenuYoutuberItem>();
    }
}
