// Stand-in for StrangeIoC's commands (strange.extensions.command): event commands bound to dispatched events.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;

namespace strange.extensions.command.impl
{
    /// <summary>
    /// StrangeIoC's EventCommand also has Retain and Release, so a command can finish after Execute
    /// returns; this stub has neither.
    /// </summary>
    public abstract class EventCommand
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        public IEvent evt { get; internal set; }

        public abstract void Execute();
    }

    public class CommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();
        internal bool once;

        public CommandBinding To<T>() where T : EventCommand
        {
            commands.Add(typeof(T));
            return this;
        }

        public CommandBinding Once()
        {
            once = true;
            return this;
        }
    }

    public class CommandBinder
    {
        private readonly Dictionary<object, CommandBinding> _bindings = new Dictionary<object, CommandBinding>();
        private readonly InjectionBinder _injectionBinder;

        internal CommandBinder(InjectionBinder injectionBinder)
        {
            _injectionBinder = injectionBinder;
        }

        public CommandBinding Bind(object type)
        {
            CommandBinding binding;
            if (!_bindings.TryGetValue(type, out binding))
            {
                binding = new CommandBinding();
                _bindings[type] = binding;
            }
            return binding;
        }

        // A new, injected instance of each bound command per dispatch.
        internal void Trigger(IEvent evt)
        {
            CommandBinding binding;
            if (!_bindings.TryGetValue(evt.type, out binding))
            {
                return;
            }
            if (binding.once)
            {
                _bindings.Remove(evt.type);
            }
            foreach (Type type in binding.commands)
            {
                EventCommand command = (EventCommand)Activator.CreateInstance(type);
                command.evt = evt;
                _injectionBinder.Inject(command, null);
                command.Execute();
            }
        }
    }
}
