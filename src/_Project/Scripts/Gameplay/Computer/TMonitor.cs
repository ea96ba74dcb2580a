/*
 * A monitor part that reflects its computer's health through screen emission and hosts the video
 * editor or the web shop on an in-world UI camera. Each update dims the second material once the
 * remaining lifetime drops below half the repair lifetime. ActivateUI rejects duplicate or
 * automatic requests, hides both screens, switches cameras, and reparents the chosen UIController
 * screen under uiScaler. DisableUI closes the screens, turns off the UI and its camera, and
 * returns to the main camera.
 */
using UnityEngine;

public class TMonitor : TComputerPart
{
    public enum UIType
    {
        Shop,
        Editor,
    }

    [Header("UI Monitor")]
    public Camera worldCam;
    public Camera uiCam;
    public GameObject ui;
    public GameObject uiScaler;

    [HideInInspector]
    public UIWebShopScreen shopScreen;
    [HideInInspector]
    public UIVideoEditor editorScreen;

    Renderer myRenderer;
    Color colorOn = new Color(1f, 1f, 1f, 1f);
    public override void Start()
    {
        base.Start();
        hasUpdate = true;
        myRenderer = GetComponentInChildren<Renderer>();
    }

    public override void MyUpdate()
    {
        base.MyUpdate();
        // Nothing is changed while the game is loading.
        if (Game.instance.loading)
        {
            return;
        }
        if (computer != null)
        {
            // The renderer is fetched again if it is still null.
            if (myRenderer == null)
            {
                myRenderer = GetComponentInChildren<Renderer>();
            }
            // For example, with a repair lifetime of 100, a remaining lifetime of 49 is below 50
            // and the screen goes dark, while 50 or more keeps it lit.
            if (computer.GetRemainingLifetime()<computer.GetLifeTimeRepair()/2f)
            {
                // Only material index 1 is changed, so the renderer needs at least two materials.
                myRenderer.materials[1].SetFloat("_EmissionScaleUI", 0);
                myRenderer.materials[1].SetColor("_EmissionColorUI", Color.black);
                myRenderer.materials[1].SetColor("_EmissionColor", Color.black);
                myRenderer.materials[1].DisableKeyword("_EMISSION");
               
            }
            else
            {
                myRenderer.materials[1].SetFloat("_EmissionScaleUI", 1.5f);
                myRenderer.materials[1].SetColor("_EmissionColorUI", colorOn);
                myRenderer.materials[1].SetColor("_EmissionColor", colorOn);
                myRenderer.materials[1].EnableKeyword("_EMISSION");
            }
        }
    }

    public void ActivateUI(UIType _type, VideoMaker videoMaker = null)
    {
        // A request to open a screen that is already active is logged and refused.
        if(_type == UIType.Editor && editorScreen != null && editorScreen.gameObject.activeSelf)
        {
            Debug.LogError("ERROR!!!! TRYING TO OPEN EDITOR WHEN ALREADY OPENED!!!!");
            return;
        }

        if (_type == UIType.Shop && shopScreen != null && shopScreen.gameObject.activeSelf)
        {
            Debug.LogError("ERROR!!!! TRYING TO OPEN SHOP WHEN ALREADY OPENED!!!!");
            return;
        }

        // Requests for automatic videos (Automatic == 1) are refused before any state changes.
        if (videoMaker != null && videoMaker.data.Automatic == 1)
        {
            Debug.LogError("ERROR!!!! TU NO HAS D'OBRIR PANTALLA PAQUET!!!!");
            return;
        }

        //reset to avoid conflict
        if (editorScreen != null)
        {
            editorScreen.gameObject.SetActive(false);
        }
        if (shopScreen != null)
        {
            shopScreen.gameObject.SetActive(false);
        }

        // Switches to this monitor's world camera and turns on the UI root and its camera before
        // any screen is filled.
        Game.instance.cameras.SetCamera(worldCam);
        ui.SetActive(true);
        uiCam.gameObject.SetActive(true);

        if (_type == UIType.Editor)
        {
            Game.instance.SetCurrentFloor(Game.instance.player[0].currentFloor);
            Engine.Get().SelectYoutuberAt(0);
            if (GamepadGUIController.instance != null)
            {
                GamepadGUIController.instance.enabled = false;
            }

            // Stored on the engine for the editor; it is null when the editor is opened without a
            // video.
            Engine.Get().currentWorkingVideoMaker = videoMaker;
            if (editorScreen == null)
            {
                // Screens are fetched from UIController on first use and then cached in these
                // fields.
                editorScreen = (UIVideoEditor)UIController.instance.GetScreen(UIController.EPopup.CreateVideo);
            }
            // Passing false makes the screen take its local layout under uiScaler instead of
            // keeping its world pose.
            editorScreen.transform.SetParent(uiScaler.transform, false);
            // This overwrites slot 1 of popups with this screen; the shop branch uses slot 4
            // instead.
            UIController.instance.popups[1] = editorScreen;
            editorScreen.gameObject.SetActive(true);
            editorScreen.CustomFillData();
            UIController.instance.ShowScreen(UIController.EPopup.CreateVideo);
            

        }
        else if (_type == UIType.Shop)
        {
            Game.instance.SetCurrentFloor(Game.instance.player[0].currentFloor);
            Engine.Get().SelectYoutuberAt(0);
            if (shopScreen == null)
            {
                shopScreen = (UIWebShopScreen)UIController.instance.GetScreen(UIController.EPopup.Shop);
            }
            shopScreen.transform.SetParent(uiScaler.transform, false);
            UIController.instance.popups[4] = shopScreen;
            shopScreen.gameObject.SetActive(true);
            shopScreen.CustomFillData();
            // OnMonitorShopOpen is passed to ShowScreen as its callback.
            UIController.instance.ShowScreen(UIController.EPopup.Shop, OnMonitorShopOpen);
        }
    }

    public void DisableUI()
    {
        if (editorScreen != null)
        {
            // The editor gets its Out call and releases anything being dragged, while the shop is
            // only deactivated.
            editorScreen.Out();
            editorScreen.ReleaseAllDraggingStuff();
        }
        if (shopScreen != null)
        {
            shopScreen.gameObject.SetActive(false);
        }
        UIController.instance.HideAllScreens();
        uiCam.gameObject.SetActive(false);
        ui.SetActive(false);

        // Returning to the main camera undoes the SetCamera call made in ActivateUI.
        Game.instance.cameras.SetMainCamera();
    }


    private void OnMonitorShopOpen()
    {
        // Completes the open-shop objective only while it is the active one.
        if (Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.AbreTienda))
        {
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreTienda);
        }
    }
}
