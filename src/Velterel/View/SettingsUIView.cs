/*
 * Drives the language settings screen. StartWith records the current language, and Start opens
 * LanguagesPanel on it, hooks the panel's callbacks and fills the label with the language's locale
 * name. Each selection in the panel updates _language and the label. Confirming, whether by the
 * button or by tapping the selected flag again, logs analytics and dispatches LanguageConfirmed
 * carrying _language. If StartWith has not run before Start, the panel opens on the default
 * English_UK.
 */
using UnityEngine;
using UnityEngine.UI;
using Velterel.Model;
using Velterel.View.ConfirmLanguage;
using Velterel.Service;

using ScreensEvent = Velterel.Controller.ScreensEvent;
using ScreensEventPayloads = Velterel.Controller.ScreensEventPayloads;

namespace Velterel.View
{
    public class SettingsUIView : FadingEventView
    {
        [SerializeField]
        private LanguagesPanel _languagesPanel;

        [SerializeField]
        private Text _textLanguage;

        LocalizationLanguage _language = LocalizationLanguage.English_UK;

        public void OnConfirmClick()
        {
            AnalyticsService.Log("LanguageScreenButtonConfirmTap", _language.ToString(), string.Empty);
            dispatcher.Dispatch(ScreensEvent.LanguageConfirmed, new ScreensEventPayloads.LanguageConfirmed(_language));
        }

        public override void StartWith(object parameters)
        {
            AnalyticsService.Log("LanguageScreenOpened", LocalizationModel.CurrentLanguage.ToString(),string.Empty);
            _language = LocalizationModel.CurrentLanguage;
        }

        protected override void Start()
        {
            base.Start();
            
            _languagesPanel.ShowFor(_language);

            _languagesPanel.OnLanguageSelected = language =>
            {
                _language = language;
                _textLanguage.text = LocalizationModel.GetLanguageLocaleName(_language);
            };

            _languagesPanel.OnConfirmed = () => {
                // A confirm from the panel logs its own item event first, then follows the same
                // path as the button, which logs the button event as well.
                AnalyticsService.Log("LanguageScreenItemConfirmTap", _language.ToString(), string.Empty);
                OnConfirmClick();
            };

            _textLanguage.text = LocalizationModel.GetLanguageLocaleName(_language);
        }

    }
}
