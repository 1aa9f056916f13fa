// Stand-in for Unity's coroutine yield types (Coroutine, WaitForSeconds, WaitForEndOfFrame).
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Coroutine here records the Engine stub's per-routine state, unlike Unity's opaque handle.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int tick;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
