/*
 * Handles one dish slot of a cooking challenge: it shows the dish and lets the player pick one
 * collaborator from a toggle list. A choice or removal is reported to the parent UIDesafioCocina,
 * keyed by the slot number. The parent closes the other slots' lists when this one opens and
 * passes every slot's choice to refreshSelecteds so that cooks taken elsewhere are greyed. init or
 * initEmpty sets up the slot; with plato at -1 the open and select actions do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDesafioCocinaColab : MonoBehaviour
{
    [Header("Plato")]
    public Image platoIcon;
    public Text platoName;
    //el slot no tiene plato elegido
    public GameObject emptyGo;

    [Header("Cocinero")]
    public GameObject colabGo;
    public Image avatar;
    public Text colabName;
    public Text cookingLevel;
    public GameObject noColabGo;
    public Button openListButton;
    public Button removeButton;

    [Header("Lista de cocineros")]
    public GameObject CollabListGO;
    public Transform collabListContainer;
    public UIPopupItem originalCollabItem;
    public Color normalColor = Color.white;
    public Color takenColor = Color.gray;

    private UIDesafioCocina parent;
    private int slot;
    /// <summary>
    /// -1 marks a slot with no dish.
    /// </summary>
    private int plato = -1;
    private YoutuberController selected;
    private List<YoutuberController> collaborators = new List<YoutuberController>();
    private List<UIPopupItem> items = new List<UIPopupItem>();
    /// <summary>
    /// True while toggles are set from code, so their listeners do not treat that as a player
    /// choice.
    /// </summary>
    private bool filling;

    void Awake()
    {
        originalCollabItem.gameObject.SetActive(false);
        openListButton.onClick.AddListener(onOpenSelectColab);
        removeButton.onClick.AddListener(onRemoveColab);
    }

    public void init(int _plato, CSVBasedGameData csvData, List<YoutuberController> _collaborators, UIDesafioCocina _parent, int _slot)
    {
        parent = _parent;
        slot = _slot;
        plato = _plato;
        // The parent's list is kept by reference, and items[i] matches collaborators[i].
        collaborators = _collaborators;

        emptyGo.SetActive(false);
        colabGo.SetActive(true);
        if (parent.platosSprites != null && plato >= 0 && plato < parent.platosSprites.Length)
        {
            platoIcon.sprite = parent.platosSprites[plato];
        }
        // The key ends in the dish number, e.g. dish 2 reads cook_minigame_food_2.
        platoName.text = LocaleManager.getLiteral("cook_minigame_food_" + plato);

        FillList();
        clearSelection();
        openListButton.interactable = collaborators.Count > 0;
        CollabListGO.SetActive(false);
    }

    public void initEmpty()
    {
        plato = -1;
        selected = null;
        emptyGo.SetActive(true);
        colabGo.SetActive(false);
        platoName.text = string.Empty;
        openListButton.interactable = false;
        removeButton.interactable = false;
        CollabListGO.SetActive(false);
    }

    void FillList()
    {
        foreach (UIPopupItem item in items)
        {
            // Items are rebuilt on each init, so old ones are destroyed first.
            Destroy(item.gameObject);
        }
        items.Clear();

        for (int i = 0; i < collaborators.Count; i++)
        {
            // A local inside the loop, so each listener captures its own collaborator.
            YoutuberController yc = collaborators[i];
            GameObject go = Instantiate(originalCollabItem.gameObject, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(collabListContainer, false);
            go.name = yc.name;
            go.SetActive(true);

            UIPopupItem item = go.GetComponent<UIPopupItem>();
            item.index = i;
            // Cooking is truncated, e.g. a cook with 7.8 reads "Name (7)".
            item.label.text = yc.name + " (" + (int)yc.cooking + ")";
            item.toggle.isOn = false;
            item.toggle.onValueChanged.AddListener((isOn) =>
            {
                // Only a toggle turned on by the player selects; turning one off does nothing.
                if (isOn && !filling)
                {
                    onSelectColab(yc);
                }
            });
            items.Add(item);
        }
    }

    public void onOpenSelectColab()
    {
        if (plato == -1)
        {
            return;
        }
        parent.CloseOtherCollabselectors(this);

        filling = true;
        for (int i = 0; i < items.Count; i++)
        {
            // Toggles mirror the current choice, compared by GetID, before the list is shown.
            items[i].toggle.isOn = selected != null && collaborators[i].GetID() == selected.GetID();
        }
        filling = false;

        CollabListGO.SetActive(true);
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
        }
    }

    public void onCloseSelectColab()
    {
        CollabListGO.SetActive(false);
    }

    public void onSelectColab(YoutuberController collab)
    {
        if (plato == -1 || collab == null)
        {
            return;
        }
        selected = collab;
        ShowSelected();
        onCloseSelectColab();
        parent.collabSelected(collab, slot);
    }

    public void onRemoveColab()
    {
        if (selected == null)
        {
            return;
        }
        clearSelection();
        parent.collabSelectionDeleted(slot);
    }

    public void clearSelection()
    {
        selected = null;
        ShowSelected();
    }

    //Marca los cocineros que ya estan en otro plato
    public void refreshSelecteds(YoutuberController[] selecteds)
    {
        for (int i = 0; i < items.Count; i++)
        {
            bool taken = false;
            for (int j = 0; j < selecteds.Length; j++)
            {
                // selecteds is indexed by slot, and this slot's own entry is skipped: if slot 0
                // and slot 2 hold the same cook, slot 2 greys it and slot 0 does not.
                if (j != slot && selecteds[j] != null && selecteds[j].GetID() == collaborators[i].GetID())
                {
                    taken = true;
                }
            }
            items[i].label.color = taken ? takenColor : normalColor;
        }
    }

    void ShowSelected()
    {
        noColabGo.SetActive(selected == null);
        avatar.gameObject.SetActive(selected != null);
        removeButton.interactable = selected != null;
        if (selected == null)
        {
            colabName.text = string.Empty;
            cookingLevel.text = string.Empty;
            return;
        }

        colabName.text = selected.name;
        cookingLevel.text = ((int)selected.cooking).ToString();
        // The photo loads asynchronously; the callback checks that the same cook is still
        // selected, so a late photo for an earlier choice is not shown.
        YoutuberController shown = selected;
        Game.instance.youtubeGen.GetPhoto(shown, (photo, data) =>
        {
            if (avatar != null && selected == shown)
            {
                avatar.sprite = photo;
            }
        });
    }
}
