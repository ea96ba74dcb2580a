/*
 * One save-slot row on the load screen. Fill binds it to a save file name, the parent UIMainLoad
 * and a popup, and shows the channel, alias, level, date and channel icon from the parsed
 * metadata. The load button loads the file through SaveGameDataManager, resumes it with GameSaver
 * and reports failures in the popup. The OnAlt1 input deletes the slot after confirmation. That
 * input is subscribed only while the pointer is over the row and is removed on exit, on disable,
 * on load and on a confirmed delete.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMainPanelSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public delegate void OnGameDeleted();

    public int slot;

    public Text txtNombreCanal;
    public Text txtNombre;
    public Text txtNivel;
    public Text txtFecha;

	public Image spriteChannel;
	public Sprite[] channelTypeSprites;

    public Button buttonLoad;
    public Button buttonDelete;

    public UIPopupAlert popup;
    /// <summary>
    /// Invoked after a confirmed delete.
    /// </summary>
    public OnGameDeleted deleteCallback;

    [HideInInspector]
    public string filename;
    UIMainLoad uiParent;


    void OnDisable()
    {
        InputEventManager.OnAlt1 -= OnDelete;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The OnAlt1 delete shortcut targets only the row under the pointer.
        InputEventManager.OnAlt1 += OnDelete;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        InputEventManager.OnAlt1 -= OnDelete;
    }

    #region BUTTONS EVENTS

    // Invocado por la propia instancia del prefab, por eso no usamos el sufijo Alt pues aunque pulsemos Return no es el botón actualmente seleccionado
    public void OnButtonLoadClicked()
    {
        // The button is disabled and the parent flag set before loading, so this row cannot start
        // a second load.
        buttonLoad.interactable = false;
        uiParent.isLoadingSomething = true;

        UILoading.instance.ShowLoading();
        
        // Stops the delete shortcut while the load is in progress.
        InputEventManager.OnAlt1 -= OnDelete;

        SaveGameDataManager.Instance.LoadSlot(filename,
            delegate(bool loaded_ok)
            {
                Debug.Log("Loaded result = " + loaded_ok);
                // On failure every row is re-enabled except this one, so the corrupt save cannot
                // be retried from it.
                if (!loaded_ok)
                {
                    if (popup != null)
                    {
                        popup.showAlertMessage(LocaleManager.getLiteral("_corrupt_savegame"));
                    }
                    uiParent.enableAllSlots();
                    buttonLoad.interactable = false;
                    uiParent.isLoadingSomething = false;

                    UILoading.instance.HideLoading();
                }
                else {
                    // After the file loads, StartGameLoaded opens the game; on success the loading
                    // screen is left showing.
                    bool resume_ok = GameSaver.StartGameLoaded(filename);
                    if (!resume_ok) { 
                        // Game was unable to loaded cleanly entities and open the scene, notify and recover
                        if (popup != null)
                        {
                            popup.showAlertMessage(LocaleManager.getLiteral("_corrupt_savegame"));
                        }
                        uiParent.enableAllSlots();
                        buttonLoad.interactable = false;
                        UILoading.instance.HideLoading();
                    }
                    uiParent.isLoadingSomething = false;
                }
            }
        );
    }

    public void OnDelete()
    {
        Debug.Log("OnDelete");
        // Clears the parent's loading flag before asking for confirmation.
        uiParent.isLoadingSomething = false;
        UIMainController.instance.showPopupConfirmation("_confirm_delete", "_button_confirm", "_button_cancel",
			(bool ok) =>
			{
                if (ok)
                {
                    // BREAK THIS EVENT RECURSION
                   InputEventManager.OnAlt1 -= OnDelete;

                    try
                    {
                        // DeleteSlot returns the name that GameSaver.DeleteSlot then removes. Any
                        // exception is only logged, and the row is still emptied and the screen
                        // refreshed.
                        string deleted = SaveGameDataManager.Instance.DeleteSlot(filename);
                        GameSaver.DeleteSlot(deleted);
                    }
                    catch(System.Exception e)
                    {
                        Debug.LogError("TROLL trying to delete a database that is currently open in another application");
                        if (e != null)
                        {
                            Debug.LogError(e.ToString());
                            Debug.LogError(e.StackTrace);
                        }
                    }
                    FillEmpty();

                    // Close screen and refresh all lists
                    gameObject.SetActive(false);
                    // Deactivating the parent first means In reactivates it and replays the in
                    // animation with refreshed slots.
                    uiParent.gameObject.SetActive(false);
                    uiParent.Init();
                    // UIMainLoad does not override Init, so the refresh comes from In.
                    uiParent.In();
                    
                    if(deleteCallback != null)
                    {
                        deleteCallback();
                    }
                }
            }
        );
    }
    #endregion
    #region INTERFACE

    /// <summary>
    /// Shows the localised empty label and disables both buttons.
    /// </summary>
    public void FillEmpty()
    {
        txtNombreCanal.text = LocaleManager.getLiteral("_vacio");
        txtNombre.text = string.Empty;
        txtFecha.text = string.Empty;
        txtNivel.text = string.Empty;

        buttonLoad.interactable = false;
        buttonDelete.interactable = false;
        
    }

    public void Fill(UIMainLoad _uiParent, DAO.Savegame sav, string _filename, UIPopupAlert _popup, OnGameDeleted _deleteCallback)
    {
        filename = _filename;
        uiParent = _uiParent;
        popup = _popup;
        deleteCallback = _deleteCallback;
                
        txtFecha.text = SaveGameDataManager.Instance.GetSaveSlotDate(filename);

        SaveGameDataManager.SaveMetadata meta = SaveGameDataManager.SaveMetadata.parse(filename);
        txtNombreCanal.text = meta.channel_name;
        txtNombre.text = meta.alias;
		// For files whose name starts with _auto_, the localised autosave label is appended to the
		// alias.
		if (filename.StartsWith("_auto_")) {
			txtNombre.text += " (" + LocaleManager.getLiteral ("_autosaved_savegame") + ")";
		}
		// A level of 0 or below shows as ?; level 3 fills n with 3.
		txtNivel.text = LocaleManager.getLiteral("level_n", "n", meta.level > 0 ? meta.level.ToString() : "?");
        
		// The icon index is the channel type. With three sprites, type 1 shows
		// channelTypeSprites[1], while -1 or 3 hides the icon.
		if (meta.channel_type >= 0 && meta.channel_type < channelTypeSprites.Length) { 
			spriteChannel.gameObject.SetActive (true);
			spriteChannel.sprite = channelTypeSprites[meta.channel_type];
		} else {
			spriteChannel.gameObject.SetActive(false);
		}

		buttonLoad.interactable = true;
        buttonDelete.interactable = true;
    }
    #endregion
}
