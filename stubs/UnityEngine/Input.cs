// Stand-in for Unity's UnityEngine.Input (back key, touches, mouse), fed by UnityEngine.Player.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Touch[] current = new Touch[0];
        internal static bool mouseDown;
        internal static bool mouseHeld;
        internal static bool mouseUp;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static int touchCount { get { return current.Length; } }

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void Clear()
        {
            keysDown.Clear();
            current = new Touch[0];
            mouseDown = mouseHeld = mouseUp = false;
        }
    }
}
