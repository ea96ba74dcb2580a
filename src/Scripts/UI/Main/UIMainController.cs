/*
 * Drives the main menu: the single UIMainController switches between the main, load and game
 * options screens and owns the shared confirmation popup. Start begins PlayerPrefsCustom
 * initialisation. cLoad then polls until the preferences are ready, applies the saved settings,
 * pre-initialises screens and opens MAIN. ChangeScreen plays the previous screen's Out animation
 * and opens the new screen from its finish callback, so two screens never animate in together. The
 * sign-in and achievement buttons go through GooglePlayGamesManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class UIMainController : MonoBehaviour
{
    /// <summary>
    /// NONE and OPTIONS_MAIN have no case in ChangeScreen.
    /// </summary>
    public enum MAIN_SCREEN
    {
        NONE = 0,
        MAIN,
        LOAD,
        OPTIONS_MAIN,
        OPTIONS_GAME,
    }

    public UIMainScreen uiMain;
    public UIMainScreen uiLoad;
    public UIMainScreen uiOptionsGame;

    public UIMenuConfirmation uiMenuConfirmation;

    public Text version_text;
    
	public CanvasScaler canvasScalerMainMenu;

    public Text infoButtonGoogle;

    /// <summary>
    /// Static, so the automatic sign-in happens only on the first Start in a run, not when the menu
    /// scene is loaded again.
    /// </summary>
    static bool sAutoAuthenticate = true;

    private static UIMainController _instance;

    private MAIN_SCREEN currentScreenEnum = MAIN_SCREEN.NONE;
    private UIMainScreen currentScreen = null;
    private UIMainScreen lastScreen = null;

	/// <summary>
	/// Found lazily with FindObjectOfType and cached; it returns null when no controller is in the
	/// scene.
	/// </summary>
	public static UIMainController instance
	{
		get 
		{
			if(_instance == null)
				_instance = FindObjectOfType(typeof(UIMainController)) as UIMainController ;

			return _instance;
		}
	}

	void Awake () 
	{
        version_text.text = "v" + Application.version;
	}

    void Start()
    {
        // The callback configures input on first execution; cLoad calls Initialize again without a
        // callback to learn when it has finished.
        PlayerPrefsCustom.Initialize(
            delegate()
            {
                InputEventManager.ConfigureInputFirstExecution();
            }
        );

        currentScreenEnum = MAIN_SCREEN.NONE;
        currentScreen = null;
        lastScreen = null;

        // Return from google state?
        if (sAutoAuthenticate)
        {
            GooglePlayGamesManager.Instance.Authenticate();
            sAutoAuthenticate = false;
        }

        StartCoroutine(cLoad());

		AnalyticsTracker.TrackEvent ("Settings", "Language", LocaleManager.currentLanguage, 0);
    }

    public void showPopupConfirmation(string title, string acceptBut, string cancelBut, UIMenuConfirmation.delegate_Result callback)
    {
        uiMenuConfirmation.In(LocaleManager.getLiteral(title), LocaleManager.getLiteral(acceptBut), LocaleManager.getLiteral(cancelBut), callback);
    }

    IEnumerator cLoad()
    {
        // Wait for player prefs to initialize
        while (!PlayerPrefsCustom.Initialize(null))
        {
            yield return null;
        }

        // Load other settings from PlayerPrefs
        GameSettings.LoadSavedSettings();


        StartCoroutine(GameSettings.ApplyGraphicsSettings());
        yield return null;

        // Only the load and main screens are pre-initialised here; the load screen builds its slot
        // list at this point.
        uiLoad.PreInit();
        uiMain.PreInit();

        yield return null;

        UILoading.instance.SetPercent(1.0f);

        // Hack to avoid the Out of the previous screen when starting the game
        lastScreen = null;
        ChangeScreen(MAIN_SCREEN.MAIN);

        if (UILoading.instance.IsShowing())
        {
            UILoading.instance.HideLoading();
        }

        // Input is unblocked once the main screen has been requested.
        InputEventManager.blockInput = false;

        yield break;
    }

    public void SetCurrentScreen(UIMainScreen current)
    {
        currentScreen = current;
    }

    public void ChangeScreen(MAIN_SCREEN newScreen)
    {
        // Requests are dropped while GamepadGUIController reports InItem for this controller's
        // object.
        if (GamepadGUIController.instance != null
                    && GamepadGUIController.instance.InItem(gameObject))
        {
            return;
        }
        
        currentScreenEnum = newScreen;

        // Remember previous screen before we forget it
        lastScreen = currentScreen;

        if (lastScreen == null)
        {
            // Ensure all screens are closed
            uiMain.gameObject.SetActive(false);
            uiLoad.gameObject.SetActive(false);
            uiOptionsGame.gameObject.SetActive(false);
        }


        // Example: from MAIN, asking for OPTIONS_MAIN leaves currentScreen on uiMain, so the main
        // screen plays out and then in again.
        switch (currentScreenEnum)
        {
            case MAIN_SCREEN.MAIN:

                uiMain.Init();
                currentScreen = uiMain;

                break;

            case MAIN_SCREEN.LOAD:

                uiLoad.Init();
                currentScreen = uiLoad;

                break;

            case MAIN_SCREEN.OPTIONS_GAME:

                uiOptionsGame.Init();
                currentScreen = uiOptionsGame;

                break;
        }

        if (lastScreen == null)
        {
            // First screen: there is no out animation to wait for.
            currentScreen.In();
        }
        else
        {
            // The new screen opens only when the old screen's Out animation fires its finish
            // callback.
            lastScreen.Out(
                delegate()
                {
                    // Do not try to open it when exiting game for unloading level
                    if (currentScreen != null)
                    {
                        currentScreen.In();
                    }
                }
            );
        }
    }

    /// <summary>
    /// Ignored while a sign-in is running; otherwise it toggles between signing out and signing in.
    /// </summary>
    public void OnSignIn()
    {
        if (GooglePlayGamesManager.Instance.Authenticating)
        {
            return;
        }
        if (GooglePlayGamesManager.Instance.Authenticated)
        {
            GooglePlayGamesManager.Instance.SignOut();
            // The label is reset only on sign-out and uses a fixed English string rather than
            // LocaleManager.
            infoButtonGoogle.text = "Sign in with Google";
        }
        else
        {
            GooglePlayGamesManager.Instance.Authenticate();
        }
    }

    public void OnAchievements()
    {
        // Without a signed-in account, this button starts sign-in instead of showing the
        // achievements UI.
        if(GooglePlayGamesManager.Instance.Authenticated)
        {
            GooglePlayGamesManager.Instance.ShowAchievementsUI();
        }
        else 
        {
            GooglePlayGamesManager.Instance.Authenticate();
        }
    }

    public UIMainScreen GetCurrentScreen()
    {
        return currentScreen;
    }
    public MAIN_SCREEN GetCurrentScreenEnum()
    {
        return currentScreenEnum;
    }
}
