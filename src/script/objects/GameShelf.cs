using UnityEngine;

/// <summary>
/// The shelf of the collection in the house: it shows as many items as the youtuber owns (games, songs or
/// recipes) and takes the camera to it while the collection screen is open.
/// </summary>
public class GameShelf : MonoBehaviour
{
    [Header("Items on the shelf, in order")]
    public GameObject[] items = new GameObject[0];

    [Header("Camera")]
    public Camera shelfCamera;
    public Transform trGamesView;
    public Transform trConsolesView;

    [HideInInspector]
    public int itemsShown;

    bool cameraOnShelf;

    void Start()
    {
        Game.eventLoadingCompleted += OnLoadingCompleted;
        OnLoadingCompleted();
    }

    void OnDestroy()
    {
        Game.eventLoadingCompleted -= OnLoadingCompleted;
        Engine engine = Game.instanceLight != null ? Game.instanceLight.GetEngine() : null;
        if (engine != null && engine.gamesShelf == this)
        {
            engine.gamesShelf = null;
        }
    }

    void OnLoadingCompleted()
    {
        Engine engine = Engine.Get();
        if (engine == null)
        {
            return;
        }
        engine.gamesShelf = this;
        InitShelves();
    }

    /// <summary>
    /// Shows on the shelf one item for each one the youtuber owns
    /// </summary>
    public void InitShelves()
    {
        int owned = GetOwnedCount();
        itemsShown = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null)
            {
                continue;
            }
            bool show = i < owned;
            items[i].SetActive(show);
            if (show)
            {
                itemsShown++;
            }
        }
    }

    int GetOwnedCount()
    {
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            return MusicSongsOwnedDAO.GetSongsOwned().Count;
        }
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            return CocinaLibraryDAO.GetOwnedRecetas().Count;
        }
        return GamingGameLibraryDAO.GetOwnedGamesCount();
    }

    /// <summary>
    /// The camera goes to the games and the games collection opens
    /// </summary>
    public void StartFirstCameraTransition()
    {
        MoveCameraTo(trGamesView, UIController.EPopup.CollectionGames);
    }

    /// <summary>
    /// The camera goes to the consoles and the consoles collection opens
    /// </summary>
    public void StartSecondCameraTransition()
    {
        MoveCameraTo(trConsolesView, UIController.EPopup.CollectionConsoles);
    }

    /// <summary>
    /// The collection closed: back to the main camera and the time runs again
    /// </summary>
    public void StartCloseCameraTransition()
    {
        if (!cameraOnShelf)
        {
            return;
        }
        cameraOnShelf = false;

        if (Game.instance.cameras != null)
        {
            Game.instance.cameras.SetMainCamera();
        }
        if (Engine.Get() != null && Engine.Get().game_paused)
        {
            Engine.Get().resume();
        }
    }

    void MoveCameraTo(Transform view, UIController.EPopup popup)
    {
        cameraOnShelf = true;

        CameraControllers cameras = Game.instance.cameras;
        if (shelfCamera == null || view == null || cameras == null || cameras.mainCamera == null)
        {
            UIController.instance.ShowScreen(popup);
            return;
        }

        Transform camMain = cameras.mainCamera.transform;
        shelfCamera.transform.position = camMain.position;
        shelfCamera.transform.rotation = camMain.rotation;
        cameras.SetCamera(shelfCamera);
        cameras.MoveCameraTo(shelfCamera, view.position, view.rotation.eulerAngles, 2, delegate ()
        {
            UIController.instance.ShowScreen(popup);
        });
    }
}
