/*
 * Groups the data objects sent with screen events. Each nested payload takes its value in the
 * constructor and exposes it through a property with a private setter, so it cannot change after
 * creation. SaveLanguageCommand reads LanguageConfirmed and sends OpenHome.
 */
using Velterel.Service;
using Velterel.Model;

namespace Velterel.Controller
{
    public class ScreensEventPayloads
    {
        public ScreensEventPayloads()
        {

        }

        public class OpenHome
        {
            public OpenHome(bool showTab)
            {
                ShowTab = showTab;
            }

            public bool ShowTab
            {
                get;
                private set;
            }
        }

        public class LanguageConfirmed
        {
            public LanguageConfirmed(LocalizationLanguage localizationLanguage)
            {
                LocalizationLanguage = localizationLanguage;
            }

            public LocalizationLanguage LocalizationLanguage
            {
                get;
                private set;
            }
        }
    }
}
