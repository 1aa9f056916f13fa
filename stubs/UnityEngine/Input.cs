// Stand-in for Unity's UnityEngine.Input (back key, touches), fed by UnityEngine.Player.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Escape is defined here; Unity's KeyCode names every key and mouse button.
    /// </summary>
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

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static int touchCount { get { return current.Length; } }

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        internal static void Clear()
        {
            keysDown.Clear();
            current = new Touch[0];
        }
    }
}
