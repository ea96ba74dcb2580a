/*
 * Extends Unity's Dropdown with a parallel list of DropDownItemImproved objects, one per option,
 * kept under a hidden child container. ClearAndAddOptions replaces the base options and rebuilds
 * these items from itemTemplate, or from bare objects, setting each up from its option and the
 * data dictionary at the same index. GetItemAt reads them back by option index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A dropdown whose options carry more than a text: each option is a DropDownItemImproved (made from itemTemplate)
// that shows the points it gives, from the data given with the options.
public class DropDownImproved : Dropdown
{
    /// <summary>
    /// Hidden in Awake so the template itself never shows; each copy is activated before setup.
    /// </summary>
    public DropDownItemImproved itemTemplate;

    private readonly List<DropDownItemImproved> items = new List<DropDownItemImproved>();
    /// <summary>
    /// Created on the first fill and left inactive, so its items exist and can be read without
    /// being drawn.
    /// </summary>
    private Transform itemsContainer;

    protected override void Awake()
    {
        base.Awake();
        if (itemTemplate != null)
        {
            itemTemplate.gameObject.SetActive(false);
        }
    }

    // Replaces the options, with a data dictionary for each (the same order).
    public void ClearAndAddOptions(OptionData[] newOptions, List<Dictionary<string, object>> data)
    {
        ClearOptions();
        ClearItems();
        // The array is copied into a list because AddOptions takes a list.
        AddOptions(new List<OptionData>(newOptions));

        if (itemsContainer == null)
        {
            GameObject container = new GameObject("Items");
            container.transform.SetParent(transform, false);
            container.SetActive(false);
            itemsContainer = container.transform;
        }
        for (int i = 0; i < newOptions.Length; i++)
        {
            DropDownItemImproved item;
            if (itemTemplate != null)
            {
                item = Instantiate(itemTemplate, itemsContainer, false);
                item.gameObject.SetActive(true);
            }
            else
            {
                GameObject go = new GameObject("Item");
                go.transform.SetParent(itemsContainer, false);
                item = go.AddComponent<DropDownItemImproved>();
            }
            item.name = "Item " + i;
            // Data is optional per option: a null or shorter list gives null data, which hides
            // every point group.
            item.Setup(newOptions[i], data != null && i < data.Count ? data[i] : null);
            items.Add(item);
        }
        RefreshShownValue();
    }

    public DropDownItemImproved GetItemAt(int index)
    {
        // The index follows option order; out of range gives null.
        if (index < 0 || index >= items.Count)
        {
            return null;
        }
        return items[index];
    }

    private void ClearItems()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                Destroy(items[i].gameObject);
            }
        }
        items.Clear();
    }
}
