// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): fed by the host through EngineLoop.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector2 pointer;
        static bool pointerDown;
        static bool wasDown;
        static bool down;
        static bool pressedThisFrame;
        static bool releasedThisFrame;
        static Vector2 lastPosition;
        static Touch[] m_Touches = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>();

        internal static void SetPointer(Vector2 position, bool isDown)
        {
            pointer = position;
            pointerDown = isDown;
        }

        internal static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown) keys.Add(key);
            else keys.Remove(key);
        }

        internal static void Reset()
        {
            pointer = lastPosition = Vector2.zero;
            pointerDown = wasDown = down = pressedThisFrame = releasedThisFrame = false;
            m_Touches = new Touch[0];
            keys.Clear();
            keysBefore.Clear();
            keysNow.Clear();
        }

        // Latches the host's state for the frame: presses and releases last one frame; one touch follows the pointer.
        internal static void BeginFrame()
        {
            wasDown = down;
            down = pointerDown;
            pressedThisFrame = down && !wasDown;
            releasedThisFrame = !down && wasDown;
            // Unity reports no touches for a desktop mouse, but here any held or just-released
            // pointer also shows up as touch 0.
            if (down || releasedThisFrame)
            {
                TouchPhase phase = pressedThisFrame ? TouchPhase.Began : releasedThisFrame ? TouchPhase.Ended
                    : pointer != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
                // tapCount is fixed at 1 here, while Unity counts quick successive taps at the
                // same spot.
                m_Touches = new[] { new Touch { fingerId = 0, position = pointer, phase = phase, deltaPosition = pressedThisFrame ? Vector2.zero : pointer - lastPosition, tapCount = 1 } };
            }
            else
            {
                m_Touches = new Touch[0];
            }
            lastPosition = pointer;
            keysBefore.Clear();
            keysBefore.UnionWith(keysNow);
            keysNow.Clear();
            keysNow.UnionWith(keys);
        }

        public static Vector3 mousePosition { get { return pointer; } }
        public static int touchCount { get { return m_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])m_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return m_Touches[index]; }
        /// <summary>
        /// Only button 0 is tracked, so in these three calls buttons 1 and 2 always read false;
        /// Unity also reports the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressedThisFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && releasedThisFrame; }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        AltGr = 313,
        Mouse0 = 323,
        Mouse1 = 324
    }
}
