/*
 * Lists the gaming platforms the player has purchased as text rows cloned from a hidden template.
 * Closing it starts the games shelf's camera transition back.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;

/// <summary>
/// The consoles collection (EPopup.CollectionConsoles), opened from the consoles shelf (GameShelf): the consoles the
/// player owns.
/// </summary>
public class UIConsolesCollection : UIClosableScreen
{
    public Text originalConsole;
    public Transform trConsoles;
    public Button closeButton;

    void Awake()
    {
        // The template row stays hidden; only its clones are shown.
        originalConsole.gameObject.SetActive(false);
        closeButton.onClick.AddListener(ButtonClose);
    }

    protected override void FillData()
    {
        // Only purchased platforms are listed; ids with no platform data are skipped.
        foreach (Gaming_platforms_owned owned in GamingPlatformDAO.GetPlatformsOwned(StoreDAO.PuchaseState.Purchased))
        {
            Gaming_platform platform = GamingPlatformDAO.GetPlatformById(owned.Id_platform);
            if (platform == null)
                continue;
            Text item = Instantiate(originalConsole, Vector3.zero, Quaternion.identity);
            item.transform.SetParent(trConsoles, false);
            item.name = platform.Name;
            // The row shows the console's full name while the object is named with the short
            // platform name.
            item.text = GamingGameLibraryDAO.getConsoleFullName(platform.Name);
            item.gameObject.SetActive(true);
        }
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        base.Out(callback);

        // Once the screen goes out, the games shelf camera is asked to move back.
        if (Engine.Get() != null && Engine.Get().gamesShelf != null)
        {
            Engine.Get().gamesShelf.StartCloseCameraTransition();
        }
    }

    public override void ButtonClose()
    {
        // The close request is ignored while the gamepad controller reports it is inside this
        // screen.
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        Out();
    }
}
