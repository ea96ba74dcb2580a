/*
 * Turns raw Unity input and an InputInterface device abstraction into static game events that
 * other code subscribes to. Awake keeps a single persistent instance and builds the list of
 * EInputEvent values. It makes the mouse-driven StandaloneInputModule active in place of the
 * ConsoleInputModule, creates the default input interface, and routes its disconnect and reconnect
 * callbacks to an alert popup. Each processed frame, Update refreshes the device state once, then
 * calls SendInputEvent for every event value, which raises each subscribed event whose condition
 * holds that frame. The static IsGamePadControlled flag decides whether camera, cursor and UI
 * navigation read gamepad axes or keyboard and mouse bindings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputEventManager : MonoBehaviour {

    /// <summary>
    /// Singleton set by the first Awake to run; any later copy destroys its own GameObject.
    /// </summary>
    public static InputEventManager instance;

    /// <summary>
    /// All events are static, so subscribers need no reference to the instance, and a static event
    /// keeps its subscribers reachable until they unsubscribe. Each raise is preceded by a null
    /// check, so an event with no subscribers also skips its input polling.
    /// </summary>
    public static event Action<float,float> OnCameraMove;
    public static event Action<float, float> OnCameraRotate;
    public static event Action<float> OnCameraZoom;
    public static event Action OnCameraCenter;
    public static event Action OnSpeedToggle;
    public static event Action<int> OnSpeedChange;
    public static event Action OnSpeedPauseToggle;
    public static event Action OnMouseMove;
    public static event Action<float, float> OnGamepadMove;
    public static event Action OnMouseIsStop;
    public static event Action OnHUDMenu;
    public static event Action<UIGame.HUDOptions> OnHUDOption;
    public static event Action OnOK;
    public static event Action OnOKAll;
    public static event Action OnCancel;
    public static event Action OnAlt1;
    public static event Action OnAlt2;
    public static event Action OnTabLeft;
    public static event Action OnTabRight;
    public static event Action OnContinuosTabRight;
    /// <summary>
    /// The four-value navigation events pass the vertical axis, its negation, the negated
    /// horizontal axis and the horizontal axis, so each direction reads as a positive number in its
    /// own slot; a stick pushed fully right gives (0, 0, -1, 1).
    /// </summary>
    public static event Action<float, float, float, float> OnNavigate;
    public static event Action<float, float, float, float> OnNavigateUI;
    /// <summary>
    /// Unlike OnNavigateUI, this gets left stick values alone when the stick is off-centre and
    /// falls back to the D-pad only when the stick is at rest, so the two are never summed.
    /// </summary>
    public static event Action<float, float, float, float> OnNavigateUINoRetard;
    public static event Action<float, float, float, float> OnNavigateMinigame;
    public static event Action OnPressMinigame;
    public static event Action OnReleaseMinigame;
    public static event Action OnAction;
    public static event Action OnActionPressed;
    public static event Action OnStart;
    public static event Action OnDebug;
    public static event Action OnSkip;
    public static event Action OnAnyButton;
    public static event Action OnShowControlsInfo;
    public static event Action OnShowMobilePhone;
    public static event Action OnFocusActions;
    public static event Action OnFocusVideos;
    public static event Action OnPlayerToggle;
    public static event Action<int> OnPlayerChange;
    public static event Action OnGamepadDisconected;
    public static event Action OnGamepadReconnected;
    public static event Action<GamepadPlatformType> OnGameInputChanged;

    /// <summary>
    /// Camera scale factors; a full-tilt right stick pans 1/24 ≈ 0.042 per frame and rotates 1/16 =
    /// 0.0625 per frame, and a fully pressed R2 zooms 0.5 per frame.
    /// </summary>
    static float cameraMoveFactor = 1/24f;
    static float cameraRotateFactor = 1/16f;
    static float cameraZoomFactor = 0.5f;
    static float cameraMouseZoomFactor = 8f;
    //Our mouse is 16x16 pixels so the camera will not move continously                                                                                                                                                                          
    public static float mouseMoveFactor = 16;

    /// <summary>
    /// Filled once in Awake; its order is the order in which events are checked and raised within a
    /// frame.
    /// </summary>
    List<EInputEvent> inputEventValues;
    /// <summary>
    /// Polled by the button and axis queries below; Update calls UpdateState on it before any of
    /// those queries in the same frame.
    /// </summary>
    InputInterface input;

    /// <summary>
    /// Shared control-mode flag, written by ChangeGamepadControl and ConfigureInputFirstExecution
    /// and read by several SendInputEvent cases to choose gamepad or keyboard and mouse handling.
    /// </summary>
    public static bool IsGamePadControlled = false;

    public static GamepadPlatformType currentPlatformType = GamepadPlatformType.None;

    /// <summary>
    /// InputField that GamepadGUIController had selected on the previous EE_NAVIGATE_UI pass; in
    /// gamepad mode it is deactivated once the selection moves away from it.
    /// </summary>
    InputField previousInputField = null;
    /// <summary>
    /// True when any stick or D-pad axis is off zero; the L2 and R2 trigger axes are not
    /// considered, and it returns false while no input interface exists yet.
    /// </summary>
    public bool isMovingJoystick()
    {
        if (input == null)
        {
            return false;
        }
        return Mathf.Abs(input.GetAxis(InputInterface.InputAxis.HorizontalLeft)) > 0 || Mathf.Abs(input.GetAxis(InputInterface.InputAxis.VerticalLeft)) > 0 ||
                Mathf.Abs(input.GetAxis(InputInterface.InputAxis.HorizontalRight)) > 0 || Mathf.Abs(input.GetAxis(InputInterface.InputAxis.VerticalRight)) > 0 ||
                Mathf.Abs(input.GetAxis(InputInterface.InputAxis.HorizontalDPad)) > 0 || Mathf.Abs(input.GetAxis(InputInterface.InputAxis.VerticalDPad)) > 0;
    }
    /// <summary>
    /// A duplicate returns right after Destroy, so it never builds the event list, touches the
    /// input modules or registers device callbacks on the shared singleton's behalf.
    /// </summary>
    protected void Awake () {

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Must be filled before the first Update, which iterates it.
        inputEventValues = EnumUtil.GetValueList<EInputEvent>();

        // Passing true finds the modules even on inactive children. Mouse input starts active and
        // console input inactive; ConfigureInputFirstExecution can swap them later.
        StandaloneInputModule standaloneInput = GetComponentInChildren<StandaloneInputModule>(true);
        if(standaloneInput != null)
        {
            standaloneInput.enabled = true;
            standaloneInput.forceModuleActive = true;
        }

        ConsoleInputModule consoleInput = GetComponentInChildren<ConsoleInputModule>(true);
        if (consoleInput != null)
        {
            consoleInput.enabled = false;
            consoleInput.forceModuleActive = false;
        }

        input = new InputInterfaceDefault();

        if (input != null)
        {
            // The device layer calls these two instance methods when a gamepad is lost or returns.
            input.Initialize(GamepadDisconnected, GamepadReconnected);
        }

        InitAlert();

        // Logs every joystick slot; Unity can report a disconnected slot as an empty name.
        for (int i = 0; i < Input.GetJoystickNames().Length; i++)
        {
            Debug.Log("Joystick " + i + "=" + Input.GetJoystickNames()[i]);
        }
        
    }


    /// <summary>
    /// Pauses the recording UI only when a game engine and the whole UIController chain down to
    /// uiRec exist. It then shows the alert with no button, so the player can't dismiss it while
    /// the gamepad is gone, and only after that notifies subscribers.
    /// </summary>
    void GamepadDisconnected()
    {
        Debug.Log("GamepadDisconnected");
        if (Game.currentEngine != null && UIController.instance != null && UIController.instance.uiGame != null && UIController.instance.uiGame.uiRec != null)
        {
            UIController.instance.uiGame.uiRec.ShowPause();
            
        }

        ShowAlert(LocaleManager.getLiteral("_gamepad_disconected_error_message"), false);

        if (OnGamepadDisconected != null)
        {
            OnGamepadDisconected();
        }
    }

    /// <summary>
    /// Hides the disconnect alert before subscribers run.
    /// </summary>
    void GamepadReconnected()
    {
        HideAlert();
        if (OnGamepadReconnected != null)
        {
            OnGamepadReconnected();
        }
    }

    /// <summary>
    /// Skipped frames raise no events at all, not even the continuous ones. UpdateState must run
    /// before the loop so that the press and release queries reflect this frame.
    /// </summary>
    public void Update()
    {
        //Si el loading está visible o bloqueado no entramos en el update
        if ((UILoading.instance != null && UILoading.instance.IsShowing()) || blockInput )
            return;

        input.UpdateState();
        for(int i=0; i<inputEventValues.Count; ++i )
        {
            SendInputEvent(inputEventValues[i]); 
        }

        // Any code that shows the system cursor is undone on the next processed frame.
        if(Cursor.visible)
            Cursor.visible = false;
    }

    /// <summary>
    /// Entry point for code outside the per-frame poll. Offsets with both components within 1e-6 of
    /// zero are dropped. The rest are scaled by cameraMoveFactor/16, so an offset of 16 on x gives
    /// 16 × (1/24) / 16 ≈ 0.042, the same as a full-tilt stick.
    /// </summary>
    public static void SetCameraMoveOffset(float x, float y)
    {
        if(OnCameraMove != null)
        {
            if (Mathf.Abs(x) > 0.000001f || Mathf.Abs(y) > 0.000001f)
            {
                OnCameraMove(x * cameraMoveFactor / 16, y * cameraMoveFactor / 16);
            }
        }
    }

    /// <summary>
    /// Runs its body once per saved profile, because the stored IS_CONTROL_CONFIGURED flag turns
    /// later calls into no-ops. Since HasGamepadAvailable returns false, this first setup selects
    /// mouse control.
    /// </summary>
    public static void SetControlFirstTime()
    {
        if (!IsControlSetFirstTime())
        {
            ChangeGamepadControl(HasGamepadAvailable());
            PlayerPrefsCustom.SetInt("IS_CONTROL_CONFIGURED", 1);
            PlayerPrefsCustom.Save();
        }
    }

    public static bool IsControlSetFirstTime()
    {
        return PlayerPrefsCustom.GetInt("IS_CONTROL_CONFIGURED", 0) == 1;
    }

    /// <summary>
    /// Clears GamepadGUIController's cache before the mode flips. Passing save as false writes the
    /// preference without flushing it, leaving the Save call to the caller.
    /// </summary>
    public static void ChangeGamepadControl(bool newState, bool save = true)
    {
        GamepadGUIController.ClearCache();
        PlayerPrefsCustom.SetInt("IS_GAMEPAD_CONTROLLED", newState ? 1 : 0);
        IsGamePadControlled = newState;
        if (save)
        {
            PlayerPrefsCustom.Save();
        }
    }

    /// <summary>
    /// Reports no gamepad regardless of which joysticks Unity lists.
    /// </summary>
    public static bool HasGamepadAvailable()
    {
        return false;
    }

    public static GamepadPlatformType GetGamepadPlatformType()
    {
        GamepadPlatformType platformType = GamepadPlatformType.None;
        string firstGamepadName = InputEventManager.GetFirstActiveJoystickName();
        return platformType;
    }

    /// <summary>
    /// Forces IsGamePadControlled to false first. When both CommonClon.instance and the singleton
    /// exist, it enables the input module that matches the flag, disables the other, and sets the
    /// game cursor to match. Outside that check, the current EventSystem is disabled and
    /// re-enabled, restarting it after the module swap.
    /// </summary>
    public static void ConfigureInputFirstExecution()
    {
        IsGamePadControlled = false;
        if( CommonClon.instance!= null && instance != null)
        {
            // Gamepad mode: console module active, mouse module off, cursor hidden.
            if (IsGamePadControlled)
            {
                StandaloneInputModule mouseModule = instance.GetComponentInChildren<StandaloneInputModule>(true);
                if (mouseModule != null)
                {
                    mouseModule.enabled = false;
                    mouseModule.forceModuleActive = false;
                }

                ConsoleInputModule consoleInput = instance.GetComponentInChildren<ConsoleInputModule>(true);
                if (consoleInput != null)
                {
                    consoleInput.enabled = true;
                    consoleInput.forceModuleActive = true;
                }

                GameCursor.instance.HideCursor();
            }
            else
            {
                // Mouse mode: standalone module active, console module off, normal cursor shown.
                StandaloneInputModule mouseModule = instance.GetComponentInChildren<StandaloneInputModule>(true);
                if (mouseModule != null)
                {
                    mouseModule.enabled = true;
                    mouseModule.forceModuleActive = true;
                }

                ConsoleInputModule consoleInput = instance.GetComponentInChildren<ConsoleInputModule>(true);
                if (consoleInput != null)
                {
                    consoleInput.enabled = false;
                    consoleInput.forceModuleActive = false;
                }

                GameCursor.instance.SetCursor(GameCursor.CursorType.NORMAL, false);
            }
        }

        EventSystem ev = EventSystem.current;
        if (ev != null)
        {
            ev.enabled = false;
            ev.enabled = true;
        }
    }

    /// <summary>
    /// Skips empty names, which Unity can use for disconnected slots; for the names {"", "Pad"} it
    /// returns "Pad", and it returns an empty string when every slot is empty or none exist.
    /// </summary>
    public static string GetFirstActiveJoystickName()
    {
        string[] joystickNames = Input.GetJoystickNames();
        if (joystickNames.Length > 0)
        {
            for (int i = 0; i < joystickNames.Length; ++i)
            {
                if (!string.IsNullOrEmpty(joystickNames[i]))
                {
                    return joystickNames[i];
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Only the left Alt or left Command key counts; the right-hand keys are ignored.
    /// </summary>
    bool GetAltKey()
    {
        return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.LeftCommand) ;
    }

    /// <summary>
    /// Each case tests its subscriber before polling, so unused events cost no input reads. Event
    /// values not listed in the switch do nothing.
    /// </summary>
    void SendInputEvent(EInputEvent e)
    {
        

        switch(e)
        {
            case EInputEvent.EE_CAMERA_MOVE:
                if(OnCameraMove != null)
                {
                    // In gamepad mode the right stick pans only while R1 is up; holding R1 hands
                    // the same stick to EE_CAMERA_ROTATE, so the two never fire for the same
                    // frame.
                    if (IsGamePadControlled)
                    {
                        float moveHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalRight);
                        float moveVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalRight);
                        if (moveHorizontalAxis != 0 || moveVerticalAxis != 0)
                        {
                            if (!input.GetButton(InputInterface.InputButton.R1))
                            {
                                OnCameraMove(moveHorizontalAxis * cameraMoveFactor, moveVerticalAxis * cameraMoveFactor);
                            }
                        }
                    }
                    else
                    { 
                        // Shift doubles both keyboard and mouse pan; Horizontal 1 with Shift held
                        // gives 1 × (1/24) × 2 = 1/12.
                        float shiftMul = (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) ? 2f : 1f;
                        if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
                        {
                            OnCameraMove(Input.GetAxis("Horizontal") * cameraMoveFactor * shiftMul, Input.GetAxis("Vertical") * cameraMoveFactor * shiftMul);
                        }
                        // Right-drag pans against the mouse motion at 1.5× speed. It is excluded
                        // while Alt or Ctrl is held because right+Alt rotates and right+Ctrl
                        // zooms. Keyboard and mouse pans can both fire in one frame as two calls.
                        if (Input.GetMouseButton(1) && !GetAltKey() && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
                            OnCameraMove(-Input.GetAxis("Mouse X") * cameraMoveFactor * shiftMul * 1.5f, -Input.GetAxis("Mouse Y") * cameraMoveFactor * shiftMul * 1.5f);
                    }
                }
            break;

            case EInputEvent.EE_CAMERA_ROTATE:
                if(OnCameraRotate != null)
                {
                    if (IsGamePadControlled)
                    {
                        float rotateHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalRight);
                        float rotateVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalRight);
                        if (rotateHorizontalAxis != 0 || rotateVerticalAxis != 0)
                        {
                            if (input.GetButton(InputInterface.InputButton.R1))
                            {
                                OnCameraRotate(rotateHorizontalAxis * cameraRotateFactor, rotateVerticalAxis * cameraRotateFactor);
                            }
                        }
                    }
                    else
                    { 
                        // Convert.ToSingle turns each key state into 1 or 0, so E alone gives 1, Q
                        // alone gives -1 and both give 0. Z and X tilt only while Ctrl is held;
                        // without Ctrl they zoom instead.
                        float rotateHorizontalAxis = Convert.ToSingle(Input.GetKey(KeyCode.E)) - Convert.ToSingle(Input.GetKey(KeyCode.Q));
                        float rotateVerticalAxis = ( Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)? Convert.ToSingle(Input.GetKey(KeyCode.Z)) - Convert.ToSingle(Input.GetKey(KeyCode.X)) : 0);
                        if (rotateHorizontalAxis != 0 || rotateVerticalAxis != 0)
                        {
                            OnCameraRotate(rotateHorizontalAxis * cameraRotateFactor, rotateVerticalAxis * cameraRotateFactor);
                        }
                        // The middle button, or the right button with Alt, rotates by the negated
                        // mouse deltas scaled by 1/16.
                        if (Input.GetMouseButton(2) || (Input.GetMouseButton(1) && (GetAltKey())) )
                        {
                            OnCameraRotate(-Input.GetAxis("Mouse X") * cameraRotateFactor, -Input.GetAxis("Mouse Y") * cameraRotateFactor);
                        }
                    }
                }
                break;

            case EInputEvent.EE_CAMERA_ZOOM:
                if(OnCameraZoom != null)
                {
                    if (IsGamePadControlled)
                    {
                        float value = input.GetAxis(InputInterface.InputAxis.R2);
                        if (value != 0)
                        {
                            OnCameraZoom(value * cameraZoomFactor);
                        }
                    }
                    else
                    { 
                        // Without Ctrl, Z or keypad plus gives +1 and X or keypad minus gives -1.
                        // With Ctrl held the keys give 0, and a right-button drag's vertical mouse
                        // motion is used instead. Keyboard and mouse zoom values are passed
                        // unscaled, unlike the gamepad's 0.5 factor.
                        float deltaZoom = ( !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl) ? (Convert.ToSingle(Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.KeypadPlus)) - Convert.ToSingle(Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.KeypadMinus))) : 0);
                        if (deltaZoom == 0)
                        {
                            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                            {
                                if (Input.GetMouseButton(1))
                                    deltaZoom = Input.GetAxis("Mouse Y");
                            }
                        }

                        if (deltaZoom != 0)
                        {
                            OnCameraZoom(deltaZoom);
                        }
                        // Check Mouse wheel
                        if (Input.mouseScrollDelta.y != 0)
                        {
                            // Sent as a separate call, so a wheel step and a key zoom can both
                            // arrive in one frame.
                            OnCameraZoom(Input.mouseScrollDelta.y);
                        }
                    }
                }
                break;

            case EInputEvent.EE_CAMERA_CENTER:
                if(OnCameraCenter != null)
                {
                    // Key-down and button-down only, so holding Home or R3 does not re-centre
                    // every frame.
                    if ( Input.GetKeyDown(KeyCode.Home) || input.GetButtonDown(InputInterface.InputButton.R3))
                    {
                        OnCameraCenter();
                    }
                }
                break;

            // One event value drives three events: L3 toggles speed, keys 1 and 2 request speeds 1
            // and 2, and Space or keypad 0 toggles pause.
            case EInputEvent.EE_TIME_SPEED_TOGGLE:
                if(OnSpeedToggle != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.L3))
                    {
                        OnSpeedToggle();
                    }
                }

                if(OnSpeedChange != null)
                {
                    if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
                    {
                        OnSpeedChange(1);
                    }
                    if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
                    {
                        OnSpeedChange(2);
                    }
                }
                if(OnSpeedPauseToggle != null)
                {
                    if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Keypad0))
                    {
                        OnSpeedPauseToggle();
                    }

                }
                break;
            case EInputEvent.EE_MOUSE_MOVE:
                // Raised every processed frame in mouse mode, whether or not the mouse actually
                // moved.
                if(OnMouseMove != null && !IsGamePadControlled)
                {
                    OnMouseMove();
                }
                break;
            case EInputEvent.EE_GAMEPAD_MOVE:
                if (OnGamepadMove != null && IsGamePadControlled)
                {
                    float moveHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalLeft);
                    float moveVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalLeft);
                    if (moveHorizontalAxis != 0 || moveVerticalAxis != 0)
                    {
                        OnGamepadMove(moveHorizontalAxis * mouseMoveFactor, moveVerticalAxis * mouseMoveFactor);
                    }
                }
                break;
            case EInputEvent.EE_MOUSE_IS_STOP:
                // Raised every frame the left stick is at rest, in either control mode; mouse
                // motion plays no part here.
                if (OnMouseIsStop != null)
                {
                    float moveHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalLeft);
                    float moveVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalLeft);
                    if (moveHorizontalAxis == 0 && moveVerticalAxis == 0)
                    {
                        OnMouseIsStop();
                    }
                }
                break;
            case EInputEvent.EE_START:
                if (OnStart != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.Start))
                    {
                        OnStart();
                    }
                }
                break;
            case EInputEvent.EE_HUD_MENU:
                if(OnHUDMenu != null)
                {
                    // The Alt2 press is also read by EE_ALT_2, EE_SKIP and EE_ANY_BUTTON, so one
                    // press can raise all of their events in the same frame.
                    if (input.GetButtonDown(InputInterface.InputButton.Alt2))
                    {
                        OnHUDMenu();
                    }
                }
                break;
            case EInputEvent.EE_HUD_OPTION:
                if(OnHUDOption != null)
                {
                    // Keys are tested independently, so several pressed in one frame give several
                    // calls in this fixed order.
                    if (Input.GetKeyDown(KeyCode.P))
                    {
                        OnHUDOption(UIGame.HUDOptions.Profile);
                    }
                    if (Input.GetKeyDown(KeyCode.T))
                    {
                        OnHUDOption(UIGame.HUDOptions.Talents);
                    }
                    if (Input.GetKeyDown(KeyCode.L))
                    {
                        OnHUDOption(UIGame.HUDOptions.Cards);
                    }
                    if (Input.GetKeyDown(KeyCode.C))
                    {
                        OnHUDOption(UIGame.HUDOptions.Channel);
                    }
                    if (Input.GetKeyDown(KeyCode.K))
                    {
                        OnHUDOption(UIGame.HUDOptions.Money);
                    }
                    if (Input.GetKeyDown(KeyCode.J))
                    {
                        OnHUDOption(UIGame.HUDOptions.Missions);
                    }
                    if (Input.GetKeyDown(KeyCode.N))
                    {
                        OnHUDOption(UIGame.HUDOptions.Bussiness);
                    }
                }
                break;
            case EInputEvent.EE_OK:
                if (OnOK != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.Submit))
                    {
                        OnOK();
                    }
                }
                break;
            case EInputEvent.EE_OKALL:
                if (OnOKAll != null)
                {
                    // Reads the Unity Input Manager button "SubmitAll" directly rather than
                    // through the interface; Unity throws ArgumentException if that button name is
                    // not defined.
                    if (Input.GetButtonDown("SubmitAll"))
                    {
                        OnOKAll();
                    }
                }
                break;
            case EInputEvent.EE_CANCEL:
                if (OnCancel != null)
                {
                    if ( input.GetButtonDown(InputInterface.InputButton.Cancel)  )
                    {
                        OnCancel();
                    }
                }
                break;
            case EInputEvent.EE_CHANGE_PLAYER:
                // L1 toggles between players, and F1 to F5 select indices 0 to 4. L1 also raises
                // OnTabLeft in EE_TAB_LEFT.
                if (OnPlayerToggle != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.L1))
                    {
                        OnPlayerToggle();
                    }
                }

                if (OnPlayerChange != null)
                {
                    if (Input.GetKeyDown(KeyCode.F1))
                    {
                        OnPlayerChange(0);
                    }
                    if (Input.GetKeyDown(KeyCode.F2))
                    {
                        OnPlayerChange(1);
                    }
                    if (Input.GetKeyDown(KeyCode.F3))
                    {
                        OnPlayerChange(2);
                    }
                    if (Input.GetKeyDown(KeyCode.F4))
                    {
                        OnPlayerChange(3);
                    }
                    if (Input.GetKeyDown(KeyCode.F5))
                    {
                        OnPlayerChange(4);
                    }
                }
                break;
            case EInputEvent.EE_ALT_1:
                if(OnAlt1 != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.Alt1))
                    {
                        OnAlt1();
                    }
                }
                break;
            case EInputEvent.EE_ALT_2:
                if(OnAlt2 != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.Alt2) )
                    {
                        OnAlt2();
                    }
                }
                break;
            case EInputEvent.EE_TAB_LEFT:
                if (OnTabLeft != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.L1) || Input.GetKeyDown(KeyCode.Q))
                    {
                        OnTabLeft();
                    }
                }
                break;
            case EInputEvent.EE_TAB_RIGHT:
                if ( OnTabRight != null )
                {
                    if (input.GetButtonDown(InputInterface.InputButton.R1) || Input.GetKeyDown(KeyCode.E) )
                    {
                        OnTabRight();
                    }
                }
                // Raised on every frame R1 is held, on top of the single OnTabRight on the press
                // frame.
                if(OnContinuosTabRight != null)
                {
                    if (input.GetButton(InputInterface.InputButton.R1))
                    {
                        OnContinuosTabRight();
                    }
                }
                break;
            case EInputEvent.EE_NAVIGATE:
                if(OnNavigate != null)
                {
                    // Left stick only, with no D-pad fallback and no dependence on control mode.
                    float moveHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalLeft);
                    float moveVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalLeft);
                    if (moveHorizontalAxis != 0 || moveVerticalAxis != 0)
                    {
                        OnNavigate(moveVerticalAxis, -moveVerticalAxis, -moveHorizontalAxis, moveHorizontalAxis);
                    }
                }
                break;
            case EInputEvent.EE_NAVIGATE_UI_NORETARD:
                if (OnNavigateUINoRetard != null)
                {
                    float moveHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalLeft);
                    float moveVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalLeft);
                    float dpadHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalDPad);
                    float dpadVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalDPad);
                    if ( moveHorizontalAxis != 0 || moveVerticalAxis != 0)
                    {
                        OnNavigateUINoRetard(moveVerticalAxis, -moveVerticalAxis, -moveHorizontalAxis, moveHorizontalAxis);
                    } else if( dpadHorizontalAxis != 0 || dpadVerticalAxis != 0 )
                    {
                        OnNavigateUINoRetard(dpadVerticalAxis, -dpadVerticalAxis, -dpadHorizontalAxis, dpadHorizontalAxis);
                    }
                }
                break;
            case EInputEvent.EE_NAVIGATE_UI:
                if(OnNavigateUI != null)
                {
                    float moveHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalLeft);
                    float moveVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalLeft);
                    float dpadHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalDPad);
                    float dpadVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalDPad);

                    GamepadGUIController gamepadGUIController = GamepadGUIController.instance;
                    InputField selectedInput = null;
                    // Tracks whether the gamepad GUI's current selection is an InputField, which
                    // decides below whether navigation is sent and which field to deactivate.
                    if (gamepadGUIController != null && gamepadGUIController.GetSelectedItem() != null && gamepadGUIController.GetSelectedItem() is InputField)
                    {
                        selectedInput = gamepadGUIController.GetSelectedItem() as InputField;
                    }

                    // Gamepad mode sums stick and D-pad without clamping, so a stick vertical of
                    // 0.5 plus a D-pad of 1 sends 1.5. Navigation is withheld while W, A, S or D
                    // is held, and the previously selected field is deactivated once the selection
                    // has moved off it.
                    if (IsGamePadControlled)
                    {
                        if ( !Input.GetKey(KeyCode.W) &&
                            !Input.GetKey(KeyCode.A) &&
                            !Input.GetKey(KeyCode.S) &&
                            !Input.GetKey(KeyCode.D))

                        {
                            OnNavigateUI(moveVerticalAxis + dpadVerticalAxis, -moveVerticalAxis - dpadVerticalAxis, -moveHorizontalAxis - dpadHorizontalAxis, moveHorizontalAxis + dpadHorizontalAxis);
                        }

                        if (previousInputField != null && previousInputField != selectedInput)
                        {
                            previousInputField.DeactivateInputField();
                        }
                    } else if(selectedInput == null)
                    {
                        OnNavigateUI(moveVerticalAxis + dpadVerticalAxis, -moveVerticalAxis - dpadVerticalAxis, -moveHorizontalAxis - dpadHorizontalAxis, moveHorizontalAxis + dpadHorizontalAxis);
                    }
                    // Updated on every pass, whether or not navigation was sent.
                    previousInputField = selectedInput;
                }
                break;
            case EInputEvent.EE_NAVIGATE_MINIGAME:
                if(OnNavigateMinigame != null)
                {
                    float moveHorizontalAxis = input.GetAxis(InputInterface.InputAxis.HorizontalLeft);
                    float moveVerticalAxis = input.GetAxis(InputInterface.InputAxis.VerticalLeft);
                    // Sent every frame there is a subscriber, including all-zero values at rest,
                    // unlike the other navigation events.
                    OnNavigateMinigame(moveVerticalAxis, -moveVerticalAxis, -moveHorizontalAxis, moveHorizontalAxis);
                }
                break;
            case EInputEvent.EE_PRESS_MINIGAME:
                if(OnPressMinigame != null)
                {
                    // Submit or left mouse press; EE_RELEASE_MINIGAME below reports the matching
                    // release.
                    if (input.GetButtonDown(InputInterface.InputButton.Submit) || Input.GetMouseButtonDown(0))
                    {
                        OnPressMinigame();
                    }
                }
                break;
            case EInputEvent.EE_RELEASE_MINIGAME:
                if(OnReleaseMinigame != null)
                {
                    if (input.GetButtonUp(InputInterface.InputButton.Submit) || Input.GetMouseButtonUp(0))
                    {
                        OnReleaseMinigame();
                    }
                }
                break;
            case EInputEvent.EE_ACTION:
                if(OnAction != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.Action) )
                    {
                        OnAction();
                    }
                }
                break;
            case EInputEvent.EE_ACTION_PRESSED:
                if (OnActionPressed != null)
                {
                    // Fires on every frame Action is held, while OnAction fires only on the press
                    // frame.
                    if (input.GetButton(InputInterface.InputButton.Action))
                    {
                        OnActionPressed();
                    }
                }
                break;
            case EInputEvent.EE_DEBUG:
                if (OnDebug != null)
                {
                    if (input.GetButtonDown(InputInterface.InputButton.Back))
                    {
                        OnDebug();
                    }
                }
                break;
            case EInputEvent.EE_SKIP:
                if(OnSkip != null)
                {
                    // Escape gives keyboard players the same skip as the Alt2 button.
                    if (input.GetButtonDown(InputInterface.InputButton.Alt2) || Input.GetKeyDown(KeyCode.Escape) )
                    {
                        OnSkip();
                    }
                }
                break;

            case EInputEvent.EE_ANY_BUTTON:
                if(OnAnyButton != null)
                {
                    // Input.anyKeyDown covers keyboard keys and mouse buttons, so this fires on
                    // the first frame of almost any press.
                    if ( input.GetButtonDown(InputInterface.InputButton.Submit) || input.GetButtonDown(InputInterface.InputButton.Cancel) || input.GetButtonDown(InputInterface.InputButton.Alt2) || input.GetButtonDown(InputInterface.InputButton.Alt1) || Input.anyKeyDown)
                    {
                        OnAnyButton();
                    }
                }
                break;
            case EInputEvent.EE_SHOW_CONTROLSINFO:
                if (OnShowControlsInfo != null)
                {
                    // Fires on every frame the D-pad is held down, not only on the first frame.
                    if (input.GetAxis(InputInterface.InputAxis.VerticalDPad) < 0 )
                    {
                        OnShowControlsInfo();
                    }
                }
                break;
            case EInputEvent.EE_SHOW_MOBILEPHONE:
                if (OnShowMobilePhone != null)
                {
                    // D-pad up shows the phone on every frame it is held. The M key is checked
                    // only when D-pad up is not held; it hides the phone popup if it is open and
                    // otherwise raises the event.
                    if (input.GetAxis(InputInterface.InputAxis.VerticalDPad) > 0)
                    {
                        OnShowMobilePhone();
                    }
                    else if(Input.GetKeyDown(KeyCode.M))
                    { //Toggle
					    if(UIController.instance.IsScreenActive(UIController.EPopup.Mobile)){
						    UIController.instance.HideScreen(UIController.EPopup.Mobile);
					    }else{
						    OnShowMobilePhone();
					    }
				    }
                }
                break;

            case EInputEvent.EE_FOCUS_ACTIONS:
                if (OnFocusActions != null)
                {
                    // D-pad left raises OnFocusActions and D-pad right raises OnFocusVideos
                    // (below), each on every frame held.
                    if (input.GetAxis(InputInterface.InputAxis.HorizontalDPad) < 0)
                    {
                        OnFocusActions();
                    }
                }
                break;
            case EInputEvent.EE_FOCUS_VIDEOS:
                if (OnFocusVideos != null)
                {
                    if (input.GetAxis(InputInterface.InputAxis.HorizontalDPad) > 0)
                    {
                        OnFocusVideos();
                    }
                }
                break;
        }
    }

    //Alert
    private UIPopupAlert alert;

    /// <summary>
    /// When true, Update returns before polling, so no events are raised and the cursor is not
    /// re-hidden.
    /// </summary>
    public static bool blockInput = false;

    /// <summary>
    /// Finds the popup on children even while inactive and hides it. It must run before ShowAlert
    /// or HideAlert, which use the stored reference.
    /// </summary>
    public void InitAlert()
    {
        alert = GetComponentInChildren<UIPopupAlert>(true);
        alert.Hide();
    }

    /// <summary>
    /// The disconnect handler passes hasbutton as false; the callback is handed straight to the
    /// popup.
    /// </summary>
    public void ShowAlert(string text, bool hasbutton = true, UIPopupAlert.OnAlertAccept callback = null)
    {
        alert.showAlertMessage(text, hasbutton, callback);

    }

    public void HideAlert()
    {
        alert.Hide();
    }
}
