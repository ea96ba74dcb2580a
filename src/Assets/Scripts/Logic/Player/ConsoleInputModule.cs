using UnityEngine;
using UnityEngine.EventSystems;

// The input module used while the game is played with a gamepad: the selection is moved by GamepadGUIController,
// and this module sends the submit button to the selected object. InputEventManager switches it with the
// StandaloneInputModule (enabled and forceModuleActive) when the input type changes.
public class ConsoleInputModule : PointerInputModule
{
    public string submitButton = "Submit";

    public bool forceModuleActive { get; set; }

    // The event system of the stand-in does not drive its modules, so the module processes its input each frame.
    private void Update()
    {
        Process();
    }

    public override void Process()
    {
        if (!InputEventManager.IsGamePadControlled && !forceModuleActive)
        {
            return;
        }

        EventSystem system = eventSystem != null ? eventSystem : EventSystem.current;
        if (system == null || system.currentSelectedGameObject == null || !system.currentSelectedGameObject.activeInHierarchy)
        {
            return;
        }

        if (Input.GetButtonDown(submitButton))
        {
            ExecuteEvents.Execute(system.currentSelectedGameObject, new BaseEventData(system), ExecuteEvents.submitHandler);
        }
    }
}
