// Stand-in for Unity's Input (and Touch, TouchPhase), with the members the game calls. It reads a small state that
// the host sets each frame: keys, named buttons and axes, the mouse (position, buttons, scroll) and typed text. The
// host presses and releases with Press/Release/SetButton/SetMouseButton/..., and the frame loop calls EndFrame at the
// end of each frame, which forgets what went down or up during that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly object gate = new object();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly HashSet<string> buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, KeyCode[]> buttonKeys = new Dictionary<string, KeyCode[]>();
        static readonly Dictionary<string, KeyCode[][]> axisKeys = new Dictionary<string, KeyCode[][]>();
        static readonly List<string> joysticks = new List<string>();
        static Vector3 mouse;
        static Vector3 mouseAtFrameStart;
        static Vector2 scroll;
        static string typed = "";

        // Unity's default Input Manager: virtual buttons and axes read from keys.
        static Input()
        {
            MapButton("Submit", KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0);
            MapButton("Cancel", KeyCode.Escape, KeyCode.JoystickButton1);
            MapButton("Fire1", KeyCode.LeftControl, KeyCode.Mouse0, KeyCode.JoystickButton0);
            MapButton("Fire2", KeyCode.LeftAlt, KeyCode.Mouse1, KeyCode.JoystickButton1);
            MapButton("Fire3", KeyCode.LeftShift, KeyCode.Mouse2, KeyCode.JoystickButton2);
            MapButton("Jump", KeyCode.Space, KeyCode.JoystickButton3);
            MapAxis("Horizontal", new[] { KeyCode.RightArrow, KeyCode.D }, new[] { KeyCode.LeftArrow, KeyCode.A });
            MapAxis("Vertical", new[] { KeyCode.UpArrow, KeyCode.W }, new[] { KeyCode.DownArrow, KeyCode.S });
        }

        // ---- The host's side ----

        public static void Press(KeyCode key)
        {
            lock (gate)
            {
                if (keysHeld.Add(key))
                {
                    keysDown.Add(key);
                }
            }
        }

        public static void Release(KeyCode key)
        {
            lock (gate)
            {
                if (keysHeld.Remove(key))
                {
                    keysUp.Add(key);
                }
            }
        }

        // Holds (true) or lets go of (false) a named virtual button, e.g. "Submit".
        public static void SetButton(string buttonName, bool held)
        {
            lock (gate)
            {
                if (held && buttonsHeld.Add(buttonName))
                {
                    buttonsDown.Add(buttonName);
                }
                else if (!held && buttonsHeld.Remove(buttonName))
                {
                    buttonsUp.Add(buttonName);
                }
            }
        }

        // Mouse button 0 left, 1 right, 2 middle (the keys Mouse0..Mouse6).
        public static void SetMouseButton(int button, bool held)
        {
            if (held)
            {
                Press(KeyCode.Mouse0 + button);
            }
            else
            {
                Release(KeyCode.Mouse0 + button);
            }
        }

        // Sets a named axis (e.g. "Horizontal", "L2") to a value in -1..1 until it is set again; this overrides
        // any value the axis would get from keys or from the mouse's motion.
        public static void SetAxis(string axisName, float value)
        {
            lock (gate)
            {
                axes[axisName] = value;
            }
        }

        public static void ClearAxis(string axisName)
        {
            lock (gate)
            {
                axes.Remove(axisName);
            }
        }

        // The mouse position in pixels, from the bottom-left of the screen.
        public static void SetMousePosition(Vector3 position)
        {
            lock (gate)
            {
                mouse = position;
            }
        }

        public static void SetMousePosition(float x, float y)
        {
            SetMousePosition(new Vector3(x, y, 0f));
        }

        public static void Scroll(Vector2 delta)
        {
            lock (gate)
            {
                scroll = new Vector2(scroll.x + delta.x, scroll.y + delta.y);
            }
        }

        // Text typed this frame (Input.inputString).
        public static void Type(string text)
        {
            lock (gate)
            {
                typed += text;
            }
        }

        public static void SetJoystickNames(params string[] names)
        {
            lock (gate)
            {
                joysticks.Clear();
                joysticks.AddRange(names);
            }
        }

        // Binds a virtual button to keys: GetButton(buttonName) holds while any of them is held.
        public static void MapButton(string buttonName, params KeyCode[] keys)
        {
            lock (gate)
            {
                buttonKeys[buttonName] = keys;
            }
        }

        // Binds a virtual axis to keys: +1 while a positive key is held, -1 while a negative one is.
        public static void MapAxis(string axisName, KeyCode[] positive, KeyCode[] negative)
        {
            lock (gate)
            {
                axisKeys[axisName] = new KeyCode[][] { positive ?? new KeyCode[0], negative ?? new KeyCode[0] };
            }
        }

        // Lets go of everything and forgets all state.
        public static void Reset()
        {
            lock (gate)
            {
                keysHeld.Clear();
                keysDown.Clear();
                keysUp.Clear();
                buttonsHeld.Clear();
                buttonsDown.Clear();
                buttonsUp.Clear();
                axes.Clear();
                scroll = Vector2.zero;
                typed = "";
                mouseAtFrameStart = mouse;
            }
        }

        // Called by the frame loop at the end of each frame. It also hands the game the web requests that
        // finished meanwhile (see UnityWebRequest), so that they complete on the frame loop's thread.
        public static void EndFrame()
        {
            lock (gate)
            {
                keysDown.Clear();
                keysUp.Clear();
                buttonsDown.Clear();
                buttonsUp.Clear();
                scroll = Vector2.zero;
                typed = "";
                mouseAtFrameStart = mouse;
            }
            Networking.UnityWebRequest.DeliverFinished();
        }

        // ---- The game's side ----

        public static bool GetKey(KeyCode key)
        {
            lock (gate)
            {
                return keysHeld.Contains(key);
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            lock (gate)
            {
                return keysDown.Contains(key);
            }
        }

        public static bool GetKeyUp(KeyCode key)
        {
            lock (gate)
            {
                return keysUp.Contains(key);
            }
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        public static bool GetButton(string buttonName)
        {
            lock (gate)
            {
                // A name that is not mapped and not held through SetButton gives false here, while
                // Unity throws ArgumentException for a button that is not set up in the Input
                // Manager.
                return buttonsHeld.Contains(buttonName) || AnyOf(buttonName, keysHeld);
            }
        }

        public static bool GetButtonDown(string buttonName)
        {
            lock (gate)
            {
                return buttonsDown.Contains(buttonName) || (AnyOf(buttonName, keysDown) && !HeldBefore(buttonName));
            }
        }

        public static bool GetButtonUp(string buttonName)
        {
            lock (gate)
            {
                return buttonsUp.Contains(buttonName) || (AnyOf(buttonName, keysUp) && !GetButton(buttonName));
            }
        }

        public static float GetAxis(string axisName)
        {
            lock (gate)
            {
                float value;
                if (axes.TryGetValue(axisName, out value))
                {
                    return value;
                }
                switch (axisName)
                {
                    case "Mouse X":
                        return (mouse.x - mouseAtFrameStart.x) * 0.1f;
                    case "Mouse Y":
                        return (mouse.y - mouseAtFrameStart.y) * 0.1f;
                    case "Mouse ScrollWheel":
                        return scroll.y * 0.1f;
                }
                KeyCode[][] keys;
                if (!axisKeys.TryGetValue(axisName, out keys))
                {
                    // An axis that is neither set nor mapped reads 0 here, while Unity throws
                    // ArgumentException for an axis that is not set up.
                    return 0f;
                }
                // Keys move the axis straight to +1 or -1 with no sensitivity or gravity
                // smoothing, unlike Unity's GetAxis, which ramps towards the value over several
                // frames. Holding a positive and a negative key together gives 1 - 1 = 0.
                float v = 0f;
                if (Array.Exists(keys[0], k => keysHeld.Contains(k)))
                {
                    v += 1f;
                }
                if (Array.Exists(keys[1], k => keysHeld.Contains(k)))
                {
                    v -= 1f;
                }
                return v;
            }
        }

        public static float GetAxisRaw(string axisName)
        {
            // Only the sign survives here: a host value of 0.4 and a mouse move of 25 pixels (25 *
            // 0.1 = 2.5) both read 1. Unity's GetAxisRaw returns the unsmoothed analog value for
            // joystick and mouse axes.
            float v = GetAxis(axisName);
            return v > 0f ? 1f : v < 0f ? -1f : 0f;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static Vector3 mousePosition
        {
            get
            {
                lock (gate)
                {
                    return mouse;
                }
            }
        }

        public static Vector2 mouseScrollDelta
        {
            get
            {
                lock (gate)
                {
                    return scroll;
                }
            }
        }

        public static bool mousePresent
        {
            // This is a fixed true in this stub, whatever is attached, while Unity reports whether
            // a mouse is detected.
            get { return true; }
        }

        public static bool anyKey
        {
            get
            {
                lock (gate)
                {
                    return keysHeld.Count > 0 || buttonsHeld.Count > 0;
                }
            }
        }

        public static bool anyKeyDown
        {
            get
            {
                lock (gate)
                {
                    return keysDown.Count > 0 || buttonsDown.Count > 0;
                }
            }
        }

        public static string inputString
        {
            get
            {
                lock (gate)
                {
                    return typed;
                }
            }
        }

        public static string[] GetJoystickNames()
        {
            lock (gate)
            {
                return joysticks.ToArray();
            }
        }

        public static int touchCount
        {
            // This stub has no touch input: the count is always 0, touches is empty and
            // touchSupported is false, while Unity reports the device's real touches.
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static bool touchSupported
        {
            get { return false; }
        }

        public static bool multiTouchEnabled { get; set; }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        public static void ResetInputAxes()
        {
            // Held keys and host-held buttons stay held here, so GetKey, GetButton and key-mapped
            // axes keep reading them. Unity instead makes all axes and buttons read 0 for a frame.
            // Axis values set with SetAxis are dropped.
            lock (gate)
            {
                keysDown.Clear();
                keysUp.Clear();
                buttonsDown.Clear();
                buttonsUp.Clear();
                axes.Clear();
            }
        }

        static bool AnyOf(string buttonName, HashSet<KeyCode> set)
        {
            KeyCode[] keys;
            return buttonKeys.TryGetValue(buttonName, out keys) && Array.Exists(keys, k => set.Contains(k));
        }

        // Whether a button's keys other than those pressed this frame were already held.
        static bool HeldBefore(string buttonName)
        {
            KeyCode[] keys;
            return buttonKeys.TryGetValue(buttonName, out keys)
                && Array.Exists(keys, k => keysHeld.Contains(k) && !keysDown.Contains(k));
        }

        // Unity's key names: "a", "1", "space", "left shift", "up", "f1", "[1]" (keypad), "mouse 0", ...
        static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return KeyCode.A + (n[0] - 'a');
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9')
            {
                return KeyCode.Keypad0 + (n[1] - '0');
            }
            if (n.StartsWith("mouse ") && n.Length == 7 && n[6] >= '0' && n[6] <= '6')
            {
                return KeyCode.Mouse0 + (n[6] - '0');
            }
            int f;
            if (n.Length >= 2 && n[0] == 'f' && int.TryParse(n.Substring(1), out f) && f >= 1 && f <= 15)
            {
                return KeyCode.F1 + (f - 1);
            }
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "left cmd": return KeyCode.LeftCommand;
                case "right cmd": return KeyCode.RightCommand;
                case "home": return KeyCode.Home;
                case "end": return KeyCode.End;
                case "page up": return KeyCode.PageUp;
                case "page down": return KeyCode.PageDown;
                case "insert": return KeyCode.Insert;
                case "[+]": return KeyCode.KeypadPlus;
                case "[-]": return KeyCode.KeypadMinus;
            }
            // Only the names above are known here. Other names that Unity accepts, such as "caps
            // lock" or "joystick button 0", throw this exception.
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
