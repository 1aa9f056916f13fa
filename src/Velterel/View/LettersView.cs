/*
 * Runs the letters screen. StartWith builds the background and letter racks and starts the piano
 * music. Back actions ask to return home, and Start and OnDestroy wrap the screen's lifetime in
 * analytics calls.
 */
using UnityEngine;

using Velterel.Controller;
using Velterel.Service;
using Velterel.Constants;
using static Velterel.Controller.ScreensEventPayloads;
using Velterel.View.LettersSubviews;

namespace Velterel.View
{
	public class LettersView : BaseView
	{
        #region Private fields

        [SerializeField] BackgroundSubview _backgroundSubview;
        [SerializeField] AnimationsSubview _animationsSubview;

        #endregion

        #region Public methods

        /// <summary>
        /// Dispatches on the view's dispatcher, where LettersMediator picks the event up, and
        /// switches the music back to the main menu track.
        /// </summary>
        public void OnBackClick()
        {
            AnalyticsService.Log("CollectiblesBackTap", string.Empty, string.Empty);

            dispatcher.Dispatch(ScreensEvent.WantOpenHome, new OpenHome(true));
            SoundService.PlaySound("MainMenu", SoundService.SoundType.Music);
        }

        public override void StartWith(BaseViewUI viewUI, object parameters)
        {
            // The background is created before the letters.
            _backgroundSubview.CreateBackground();
            _animationsSubview.CreateAnimations();

            SoundService.PlaySound("Piano", SoundService.SoundType.Music);
        }

        /// <summary>
        /// The Android back button takes the same path as the on-screen back button, including the
        /// analytics log.
        /// </summary>
        public override void HandleAndroidBackButtonPressed()
        {
            OnBackClick();
        }

        #endregion

        #region MonoBehaviour

        protected override void Start()
        {
            base.Start();

            AnalyticsService.Log("CollectiblesOpened", string.Empty, string.Empty);
            AnalyticsService.HandleCollectiblesStarted();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            AnalyticsService.HandleCollectiblesClosed();
        }

        #endregion
	}
}
