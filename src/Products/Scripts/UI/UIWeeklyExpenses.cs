/*
 * Weekly expenses screen showing the current house's rent, each collaborator's salary and their
 * sum. In fills the data, then subscribes the HUD money option and cancel to close; OnDisable
 * unsubscribes both. FillData gives one InfoColab slot to each collaborator other than the
 * player's own youtuber, then marks the slots up to index 3 as locked, with the house that unlocks
 * each.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIWeeklyExpenses : UIGenericScreen
{
    /// <summary>
    /// One collaborator slot; exactly one of its two panels is active.
    /// </summary>
    [System.Serializable]
    public struct InfoColab
    {
        public GameObject unavailablePanel;
        public GameObject availablePanel;
        public Text colabsName;
        public Text colabsSalary;
        public Image colabsImage;        
        public Text unlock_text;
    }

    /// <summary>
    /// Indexed by house index; a house without a sprite keeps the previous image.
    /// </summary>
    public Sprite[] spriteHomes;

    public Text houseName;
    public Image houseImage;
    public Text housePrice;
    public Text salaryTotals;
    public Text totalExpenses;

    public InfoColab[] infoColabs;

    //-------------------------------------------------------------------------
    #region Overrides of generic panel
    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnHUDOption -= OnHUDOption;
        InputEventManager.OnCancel -= OnButtonClose;
    }

    protected override void FillData()
    {
        base.FillData();

        // While loading, the previously shown values are left as they were.
        if(Game.instance.loading)
            return;

        int currentHouseIndex = Game.instance.GetEngine().current_house;

        // Literal keys are one-based: house index 0 reads "_title_casa_1".
        houseName.text = LocaleManager.getLiteral("_title_casa_" + (currentHouseIndex + 1));
        housePrice.text = LocaleManager.formatMoney(HouseData.alquiler[currentHouseIndex], 0);

        if (currentHouseIndex < spriteHomes.Length)
        {
            houseImage.sprite = spriteHomes[currentHouseIndex];
        }

        // Colaboradores
        float totalSalary = 0f;
        int i = 0;
        // i counts filled slots, so infoColabs needs an entry for every collaborator except the
        // player's own youtuber.
        foreach (YoutuberController c in Engine.Get().collaborators.Get())
        {
            if (c.GetID() != Engine.Get().youtuber.GetID())
            {
                infoColabs[i].unavailablePanel.SetActive(false);
                infoColabs[i].availablePanel.SetActive(true);
                
                infoColabs[i].colabsName.text = c.name;
                float salary = Engine.Get().collaborators.GetCollaboratorSalary(c.GetID());
                totalSalary += salary;
                infoColabs[i].colabsSalary.text = LocaleManager.formatMoney(salary, 0);
                // The photo callback may run later; copying i keeps it writing to the slot it was
                // requested for, not the slot i reaches afterwards.
                int iLocal = i;
                Game.instance.youtubeGen.GetPhoto(c, delegate(Sprite s, Object data)
                {
                    infoColabs[iLocal].colabsImage.sprite = s;
                });
                i++;
            }
        }
        // Aun no hay colaboradores desbloqueados
        while (i < 4)
        {
            infoColabs[i].unavailablePanel.SetActive(true);
            infoColabs[i].availablePanel.SetActive(false);
            int houseLvlToUnlock = i + 2; // +2 porque la casa 0 es la 1, i:0 + casa 1 - 1
            infoColabs[i].unlock_text.text = LocaleManager.getLiteral("_unlocks_at_house", "house", LocaleManager.getLiteral("_title_casa_" + houseLvlToUnlock));
            i++;
        }

        salaryTotals.text = LocaleManager.formatMoney(totalSalary, 0);
        // Total is salaries plus the current house's rent.
        totalExpenses.text = LocaleManager.formatMoney(totalSalary + HouseData.alquiler[currentHouseIndex],0);
        
    }

    public void OnHUDOption(UIGame.HUDOptions op)
    {
        if (op == UIGame.HUDOptions.Money)
            OnButtonClose();
    }

    public void OnButtonClose()
    {
        // When the gamepad controller reports InItem for this screen, the close request is
        // ignored.
        if (GamepadGUIController.instance != null)
        {
            if (GamepadGUIController.instance.InItem(gameObject))
                return;
        }

        // When the screen was opened from the HUD menu, the options box is shown again.
        if (UIController.instance.uiGame.fromMenuHud)
            UIController.instance.uiGame.ShowBoxOptions();

        Out(null);
        
    }

    /// <summary>
    /// Handlers are added on each In and removed only in OnDisable.
    /// </summary>
    public override void In(delegate_InFinished callback)
    {
        base.In(callback);

        FillData();

        if (callback != null)
            callback();      

        InputEventManager.OnHUDOption += OnHUDOption;
        InputEventManager.OnCancel += OnButtonClose;

    }


    public override void Out(delegate_OutFinished callback)
    {
        // The base Out gets no callback; this one runs the caller's right after.
        base.Out();

        if (callback != null)
            callback();
    }
    #endregion


}
