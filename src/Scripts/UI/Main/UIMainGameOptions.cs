/*
 * Game options screen: it initialises its general and PC option panels, either of which may be
 * absent, and returns to the main screen on cancel. init_process is true only while the panels
 * initialise, so a cReloadGame started then ends at once. Otherwise cReloadGame hides the screen,
 * runs the callback and loads the splash scene. Disabling the screen saves pending settings and
 * ends its gamepad panel.
 */
using UnityEngine;
using System.Collections;

public class UIMainGameOptions : UIMainScreen
{
	public delegate void ReloadGameCallback();

	private UIMainOptionsPanel_General generalOptions;
	private UIMainOptionsPanel_PC pcOptions;

	private bool init_process = true;

    void OnEnable()
    {
        InputEventManager.OnCancel += OnCancel;
    }
    void OnDisable()
    {
        InputEventManager.OnCancel -= OnCancel;
		GameSettings.SavePlayerPrefsPendingChanges();
        GamepadGUIController.instance.EndPanel(gameObject);
    }

    public override void Init()
    {
        init_process = true;

        generalOptions = GetComponentInChildren<UIMainOptionsPanel_General>(true);
		pcOptions = GetComponentInChildren<UIMainOptionsPanel_PC>(true);
		if(generalOptions != null) 
		{
			generalOptions.Init (this);
		}

		if(pcOptions != null)
		{
			pcOptions.Init (this);
		}

        init_process = false;
    }

	public IEnumerator cReloadGame(ReloadGameCallback callback)
    {
        if(init_process)
        {
            yield break;
        }

        gameObject.SetActive(false);

        if(callback != null)
        {
            callback.Invoke();
        }

        Loader.LoadScene("splashscreen");
        yield break;
    }


	public void OnCancel()
	{
        if (UIMainController.instance)
        {
            UIMainController.instance.ChangeScreen(UIMainController.MAIN_SCREEN.MAIN);
        }
	}
}
