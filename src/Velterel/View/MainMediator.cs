/*
 * Mediates MainView by turning screen events on the shared dispatcher into screen changes. Each
 * MustOpen handler calls View.ChangeScreen with a prefab path and then records the new location in
 * AnalyticsService. The home handler also passes the event's data along, and the view's
 * ApplicationResumed event is relayed outward.
 */
using UnityEngine;

using Velterel.Controller;
using static Velterel.Controller.ScreensEventPayloads;
using Velterel.Constants;
using Velterel.Service;
using Velterel.Management;

namespace Velterel.View
{
    public class MainMediator : strange.extensions.mediation.impl.EventMediator
    {
        [Inject]
        public MainView View { set; get; }

        public override void OnRegister()
        {
            // Listeners are added before MainViewStarted is dispatched, so any open request raised
            // in response to that event is already heard.
            dispatcher.AddListener(ScreensEvent.MustOpenGameCover, MustOpenGameCoverHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenHome, MustOpenHomeHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenLetters, MustOpenLettersHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenOffers, MustOpenOffersHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenSettings, MustOpenSettingsHandler);

            dispatcher.Dispatch(ScreensEvent.MainViewStarted);

            View.dispatcher.AddListener(ContentEvent.ApplicationResumed, ApplicationResumedHandler);
        }

        void OnDestroy()
        {
        }

        void MustOpenGameCoverHandler()
        {
            // UI screens use the two-argument ChangeScreen with a UIPrefabPathes entry. Home and
            // Letters pass null there and a GamePrefabPathes entry instead.
            View.ChangeScreen(UIPrefabPathes.GameCover, null);
            AnalyticsService.CurrentLocation = AnalyticsService.Location.GameCover;
        }

        void MustOpenHomeHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // evt.data carries the sender's payload, such as the OpenHome built in LettersView.
            View.ChangeScreen(null, GamePrefabPathes.Home, evt.data);
            AnalyticsService.CurrentLocation = AnalyticsService.Location.Home;
        }

        void MustOpenLettersHandler()
        {
            View.ChangeScreen(null, GamePrefabPathes.Letters, null);
            AnalyticsService.CurrentLocation = AnalyticsService.Location.Collectibles;
        }

        void MustOpenOffersHandler()
        {
            View.ChangeScreen(UIPrefabPathes.Offers, null);
            AnalyticsService.CurrentLocation = AnalyticsService.Location.Offers;
        }

        void MustOpenSettingsHandler()
        {
            View.ChangeScreen(UIPrefabPathes.Settings, null);
            AnalyticsService.CurrentLocation = AnalyticsService.Location.Settings;
        }

        void ApplicationResumedHandler()
        {
            // Re-dispatches the view's event on the shared dispatcher with no data.
            dispatcher.Dispatch(ContentEvent.ApplicationResumed);
        }
    }
}
