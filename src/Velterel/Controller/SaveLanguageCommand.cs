/*
 * Handles a language confirmation. It stores the chosen language, persists it, reloads and
 * refreshes content, then requests the offers screen with an OpenHome(true) payload.
 */
using strange.extensions.command.impl;
using Velterel.Model;
using Velterel.Service;

namespace Velterel.Controller
{
    public class SaveLanguageCommand : EventCommand
    {
        [Inject]
        public ILocalizationModel LocalizationModel { get; set; }

        [Inject]
        public IContentModel ContentModel { get; set; }

        [Inject]
        public IContentService ContentService { get; set; }

        public SaveLanguageCommand()
        {

        }

        public override void Execute()
        {
            // The event data must be a LanguageConfirmed payload; any other type makes this cast
            // throw InvalidCastException.
            ScreensEventPayloads.LanguageConfirmed payload = (ScreensEventPayloads.LanguageConfirmed)evt.data;

            // Fully qualified because the injected property named LocalizationModel hides the type
            // that declares the static SetCurrentLanguage.
            Velterel.Model.LocalizationModel.SetCurrentLanguage(payload.LocalizationLanguage);
            LocalizationModel.Save();

            // Update local content immediately for selected language and let it update asynchroniously
            ContentModel.Load();
            ContentService.UpdateContentIfRequired();

            dispatcher.Dispatch(ScreensEvent.MustOpenOffers, new ScreensEventPayloads.OpenHome(true));
        }
    }
}
