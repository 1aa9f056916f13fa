/*
 * Mediates LettersView. It listens for the view's request to go home, runs
 * PopupNotificationsService.ReactOnPianoExit, and re-raises the same event on the mediator's
 * dispatcher.
 */
using UnityEngine;

using Velterel.Controller;
using Velterel.Service;
using Velterel.Management;

namespace Velterel.View
{
    public class LettersMediator : strange.extensions.mediation.impl.EventMediator
	{
        #region mediation views
        /**
         * Injected LettersView
         */
        [Inject]
        public LettersView View { set; get; }
        #endregion

        public override void OnRegister()
        {
            View.dispatcher.AddListener(ScreensEvent.WantOpenHome, WantOpenHomeHandler);
        }
            
        void OnDestroy()
        {
            // Removes the listener added in OnRegister, so the view's dispatcher stops calling
            // this mediator after it is destroyed.
            View.dispatcher.RemoveListener(ScreensEvent.WantOpenHome, WantOpenHomeHandler);
        }
            
        void WantOpenHomeHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            PopupNotificationsService.ReactOnPianoExit();

            // Type and data are forwarded unchanged, so the OpenHome payload reaches listeners
            // beyond the view.
            dispatcher.Dispatch(evt.type, evt.data);
        }
	}
}
