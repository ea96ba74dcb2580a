/*
 * One entry in UIEncargos' lists. Init stores the owning screen and the story record, takes the
 * title from the owner's GetStoryInfo, wires selection for the current input mode, and hides the
 * assign control where assigning is not allowed. Selecting the box calls back the owner's
 * SelectEncargo with the stored record.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEncargosBox : MonoBehaviour
{
    [Header("UI Encargos Box")]
    public Button mainButton;
    public Text titleText;
    public Image descImage;

    [HideInInspector]
    public StoryBoxType boxtype;

    [HideInInspector]
    public DAO.Story storyDB;

    [HideInInspector]
    public Story story;

    public Button assignar;
    public GameObject assignarGO;

    private UIEncargos parent;

    public enum StoryBoxType
    {
        Event,
        Encargo
    }

    /// <summary>
    /// Without gamepad control and with a mainButton, a click selects the box. Otherwise a
    /// PointerEnter trigger selects it, and that trigger is added only when the object has no
    /// EventTrigger yet.
    /// </summary>
    public void Init(UIEncargos _parent, StoryBoxType _boxtype, DAO.Story _storyDB)
    {
        parent = _parent;
        boxtype = _boxtype;
        storyDB = _storyDB;

        DAO.Story_data data = DAO.DAOExcel.Story_data.getByid(storyDB.Type);

        if (descImage != null)
        {
            descImage.sprite = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
        }

        string title; string description;
        parent.GetStoryInfo(storyDB, out title, out description);

        if (mainButton != null && !InputEventManager.IsGamePadControlled)
        {
            mainButton.onClick.RemoveAllListeners();
            mainButton.onClick.AddListener(OnSelect);
        }
        else
        {
            EventTrigger trigger = GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<EventTrigger>();
                var pointerDown = new EventTrigger.Entry();
                pointerDown.eventID = EventTriggerType.PointerEnter;
                pointerDown.callback.AddListener((eventData) => { OnSelect(); });
                trigger.triggers.Add(pointerDown);
            }
        }

        titleText.text = title;

        // Assigning is hidden for events and for MakeVideoMusic stories with Param2 15 or 16, the
        // same rule UIEncargos.AssignStory enforces. Other encargo boxes keep the prefab's state.
        if (_boxtype == StoryBoxType.Event)
        {
            assignar.interactable = false;
            assignarGO.SetActive(false);
        }

        if (data.Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
        {
            if (storyDB.Param2 == 16 || storyDB.Param2 == 15)
            {
                assignar.interactable = false;
                assignarGO.SetActive(false);
            }
        }

        // Activated last because the template it was cloned from is kept inactive.
        gameObject.SetActive(true);
    }

    void OnSelect()
    {
        parent.SelectEncargo(storyDB);
    }
}
