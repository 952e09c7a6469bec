// Stand-in for UnityEngine.Input (Unity engine): keys, mouse, virtual buttons and axes, fed by the stand-in's Keyboard and Pointer,
// with down/up edges that last one frame (cleared after LateUpdate); axes are raw (no smoothing); the pointer is one finger.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>();
        internal static readonly Dictionary<string, float> analog = new Dictionary<string, float>();
        internal static readonly List<string> joysticks = new List<string>();
        static bool hooked;
        static int resetFrame = -1;

        static Input()
        {
            Player.Resetting += () =>
            {
                held.Clear(); down.Clear(); up.Clear(); analog.Clear(); joysticks.Clear();
                mousePosition = Vector3.zero;
                hooked = false;
                resetFrame = -1;
            };
            foreach (string n in Enum.GetNames(typeof(KeyCode)))
            {
                var k = Enum.Parse<KeyCode>(n);
                // Names are built from the enum names, so some differ from Unity's: LeftControl
                // gives "left control" where Unity expects "left ctrl", KeypadEnter gives "keypad
                // enter" rather than "enter", and only Keypad0 to Keypad9 get bracketed names like
                // "[5]", so Unity's names for the others throw here.
                string s = n.StartsWith("Alpha") ? n.Substring(5) : n.StartsWith("JoystickButton") ? "joystick button " + n.Substring(14)
                    : n.StartsWith("Mouse") ? "mouse " + n.Substring(5) : n.StartsWith("Keypad") && n.Length == 7 ? "[" + n[6] + "]"
                    : Regex.Replace(n.EndsWith("Arrow") ? n.Substring(0, n.Length - 5) : n, "(?<=[a-z])(?=[A-Z0-9])", " ").ToLowerInvariant();
                keyNames[s] = k;
            }
        }

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKey => Live && held.Count > 0;
        public static bool anyKeyDown => Live && down.Count > 0;
        public static int touchCount => GetKey(KeyCode.Mouse0) ? 1 : 0;
        public static bool multiTouchEnabled { get; set; } = true;
        static bool Live => Time.frameCount != resetFrame;

        public static bool GetKey(KeyCode key) => Live && held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Live && down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Live && up.Contains(key);
        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Key(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool GetButton(string buttonName) => Any(buttonName, GetKey);
        public static bool GetButtonDown(string buttonName) => Any(buttonName, GetKeyDown);
        public static bool GetButtonUp(string buttonName) => Any(buttonName, GetKeyUp);
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName)
        {
            (KeyCode[] neg, KeyCode[] pos) = Axis(axisName);
            float v = Live && analog.TryGetValue(axisName, out float a) ? a : 0f;
            if (Array.Exists(pos, GetKey)) v += 1f;
            if (Array.Exists(neg, GetKey)) v -= 1f;
            return Mathf.Clamp(v, -1f, 1f);
        }

        public static string[] GetJoystickNames() => joysticks.ToArray();

        public static void ResetInputAxes()
        {
            down.Clear();
            up.Clear();
            resetFrame = Time.frameCount;
        }

        static KeyCode Key(string name) =>
            keyNames.TryGetValue(name, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");

        /// <summary>
        /// An unknown name throws with an "Input Axis" message even for buttons, where Unity's
        /// GetButton reports that the Input Button is not set up.
        /// </summary>
        static bool Any(string name, Predicate<KeyCode> test)
        {
            (KeyCode[] neg, KeyCode[] pos) = Axis(name);
            return Array.Exists(pos, test) || Array.Exists(neg, test);
        }

        // The Input Manager's axes: Unity's defaults and the joystick ones that the game's controllers name
        // (Joy_Btn_a[_b]: buttons; Joy_BtnAxis_neg_pos: a button pair; other Joy_ axes: analog values set through Keyboard.SetAxis).
        static (KeyCode[] neg, KeyCode[] pos) Axis(string name)
        {
            var none = new KeyCode[0];
            switch (name)
            {
                // Unity's default Horizontal and Vertical also read joystick axes, and its Fire1
                // to Fire3 and Jump also have joystick-button entries; here only these keys count,
                // plus any value stored in analog for GetAxisRaw.
                case "Horizontal": return (new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D });
                case "Vertical": return (new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W });
                case "Fire1": return (none, new[] { KeyCode.LeftControl, KeyCode.Mouse0 });
                case "Fire2": return (none, new[] { KeyCode.LeftAlt, KeyCode.Mouse1 });
                case "Fire3": return (none, new[] { KeyCode.LeftShift, KeyCode.Mouse2 });
                case "Jump": return (none, new[] { KeyCode.Space });
                case "Submit": return (none, new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 });
                case "Cancel": return (none, new[] { KeyCode.Escape, KeyCode.JoystickButton1 });
                // The game's stick axes, with the arrow keys as their alternative buttons.
                case "Joy_X_Axis": return (new[] { KeyCode.LeftArrow }, new[] { KeyCode.RightArrow });
                case "Joy_Y_Axis": return (new[] { KeyCode.DownArrow }, new[] { KeyCode.UpArrow });
            }
            Match m = Regex.Match(name ?? "", @"^Joy_Btn(Axis)?((?:_\d+)+)$");
            if (m.Success)
            {
                KeyCode[] keys = Array.ConvertAll(m.Groups[2].Value.Substring(1).Split('_'), n => KeyCode.JoystickButton0 + int.Parse(n));
                return m.Groups[1].Success ? (new[] { keys[0] }, keys[1..]) : (none, keys);
            }
            if (name != null && name.StartsWith("Joy_") && (name.EndsWith("_Axis") || name.EndsWith("_Sens"))) return (none, none);
            throw new ArgumentException("Input Axis " + name + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
        }

        internal static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed ? held.Add(key) : held.Remove(key)) (pressed ? down : up).Add(key);
            if (hooked) return;
            hooked = true;
            Player.LateUpdateHook += () => { down.Clear(); up.Clear(); };
        }
    }
}
