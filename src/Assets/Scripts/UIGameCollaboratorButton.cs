/*
 * Drives one collaborator slot button in the game UI. Init binds the slot to a position index and
 * an optional youtuber, loads the avatar, and subscribes to player-change and contract-change
 * events. While the game is loaded, Update refreshes the working and finished alert boxes about
 * once per second. A press selects the youtuber, recenters the main camera on that youtuber's
 * in-scene player, and opens the video or course result screen when one is pending. The button is
 * disabled and the avatar tinted while the youtuber's contract marks a vacation.
 */
using UnityEngine;

using UnityEngine.Video;
using UnityEngine.UI;

public class UIGameCollaboratorButton : MonoBehaviour
{
    public Button button;
    public Image avatar;
    public Sprite emptyAvatar;

    public Color disabledColor;
    public GameObject workingbox;
    public GameObject videoEndedbox;

    /// <summary>
    /// Slot position, passed to SelectYoutuberAt and compared with the id sent by OnPlayerChange.
    /// </summary>
    int index;
    /// <summary>
    /// Null means an empty slot, which is what IsActive reports.
    /// </summary>
    YoutuberController youtuber;
    public GameObject selectedImage;

    /// <summary>
    /// Seconds left before the next UpdateAlerts call; it counts down only while the game is
    /// loaded.
    /// </summary>
    float timeCount = 1f;
    public void Init(int _index, YoutuberController _youtuber, UIUserInfo _parent)
    {
        index = _index;
        youtuber = _youtuber;
        if (youtuber != null)
        {
            // The photo arrives through a callback, so the sprite is set whenever it is delivered.
            // The null check skips the assignment if the Image reference is gone by then.
            Game.instance.youtubeGen.GetPhoto(youtuber, (photo, data) =>
           {
               if (avatar != null)
               {
                   avatar.sprite = photo;
               }
           });
        }
        else
        {
            avatar.sprite = emptyAvatar;
        }
        UpdateAlerts();
        gameObject.SetActive(true);
        InputEventManager.OnPlayerChange += OnCollabChange;
        OncolaboratorContractChange(null);
        EventMessagingManager.AddListener<Event_CollaboratorContractChange>(OncolaboratorContractChange);
    }

    /// <summary>
    /// Removes the two handlers that Init added.
    /// </summary>
    public void OnDisable()
    {
        EventMessagingManager.RemoveListener<Event_CollaboratorContractChange>(OncolaboratorContractChange);
        InputEventManager.OnPlayerChange -= OnCollabChange;
    }
    /// <summary>
    /// The id is matched against the slot index, not the youtuber id.
    /// </summary>
    void OnCollabChange(int id)
    {
        if (index == id)
        {
            OnSelectButton();
        }
    }

    public void Update()
    {
        if (Game.instance.loaded)
        {
            // At 60 fps the counter drops about 0.0167 per frame, so it goes below zero after
            // roughly 61 frames and the alerts refresh.
            if (timeCount < 0f)
            {
                UpdateAlerts();
                timeCount = 1.0f;
            }
            else
            {
                timeCount -= Time.deltaTime;
            }
        }
    }

    public bool IsActive()
    {
        return youtuber != null;
    }

    /// <summary>
    /// Ignores null events, empty slots and events for other youtubers. A contract with
    /// Is_on_vacation == 1 disables the button and tints the avatar. Any other state, including no
    /// contract, restores white and interactable.
    /// </summary>
    void OncolaboratorContractChange(Event_CollaboratorContractChange contractChange)
    {
        if (!IsActive() || contractChange == null || contractChange.youtuberId != youtuber.GetID())
        {
            return;
        }

        DAO.Collaborator_contract contract = Engine.Get().collaborators.GetContract(youtuber.GetID());
        if (contract != null && contract.Is_on_vacation == 1)
        {
            button.interactable = false;
            avatar.color = disabledColor;
        }
        else
        {
            button.interactable = true;
            avatar.color = Color.white;
        }
    }

    /// <summary>
    /// Guards run in order: ignore the press while loading, while any screen or popup is open, or
    /// while the youtuber is on vacation.
    /// </summary>
    public void OnSelectButton()
    {
        if (Game.instance.loading)
        {
            return;
        }
        if (UIController.instance.IsThereScreenVisible() || UIController.instance.IsTherePopupVisible())
        {
            return;
        }
        if (youtuber != null)
        {
            DAO.Collaborator_contract contract = Engine.Get().collaborators.GetContract(youtuber.GetID());
            if (contract != null && contract.Is_on_vacation == 1)
            {
                return;
            }
        }
        if (youtuber != null && Loader.IsInHouse())
        {
            Engine.Get().SelectYoutuberAt(index);
            PlayerStateManager player = Game.instance.GetPlayerInSceneWithId(youtuber.GetID());
            // The camera moves only when the youtuber's player exists in the scene and the main
            // camera is the active one.
            if (player != null && Game.instance.cameras.GetActiveCamera() == Game.instance.cameras.mainCamera)
            {
                Vector3 fwCam = Game.instance.cameras.mainCamera.transform.forward;
                // The forward vector is flattened so the offset stays horizontal. For example,
                // forward (0, -0.7, 0.7) becomes (0, 0, 1) after normalizing, so the target is the
                // player position plus (0, 0, 0.5).
                fwCam.y = 0;
                Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(player.transform.position + (fwCam.normalized * 0.5f), 0, true);
                if (youtuber != null)
                {
                    VideoMaker video = Engine.Get().GetCurrentWorkingVideo(youtuber.GetID());
                    if (video != null)
                    {
                        // A Pending video takes precedence. A pending course is checked only when
                        // there is no current video.
                        if (video.status == VideoMaker.EState.Pending)
                        {
                            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.SeleccionarColaborador);
                            UIController.instance.ShowVideoResult(video);
                        }
                    }
                    else if (Engine.Get().courses.GetIsCoursePending(youtuber.GetID()))
                    {
                        // The static id is set before ShowScreen so the course screen knows which
                        // youtuber to show.
                        UICourseResult.yid = youtuber.GetID();
                        UIController.instance.ShowScreen(UIController.EPopup.CourseResults);
                    }
                }
            }
        }
    }

    public void Select()
    {
        button.interactable = true;
    }

    /// <summary>
    /// otherId is a youtuber id, compared with GetID. The final check below overrides both
    /// branches.
    /// </summary>
    public void UpdateSelectState(int otherId)
    {
        if (youtuber == null || !IsActive())
        {
            selectedImage.SetActive(false);
            return;
        }
        //si este no es el seleccionado
        if (otherId != youtuber.GetID())
        {
            selectedImage.SetActive(false);
            button.interactable = true;
        }
        else
        {
            selectedImage.SetActive(true);
            button.interactable = true;
        }
        if (Game.instance.GetPlayerFromId(youtuber.GetID(), false) == null) //si no esta en la casa
        {
            selectedImage.SetActive(false);
            button.interactable = false;
        }
    }
    /// <summary>
    /// Precedence: a current video decides the state (Pending shows the ended box; Recording or
    /// Editing shows the working box). Without a video, the Coursing action shows working, and a
    /// pending course shows ended. An empty slot clears both boxes.
    /// </summary>
    public void UpdateAlerts()
    {
        if (!Game.instance.loaded)
        {
            return;
        }
        bool videoFinished = false;
        bool working = false;
        if (youtuber != null)
        {
            VideoMaker video = Engine.Get().GetCurrentWorkingVideo(youtuber.GetID());
            if (video != null)
            {
                if (video.status == VideoMaker.EState.Pending)
                {
                    videoFinished = true;
                }
                else if (video.status == VideoMaker.EState.Recording || video.status == VideoMaker.EState.Editing)
                {
                    working = true;
                }
            }
            else
            {
                if (youtuber.action == YoutuberController.YoutuberAction.Coursing)
                {
                    working = true;
                }
                else if (Engine.Get().courses.GetIsCoursePending(youtuber.GetID()))
                {
                    videoFinished = true;
                }
            }
        }
        // SetActive is called only when the state actually differs.
        if (videoEndedbox.activeSelf != videoFinished)
        {
            videoEndedbox.SetActive(videoFinished);
        }

        if (workingbox.activeSelf != working)
        {
            workingbox.SetActive(working);
        }
    }
}
