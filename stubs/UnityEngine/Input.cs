// Stand-in for Unity's Input: keys, typed text, touches and the gyro are fed by the host (Host.PressKey, Host.TypeText,
// Host.Touch, Host.Tilt); the mouse follows the first finger, as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        internal static string s_inputString = string.Empty;
        internal static Touch[] s_touches = new Touch[0];
        internal static Vector3 s_mousePosition;

        public static bool GetKey(KeyCode key)
        {
            return s_held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button) || (button == 0 && s_touches.Length > 0 && s_touches[0].phase != TouchPhase.Ended && s_touches[0].phase != TouchPhase.Canceled);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button) || (button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Began);
        }

        public static string inputString
        {
            get { return s_inputString; }
        }

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        // The device's motion sensors: at rest (until the host tilts it), pointing north.
        public static Gyroscope gyro { get; } = new Gyroscope();

        public static Compass compass { get; } = new Compass();

        public static int touchCount
        {
            get { return s_touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRate { get; internal set; }
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float magneticHeading { get; internal set; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        P = 112,
        R = 114,
        S = 115,
        W = 119,
        KeypadEnter = 271,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        F13 = 294,
        F14 = 295,
        F15 = 296,
        CapsLock = 301,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        LeftCommand = 310,
        LeftWindows = 311,
        RightWindows = 312,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34
    }
}
