/*
 * Stores content versions, offers, opportunities, per-language video versions and opened store
 * URLs, with load and save.
 */
namespace Velterel.Model
{
    public interface IContentModel
    {
        /// <summary>
        /// ContentService parses these version strings as integers and downloads a part only when
        /// the server's number is greater.
        /// </summary>
        string LocalizationVersion { get; }
        string OffersVersion { get; }
        string OpportunitiesVersion { get; }

        void Load();
        void Save();
        void CheckDeviceInstalledAndUpdate();

        void UpdateLocalizationVersion(string localizationVersion);
        void UpdateOffersVersion(string offersVersion);
        void UpdateOpportunitiesVersion(string opportunitiesVersion);
        void UpdateVideoVersion(LocalizationLanguage language, string version);
        void UpdateVideoPlayedVersion(LocalizationLanguage language, string version);
        /// <summary>
        /// ContentService treats "0" as no video for that language.
        /// </summary>
        string GetVideoVersion(LocalizationLanguage language);

        void AddOffer(Offer offer);
        void AddOpportunity(Opportunity opportunity);
        Offer GetOfferById(string id);
        Offer GetOfferByUrl(string url);
        Opportunity GetOpportunityById(string id);
        Opportunity GetOpportunityByUrl(string url);
        Offer[] GetOffers();
        Opportunity[] GetOpportunities();

        /// <summary>
        /// ContentService adds each store URL it opens.
        /// </summary>
        void AddOpenedUrl(string url);
        bool IsUrlOpened(string url);
    }
}
