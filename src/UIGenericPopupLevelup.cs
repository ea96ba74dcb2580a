/*
 * Level-up popup. Show fills one row in list per item in datalevelupItems, hides the leftover rows
 * and displays the previous level. 0.05 s later, LevelUp shows the new level, plays the LevelUp
 * state and sets the bools caja1 to caja8 from boolsAnims, which Show computed per row. Closing
 * through the cancel input or ButtonClose also triggers the player's level celebration.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIGenericPopupLevelup : UIGenericPopup {

    public Animator animator;

    public Transform content;

    public List<GameObject> list;

    public Text level;

    public List<Sprite> listSprites;

    public Sprite[] spriteTiendas;
    
    /// <summary>
    /// One flag per row, up to 8. Show resets all of them to true, then clears the flag for rows
    /// without a store badge animation. Rows beyond the item count stay true.
    /// </summary>
    bool[] boolsAnims = { true, true, true, true, true, true, true, true };
    
    private int lvl;

    void OnEnable()
    {
        Debug.LogError("Levelupenabled");
    }

    /// <summary>
    /// Removes the cancel handler that In added, so a disabled popup doesn't react to cancel.
    /// </summary>
    void OnDisable()
    {
        InputEventManager.OnCancel -= ButtonClose;
    }

    public void Show(Data _data)
    {
        lvl = _data.level;
        // Shows the previous level first, for example "4" for level 5; LevelUp later replaces it
        // with "5".
        level.text = (_data.level - 1).ToString();
        for (int i = 0; i <= 7; i++)
        {
            boolsAnims[i] = true;
        }
        int num = 0;
        // Item i fills list[i], and num tracks both the row index and the count of filled rows.
        foreach (var item in _data.datalevelupItems)
        {
            GameObject obj = list[num];

            UILevelUpItem ui = obj.GetComponent<UILevelUpItem>();
            // Three kinds of row: no sprite and no icon type gives a text-only row showing sUp; a
            // sprite with type None gives a sprite row with no count; any other type gives an icon
            // row with a count.
            if(item.sprite == null && item.iconType == Data.DataLevelUpItem.IconTypes.None)
            {
                boolsAnims[num] = false;
                ui.image.enabled = false;
                ui.imageTienda.enabled = false;
                ui.textNum.transform.parent.gameObject.SetActive(false);
                ui.textup.text = item.sUp;
            }
            else
            if (item.iconType == Data.DataLevelUpItem.IconTypes.None)
            {
                boolsAnims[num] = false;
                ui.image.enabled = true;
                ui.imageTienda.enabled = true;
                ui.textNum.transform.parent.gameObject.SetActive(false);
                ui.image.sprite = item.sprite;
                ui.textup.text = string.Empty;
            }
            else
            {
                // These five types clear the badge and the animation flag. The chain below turns
                // the badge back on for Talent, Bombillas, Cartas and Skill, so only Clips keeps
                // it hidden; all five keep their animation off.
                if (item.iconType == Data.DataLevelUpItem.IconTypes.Bombillas ||
                    item.iconType == Data.DataLevelUpItem.IconTypes.Cartas ||
                    item.iconType == Data.DataLevelUpItem.IconTypes.Clips ||
                    item.iconType == Data.DataLevelUpItem.IconTypes.Talent ||
                    item.iconType == Data.DataLevelUpItem.IconTypes.Skill)
                {
                    ui.imageTienda.enabled = false;
                    boolsAnims[num] = false;
                }
                ui.image.enabled = true;
                // Consolas and Arcade match no branch, so their badge keeps the sprite and enabled
                // state that row had last time.
                if (item.iconType == Data.DataLevelUpItem.IconTypes.Decoracion)
                {
                    ui.imageTienda.sprite = spriteTiendas[0];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Comida)
                {
                    ui.imageTienda.sprite = spriteTiendas[1];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Ropa)
                {
                    ui.imageTienda.sprite = spriteTiendas[2];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Ordenadores)
                {
                    ui.imageTienda.sprite = spriteTiendas[3];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Instruments)
                {
                    ui.imageTienda.sprite = spriteTiendas[4];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Talent)
                {
                    ui.imageTienda.sprite = spriteTiendas[5];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Bombillas)
                {
                    ui.imageTienda.sprite = spriteTiendas[6];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Cartas)
                {
                    ui.imageTienda.sprite = spriteTiendas[7];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Skill)
                {
                    ui.imageTienda.sprite = spriteTiendas[8];
                    ui.imageTienda.enabled = true;
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Ingredients)
                {
                    ui.imageTienda.sprite = spriteTiendas[9];
                    ui.imageTienda.enabled = true;
                }       

                // Indexed by the enum value; for example, Ropa (3) uses listSprites[3].
                ui.image.sprite = listSprites[(int)item.iconType];
                ui.textNum.transform.parent.gameObject.SetActive(true);
                ui.textNum.text = item.numItems.ToString();
                ui.textup.text = string.Empty;
                if (item.iconType == Data.DataLevelUpItem.IconTypes.Bombillas)
                {
                    
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Cartas)
                {
                    
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Clips)
                {
                    ui.textup.text = LocaleManager.getLiteral("_new_clips_title");
                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Talent)
                {

                }
                else if (item.iconType == Data.DataLevelUpItem.IconTypes.Skill)
                {
                    // Skill rows always show "1", whatever numItems says.
                    ui.textNum.text = "1";
                }
            }
        


            if (!string.IsNullOrEmpty(item.extraText))
            {
                ui.textExtra.text = item.extraText;
            }
            else
            {
                ui.textExtra.text = string.Empty;
            }
            obj.SetActive(true);
            ++num;
        }

        // Rows past the last item are hidden so stale rows from an earlier level-up don't show.
        for (int j = num; j < list.Count; j++)
        {
            list[j].SetActive(false);
        }
        
        In(null, _data.callbackResult);

        // The short delay lets In activate the panel before LevelUp updates the text and drives
        // the animator.
        Invoke("LevelUp", 0.05f);
        SoundManager.playSound("levelup", 0.0f);
    }
    /// <summary>
    /// Given a row index, fires endAnimationNow when that row is hidden.
    /// </summary>
    public void CheckIfOut(int numAnim)
    {
        if (animator != null)
            if (list[numAnim].activeSelf == false)
                animator.SetTrigger("endAnimationNow");
    }

    public override void In(delegate_InFinished callback, delegate_Result _callbackResult)
    {
        base.In(callback, _callbackResult);
        // Unsubscribed again in OnDisable.
        InputEventManager.OnCancel += ButtonClose;
    }

    public void MakeInvisible()
    {
        
        Out();
        this.gameObject.SetActive(false);
    }
    public override void Out(delegate_OutFinished callback = null)
    {
        SoundManager.playSound("people_popup_exit", 0.0f);
        CancelInvoke();

        base.Out(callback);

        this.gameObject.SetActive(false);
    }

    public void ButtonClose()
    {
        if (!HasINAnimationEnded)
            return;
        Out();
        // The celebration is triggered on player[0] after the popup has closed.
        Game.instance.player[0].TriggerCelebrateLevel();
    }

    void LevelUp()
    {
        level.text = lvl.ToString();
        // Plays the LevelUp state only if the animator is initialized and has that state on layer
        // 0.
        if (animator != null && animator.isInitialized && animator.HasState(0, Animator.StringToHash("LevelUp")))
            animator.Play("LevelUp", 0);
        // Maps boolsAnims[0..7] to the bools caja1 to caja8.
        for (int i = 0; i < 8; i++)
        {
            if (animator != null)
                animator.SetBool("caja" + (i + 1), boolsAnims[i]);
        }
    }

	void Initscroll()
	{
	}

	void Start()
	{
		Initscroll ();
	}
}
