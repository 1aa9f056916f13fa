// Stand-in for StrangeIoC's event dispatcher (strange.extensions.dispatcher.eventdispatcher): events with type and data.
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEvent
    {
        object type { get; }
        object data { get; }
    }

    public interface IEventDispatcher
    {
        void AddListener(object type, Action callback);
        void AddListener(object type, Action<IEvent> callback);
        /// <summary>
        /// Only the Action&lt;IEvent&gt; form can be removed here, so a parameterless listener
        /// stays once added; StrangeIoC's dispatcher can remove both kinds.
        /// </summary>
        void RemoveListener(object type, Action<IEvent> callback);
        void Dispatch(object type);
        void Dispatch(object type, object data);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    internal class DispatchedEvent : IEvent
    {
        public object type { get; set; }
        public object data { get; set; }
    }

    internal class EventDispatcher : IEventDispatcher
    {
        private readonly Dictionary<object, List<Delegate>> _listeners = new Dictionary<object, List<Delegate>>();

        // Runs the commands bound to an event before its listeners (the context's dispatcher only).
        internal Action<IEvent> trigger;

        public void AddListener(object type, Action callback)
        {
            Add(type, callback);
        }

        public void AddListener(object type, Action<IEvent> callback)
        {
            Add(type, callback);
        }

        public void RemoveListener(object type, Action<IEvent> callback)
        {
            List<Delegate> listeners;
            if (_listeners.TryGetValue(type, out listeners))
            {
                listeners.Remove(callback);
            }
        }

        public void Dispatch(object type)
        {
            Dispatch(type, null);
        }

        public void Dispatch(object type, object data)
        {
            IEvent evt = new DispatchedEvent { type = type, data = data };
            if (trigger != null)
            {
                trigger(evt);
            }
            List<Delegate> listeners;
            if (!_listeners.TryGetValue(type, out listeners))
            {
                return;
            }
            foreach (Delegate listener in listeners.ToArray())
            {
                Action action = listener as Action;
                if (action != null)
                {
                    action();
                }
                else
                {
                    ((Action<IEvent>)listener)(evt);
                }
            }
        }

        private void Add(object type, Delegate callback)
        {
            List<Delegate> listeners;
            if (!_listeners.TryGetValue(type, out listeners))
            {
                listeners = new List<Delegate>();
                _listeners[type] = listeners;
            }
            listeners.Add(callback);
        }
    }
}
