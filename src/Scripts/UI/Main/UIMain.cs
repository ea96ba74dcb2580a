/*
 * Main menu screen: Init decides which of Continue, New and Load are interactable from the saved
 * slots and the purchased premium channels, and the click handlers start the loads. Continue
 * resumes slot 0, New loads the default game and jumps to the intro cinematic scene, and Load
 * hands over to the load screen through UIMainController. These handlers share the
 * isLoadingSomething flag, so a second click during a load is ignored. Quitting asks for
 * confirmation and saves PlayerPrefsCustom first.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMain : UIMainScreen
{
    public Button buttonContinue;
    public Button buttonNew;
    public Button buttonLoad;
    public UIPopupAlert popup;

    /// <summary>
    /// Static, so it survives scene loads; it is set each time this screen initialises.
    /// </summary>
    public static bool Test_CameThroughMainMenu = false;

    /// <summary>
    /// Set when a load begins and cleared only on failure, so after a successful start every
    /// further menu load stays blocked.
    /// </summary>
    private bool isLoadingSomething;

    public override void Init()
    {
        isLoadingSomething = false;

        Test_CameThroughMainMenu = true;
        // True only when slot 0 exists and is playable; see IsThereLoadedGame.
        bool isThereSavedGameSecure = IsThereLoadedGame();
        
        if (!isThereSavedGameSecure)
        {
            buttonContinue.interactable = false;
            buttonNew.interactable = true;
            buttonNew.gameObject.AddComponent<FirstSelected>();

            buttonLoad.interactable = false;

            // With no playable last game, Load is still offered if any non-empty slot is on a
            // known channel type. Purchases are not checked here, so slot 0 on an unpurchased
            // Music channel disables Continue but enables Load, and UIMainLoad then greys that
            // slot out.
            List<string> slots = SaveGameDataManager.Instance.GetSlots();
            foreach (string slotItem in slots)
            {
                if (slotItem != string.Empty)
                {
                    string lastGameFilename = slotItem;
                    SaveGameDataManager.SaveMetadata meta = SaveGameDataManager.SaveMetadata.parse(lastGameFilename);
                    if (meta.channel_type == (int)ChannelDAO.ChannelType.Default
                            || meta.channel_type == (int)ChannelDAO.ChannelType.Music
                            || meta.channel_type == (int)ChannelDAO.ChannelType.Cocina)
                    {
                        OnScreenLog.Add("No continue pero partida existente: " + meta.channel_type + " name " + meta.channel_name);
                        buttonLoad.interactable = true;
                        // One matching slot is enough to enable Load.
                        break;
                    }
                }
            }
        }
        else
        {
            buttonContinue.interactable = true;
            buttonNew.interactable = true;
            buttonLoad.interactable = true;
            buttonContinue.gameObject.AddComponent<FirstSelected>();
        }
        GamepadGUIController.instance.ResetPanel();

        Logros.Unlock(Logros.LogroID.ACH_WELCOME);
    }

    private bool IsThereLoadedGame()
    {
        // Is there a saved game here?
        if (SaveGameDataManager.Instance.ExistsAnySlot())
        {
            bool premiumMusicThemePurchased = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Music);
            bool premiumCookingThemePurchased = Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Cocina);

            // Slot 0 is treated as the most recent save.
            string lastGameFilename = SaveGameDataManager.Instance.GetSlots()[0];
            SaveGameDataManager.SaveMetadata meta = SaveGameDataManager.SaveMetadata.parse(lastGameFilename);
            // Example: a Cocina save with Cocina bought returns true, and the same save without
            // the purchase returns false, as does any channel type other than these three.
            if (meta.channel_type == (int)ChannelDAO.ChannelType.Default || (meta.channel_type == (int)ChannelDAO.ChannelType.Music && premiumMusicThemePurchased) || (meta.channel_type == (int)ChannelDAO.ChannelType.Cocina && premiumCookingThemePurchased))
            {
                // Saved game on the default channel, or on a premium channel already purchased
                return true;
            }
            else
            {
                // Saved game on a premium channel not purchased
                return false;
            }
        }
        else
        {
            // No saved game here
            return false;
        }
    }

    public void OnButtonContinueClicked()
    {
        if (isLoadingSomething)
        {
            return;
        }

        // Disabled before loading so Continue cannot be pressed again while the callback is
        // pending.
        buttonContinue.interactable = false;
        LoadLastGame();
    }

    private void LoadLastGame()
    {
        isLoadingSomething = true;
        UILoading.instance.ShowLoading();

        // The callback resumes slot 0 through GameSaver.StartGameLoaded; on success the loading
        // screen and isLoadingSomething stay set while the game starts.
        SaveGameDataManager.Instance.LoadLastGame(delegate(bool loaded_ok)
        {
            if (loaded_ok)
            {
                string lastGameFilename = SaveGameDataManager.Instance.GetSlots()[0];
                bool resume_ok = GameSaver.StartGameLoaded(lastGameFilename);
                // On a resume failure Continue stays disabled, so the broken save is not retried
                // from this button.
                if (!resume_ok)
                {
                    // Game was unable to loaded cleanly entities and open the scene, notify and recover
                    buttonContinue.interactable = false;
                    popup.showAlertMessage(LocaleManager.getLiteral("_corrupt_savegame"), true);
                    UILoading.instance.HideLoading();
                    isLoadingSomething = false;
                }
            }
            else
            {
                // Game was unable to open the save and load cleanly into memory, notify and recover
                buttonContinue.interactable = false;
                popup.showAlertMessage(LocaleManager.getLiteral("_corrupt_savegame"), true);
                UILoading.instance.HideLoading();
            }
            // Clears the loading state for the path where the file itself failed to load.
            if (!loaded_ok)
            {
                isLoadingSomething = false;
                UILoading.instance.HideLoading();
            }
        });
    }

    public void OnButtonNewClicked()
    {
        if (isLoadingSomething)
        {
            return;
        }
        isLoadingSomething = true;

        UILoading.instance.ShowLoading();

        // The intro scene is loaded whether or not loaded_ok is true; only the loading state is
        // reset on failure.
        SaveGameDataManager.Instance.LoadDefaultGame(
            delegate(bool loaded_ok)
            {
                Debug.Log("XXXXXX => Load Scene Intro Cinematic");
                Loader.LoadScene("Intro Cinematic 2");
                if (!loaded_ok)
                {
                    isLoadingSomething = false;
                    UILoading.instance.HideLoading();
                }
            }
        );

        // These run as soon as LoadDefaultGame returns, not from its callback, and clear the
        // selected slot, the save name and the engine.
        Game.slotToLoad = -1;
        GameSaver.SetSaveGameName(null);
        Game.currentEngine = null;
    }

    public void OnButtonLoadClicked()
    {
        if (isLoadingSomething)
        {
            return;
        }
        // Load does not set isLoadingSomething; the load screen keeps its own flag.
        UIMainController.instance.ChangeScreen(UIMainController.MAIN_SCREEN.LOAD);
    }
    public void OnButtonOptionsClicked()
    {
        UIMainController.instance.ChangeScreen(UIMainController.MAIN_SCREEN.OPTIONS_GAME);
    }
    public void OnButtonQuitClicked()
    {
        UIMainController.instance.showPopupConfirmation("_confirm_exit", "_button_confirm", "_button_cancel",
			(bool ok) =>
			{
                if (ok)
                {
                    // Preferences are saved before quitting so pending changes are written.
                    PlayerPrefsCustom.Save();
                    Application.Quit();
                }
            }
         );
    }

    /// <summary>
    /// Each social button opens its page in the browser through Application.OpenURL.
    /// </summary>
    public void OnButtonFacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplegame/");
    }

    public void OnButtonTwitter()
    {
        Application.OpenURL("https://twitter.com/examplegame_studio");
    }

    public void OnButtonInstagram()
    {
        Application.OpenURL("https://www.instagram.com/examplestudio/");
    }

    public void OnButtonYoutube()
    {
        Application.OpenURL("https://www.youtube.com/user/examplestudio");
    }
}
