// Stand-in for StrangeIoC's contexts (strange.extensions.context): context keys and events, the context view, MVCSContext.
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
    public enum ContextKeys
    {
        CONTEXT_VIEW,
        CONTEXT_DISPATCHER
    }

    public enum ContextEvent
    {
        START
    }
}

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        public MVCSContext context { get; set; }
    }

    public abstract class MVCSContext
    {
        private static MVCSContext _firstContext;

        private readonly GameObject _contextView;
        private readonly EventDispatcher _dispatcher = new EventDispatcher();

        public MVCSContext(MonoBehaviour view)
        {
            _contextView = view.gameObject;
            injectionBinder = new InjectionBinder();
            commandBinder = new CommandBinder(injectionBinder);
            mediationBinder = new MediationBinder(injectionBinder);
            _dispatcher.trigger = commandBinder.Trigger;
            injectionBinder.Bind<GameObject>().ToValue(_contextView).ToName(ContextKeys.CONTEXT_VIEW);
            // Only these two names are bound in this stub; StrangeIoC's MVCSContext also binds its
            // binders (command, mediation and others) for injection.
            injectionBinder.Bind<IEventDispatcher>().ToValue(_dispatcher).ToName(ContextKeys.CONTEXT_DISPATCHER);
            if (_firstContext == null || _firstContext._contextView == null)
            {
                _firstContext = this;
            }
        }

        public InjectionBinder injectionBinder { get; private set; }

        public CommandBinder commandBinder { get; private set; }

        public MediationBinder mediationBinder { get; private set; }

        public void Start()
        {
            mapBindings();
            _dispatcher.Dispatch(ContextEvent.START);
        }

        protected abstract void mapBindings();

        internal static MVCSContext Find(Transform transform, bool orFirstContext)
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                ContextView contextView = current.GetComponent<ContextView>();
                if (contextView != null && contextView.context != null)
                {
                    return contextView.context;
                }
            }
            return orFirstContext && _firstContext != null && _firstContext._contextView != null ? _firstContext : null;
        }
    }
}
