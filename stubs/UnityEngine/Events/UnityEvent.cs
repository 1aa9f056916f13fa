// Stand-in for Unity's UnityEngine.Events (UnityAction<T0>, UnityEvent, UnityEvent<T0>): plain headless replacements.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<Action<object>> _persistentCalls = new List<Action<object>>();

        // Calls wired in a prefab (the prefab loader adds them); as in Unity they run first.
        internal void AddPersistentListener(Action<object> call)
        {
            _persistentCalls.Add(call);
        }

        protected void InvokePersistent(object arg)
        {
            foreach (Action<object> call in _persistentCalls.ToArray())
                call(arg);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { InvokePersistent(null); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in _calls.ToArray())
                call(arg0);
        }
    }
}
