// The kind of gamepad the player uses, as InputEventManager reports it (None: mouse and keyboard).
public enum GamepadPlatformType
{
    None,
    PlayStation,
    PS4,
    Xbox,
    SwitchJoycon,
    SwitchPro
}
