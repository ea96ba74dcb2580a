using UnityEngine;

public abstract class UIGenericScreen : MonoBehaviour {
	/// <summary>
	/// Called In finished. You can add your visual (non data related) initialization on In or Start, your choice
	/// </summary>
	public delegate void delegate_InFinished();

	/// <summary>
	/// Called Out finished. You can add your visual (non data related) initialization on In or Start, your choice
	/// </summary>
	public delegate void delegate_OutFinished ();

	/// <summary>
	/// Parent of the object. Usefull for coming back to his parent screen.
	/// </summary>
	public UIController.EPopup parentScreen;
	public bool StopsTime;
	private delegate_InFinished callbackIn;
	private delegate_OutFinished callbackOut;
	public bool DirectDestroyOnIpad = true;

	public virtual void In (delegate_InFinished callback = null) {
		if (gameObject) {
			gameObject.SetActive (true);
		}
		UIController.instance.uiGame.HideBoxOptions(0);
		Game.instance.CheckChangeFloorEvent ();

		UISpawner.RemoveMenu (-1);

		if (GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.StartPanel(gameObject);
		} else {
			Debug.Log ("GamepadGUIController NULL! en " + gameObject.name);
		}
			
		EventMessagingManager.TriggerEvent (new EventScreen_IN (this));
	}

	public virtual void Out(delegate_OutFinished callback = null)
	{
		// Unity's overloaded equality makes a destroyed screen compare equal to null, so calling
		// Out on it does nothing.
		if (this == null)
		{
			return;
		}

		if (GamepadGUIController.instance != null)
		{

			GamepadGUIController.instance.EndPanel(gameObject);
		}
		else {
			Debug.Log ("GamepadGUIController NULL! en "+gameObject.name);
		}

		// Options screens leave the active popup and their own object untouched when going out.
		if (UIController.instance != null && !(this is UIOptionsScreen)) {
			UIController.instance.activePopup = null;

			//In the case the panel is marked to be destroyed on ipad, nuke it.
			if (DirectDestroyOnIpad)
				UIController.instance.DestroyGenericScreen (this, true);
		}

		if (gameObject != null) {
			gameObject.SetActive (false);
		}
	
		// Make sure the game resumes when the popup goes out.
		if ( Engine.Get() != null && Engine.Get().game_paused && UIController.instance.canResumeTime())
		{
			Engine.Get().resume();
		}

		if (Game.instance != null)
			Game.instance.CheckChangeFloorEvent();

		// The callback runs after time may have resumed, and before mission visibility is
		// evaluated and the OUT event fires.
		if (callback != null) {
			callback ();
		}

		UIController.instance.uiGame.uiBoxMissions.EvaluateVisibility ();

		EventMessagingManager.TriggerEvent (new EventScreen_OUT (this));
	}

	protected virtual void FillData () {}

	public virtual void OnDisable()
	{
		// Passing true also reaches inactive children, so hovers left on hidden elements are
		// turned off too.
		NewHover[] hovers = GetComponentsInChildren<NewHover>(true);
		for(int i = 0; i < hovers.Length; ++i)
		{
			hovers[i].DisableHover();
		}
	}
}
