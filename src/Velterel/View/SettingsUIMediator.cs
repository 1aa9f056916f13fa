/*
 * Forwards the LanguageConfirmed event from the view's dispatcher to this mediator's dispatcher,
 * passing on the same payload data. The listener is added in OnRegister and removed in OnDestroy.
 */
using DG.Tweening;
using Velterel.View.ConfirmLanguage;
using strange.extensions.mediation.impl;
using Velterel.Controller;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Model;
using Velterel.Service;

namespace Velterel.View
{
	public class SettingsUIMediator : EventMediator
    {
        [Inject] 
        public SettingsUIView View { get; set; }

        public override void OnRegister()
        {
            View.dispatcher.AddListener(ScreensEvent.LanguageConfirmed, ViewLanguageConfirmedHandler);
        }

        private void OnDestroy()
        {
            View.dispatcher.RemoveListener(ScreensEvent.LanguageConfirmed, ViewLanguageConfirmedHandler);
        }

        private void ViewLanguageConfirmedHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            dispatcher.Dispatch(ScreensEvent.LanguageConfirmed, payload.data);
        }
    }
}
