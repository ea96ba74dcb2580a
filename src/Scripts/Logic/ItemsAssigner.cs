using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The factory of the small objects the characters take in their hands or show over their heads (the micro, the
/// drink, the flowers, the purse, the pad, the alert sign...). An item is made from the prefab of its name (the
/// list of the scene, or Resources/Items/name) and, given back, it waits hidden to be given again.
/// </summary>
public class ItemsAssigner : MonoBehaviour
{
    public GameObject[] factoryItems = new GameObject[0];

    //items made when the scene starts, so that the first use does not wait
    public string[] preloadItems = { "micro", "vasotubo", "player_alert_sign", "mando" };

    Dictionary<string, GameObject> prefabs;
    Dictionary<string, List<GameObject>> pool;

    public IEnumerator Inizialize(bool preload)
    {
        prefabs = new Dictionary<string, GameObject>();
        pool = new Dictionary<string, List<GameObject>>();
        foreach (GameObject item in factoryItems)
        {
            if (item != null && !prefabs.ContainsKey(item.name))
            {
                prefabs.Add(item.name, item);
            }
        }
        if (!preload)
        {
            yield break;
        }
        foreach (string itemName in preloadItems)
        {
            DisposeFactoyItem(Make(itemName));
            yield return null;
        }
    }

    public GameObject GetFactoryItem(string itemName)
    {
        if (pool == null)
        {
            IEnumerator init = Inizialize(false);
            while (init.MoveNext())
            {
            }
        }
        GameObject item = null;
        List<GameObject> free;
        if (pool.TryGetValue(itemName, out free))
        {
            free.RemoveAll(o => o == null);
            if (free.Count > 0)
            {
                item = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
        }
        if (item == null)
        {
            item = Make(itemName);
        }
        item.transform.SetParent(null);
        item.SetActive(true);
        return item;
    }

    public void DisposeFactoyItem(GameObject item)
    {
        if (item == null)
        {
            return;
        }
        if (pool == null)
        {
            pool = new Dictionary<string, List<GameObject>>();
        }
        item.SetActive(false);
        item.transform.SetParent(transform, false);
        List<GameObject> free;
        if (!pool.TryGetValue(item.name, out free))
        {
            free = new List<GameObject>();
            pool.Add(item.name, free);
        }
        if (!free.Contains(item))
        {
            free.Add(item);
        }
    }

    GameObject Make(string itemName)
    {
        GameObject prefab;
        if (!prefabs.TryGetValue(itemName, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>("Items/" + itemName);
            prefabs[itemName] = prefab;
        }
        GameObject item = prefab != null ? Instantiate(prefab) : new GameObject();
        item.name = itemName;
        return item;
    }
}
