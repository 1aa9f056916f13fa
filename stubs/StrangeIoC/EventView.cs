// Stand-in for StrangeIoC's mediation (strange.extensions.mediation): event views, their mediators and the binder joining them.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class EventView : MonoBehaviour
    {
        private bool _registered;

        public IEventDispatcher dispatcher { get; } = new EventDispatcher();

        protected virtual void Awake()
        {
            Register(false);
        }

        protected virtual void Start()
        {
            Register(true);
        }

        /// <summary>
        /// Empty in this stub; StrangeIoC's View uses OnDestroy to remove itself from its context,
        /// which unmediates it, so here no mediator is ever removed.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        // In Awake only under a context view; by Start, else with the first context (views made in code).
        private void Register(bool orFirstContext)
        {
            if (_registered)
            {
                return;
            }
            MVCSContext context = MVCSContext.Find(transform, orFirstContext);
            if (context != null)
            {
                _registered = true;
                context.mediationBinder.Mediate(this);
            }
        }
    }

    public abstract class EventMediator : MonoBehaviour
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        public abstract void OnRegister();
    }

    public class MediationBinding
    {
        internal Type mediator;

        public void To<T>() where T : EventMediator
        {
            mediator = typeof(T);
        }
    }

    public class MediationBinder
    {
        private readonly Dictionary<Type, MediationBinding> _bindings = new Dictionary<Type, MediationBinding>();
        private readonly InjectionBinder _injectionBinder;

        internal MediationBinder(InjectionBinder injectionBinder)
        {
            _injectionBinder = injectionBinder;
        }

        public MediationBinding Bind<T>() where T : EventView
        {
            MediationBinding binding = new MediationBinding();
            _bindings[typeof(T)] = binding;
            return binding;
        }

        internal void Mediate(EventView view)
        {
            MediationBinding binding;
            if (!_bindings.TryGetValue(view.GetType(), out binding) || binding.mediator == null)
            {
                return;
            }
            EventMediator mediator = (EventMediator)view.gameObject.AddComponent(binding.mediator);
            _injectionBinder.Inject(mediator, view);
            mediator.OnRegister();
        }
    }
}
