/*
 * A modal panel for assigning a story to one of the player's collaborators. While it is enabled it
 * listens for cancel input and keeps the engine paused. On disable it stops listening, ends its
 * gamepad panel and resumes the engine. Fill must run first: it stores the story, callback and
 * origin flag, fills the slot buttons and shows the panel. A slot click writes the selected id
 * here and calls Assign, which assigns the story and closes the panel. Cancel returns either to
 * the mission brief or to the encargos screen, depending on the flag given to Fill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public delegate void OnCollaboratorAssgined(long colaboratorSelectedId);

public class UIAssignEncargo : MonoBehaviour
{
	public UIAssignEncargoCollaboratorButton[] collaboratorButtons;
	[HideInInspector]
	public long colaboratorSelectedId;

    public bool IsActive { get { return this != null && gameObject.activeSelf; } }

	private Story storyToAssign;
	bool _fromEncargos;

	private OnCollaboratorAssgined callback;

	void OnEnable()
	{
		InputEventManager.OnCancel += OnCloseButton;

		// Pauses only if the game is not already paused.
		if(Engine.Get() != null && Engine.Get().game_paused == false)
		{
			Engine.Get().pause();
		}
	}

	void OnDisable()
	{
		InputEventManager.OnCancel -= OnCloseButton;

		if (GamepadGUIController.instance != null)
            GamepadGUIController.instance.EndPanel(this.gameObject);
        else
            Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);

		// Resumes only if the game is paused and UIController allows time to resume.
		if (Engine.Get() != null && Engine.Get().game_paused && UIController.instance.canResumeTime())
		{
			Engine.Get().resume();
		}
    }

	public void Fill(Story story, OnCollaboratorAssgined _callback = null, bool fromEncargos = false)
	{
		storyToAssign = story;
		callback = _callback;
		_fromEncargos = fromEncargos;
		InitCollaborators();

		gameObject.SetActive(true);

        if (GamepadGUIController.instance != null)
            GamepadGUIController.instance.StartPanel(this.gameObject);
        else
            Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);
    }

	private void InitCollaborators()
	{
		int num_collaborators_to_display = Engine.Get().collaborators.Max();

		List<YoutuberController> my_collaborators = Engine.Get().collaborators.Get();

		for (int i = 0; i < collaboratorButtons.Length; i++)
		{
			// Collaborator index 0 is skipped, so slot i shows collaborator i+1. With 3
			// collaborators and 4 slots, Count-1 is 2, so slots 0 and 1 get collaborators 1 and 2,
			// and slots 2 and 3 get null and show an empty avatar.
			collaboratorButtons[i].Init(my_collaborators.Count - 1 > i ? my_collaborators[i + 1] : null, this);
		}

		// Zero means nothing is selected, and Assign refuses to run while the id is zero.
		colaboratorSelectedId = 0;
	}

	public void Assign()
	{
		if(colaboratorSelectedId != 0 && storyToAssign.data != null)
		{
			storyToAssign.AssignStory(colaboratorSelectedId);

			// Accepts the story only if it is not already active.
			if(storyToAssign.active == false)
			{
				storyToAssign.AcceptStory();
			}

			storyToAssign = null;

			if (callback != null)
			{
				// The callback receives the id of the collaborator who was just assigned.
				callback(colaboratorSelectedId);
			}

			Close();
		}
		else
		{
			Debug.LogError("No collaborator assigned!");
		}
	}

	public void Close()
	{
		// Close does nothing while the gamepad controller reports InItem for this panel.
		if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

		gameObject.SetActive(false);
	}

	public void OnCloseButton()
	{
		if (!_fromEncargos)
		{
			if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
				return;

			Close();

			// The mission brief reopens only for a story that has not started yet, and only if the
			// brief is not already on screen.
			if(storyToAssign != null && storyToAssign.data.Started == 0 && !UIController.instance.IsScreenActive(UIController.EPopup.MissionPopup))
			{
				UIController.instance.ShowMissionBrief(storyToAssign);
			}
		}
		else
		{
			if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
                return;

			Close();

			// When the panel was opened from the encargos screen, cancelling reopens that screen
			// instead.
			UIController.instance.ShowScreen(UIController.EPopup.EncargosNetwork, null);
			UIEncargos _screen = (UIEncargos)UIController.instance.GetScreen(UIController.EPopup.EncargosNetwork);
			_screen.eventdirect = true;
		}
	}
}
