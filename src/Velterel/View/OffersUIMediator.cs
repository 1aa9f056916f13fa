/*
 * Relays OffersUIView events to the context dispatcher with the same type and data. WantOpenHome
 * first notifies PopupNotificationsService; WantOpenSettings passes through unchanged. Listeners
 * are added in OnRegister and removed in OnDestroy.
 */
using Velterel.Controller;
using Velterel.Service;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

namespace Velterel.View
{
	public class OffersUIMediator : EventMediator
	{
		[Inject]
		public OffersUIView View { set; get; }

		public override void OnRegister()
		{
			View.dispatcher.AddListener(ScreensEvent.WantOpenHome, WantOpenHomeHandler);
			View.dispatcher.AddListener(ScreensEvent.WantOpenSettings, RedispatchToContext);
		}

		private void OnDestroy()
		{
			View.dispatcher.RemoveListener(ScreensEvent.WantOpenHome, WantOpenHomeHandler);
			View.dispatcher.RemoveListener(ScreensEvent.WantOpenSettings, RedispatchToContext);
		}

		private void RedispatchToContext(IEvent evt)
		{
			dispatcher.Dispatch(evt.type, evt.data);
		}

		private void WantOpenHomeHandler(IEvent evt)
		{
			PopupNotificationsService.ReactOnOptionsExit();
			dispatcher.Dispatch(evt.type, evt.data);
		}
	}
}
