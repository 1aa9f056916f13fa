/*
 * Holds the catalogue of offers and cross-promoted app entries (opportunities), the store URLs the
 * user has opened, and per-language video versions, persisting all of it in PlayerPrefs with lists
 * stored as JSON text. Load reads everything back and falls back to built-in defaults when no
 * offers or opportunities are stored. The Update and Add methods change memory only, and Save
 * writes every part and commits. CheckDeviceInstalledAndUpdate reconciles each opportunity's
 * LastOpenedVersion with what is installed. The constructor stores the instance in a static field
 * that the static helpers read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Com.Viperstudio.Utils;

namespace Velterel.Model
{
    public class ContentModel : IContentModel
    {
        /// <summary>
        /// Initialised with an empty delegate, so invoking it after the installed-app check works
        /// even when no subscribers are attached.
        /// </summary>
        public static Action OnCheckedDeviceInstalled = delegate {};

        public const string FacebookLink = "http://www.facebook.com/velterelgames";
        public const string AbctLink = "https://play.google.com/store/apps/details?id=com.velterel.abct";
        public const string AwesomePark123Link = "https://play.google.com/store/apps/details?id=com.velterel.learnnumbersforkids123";
        public const string KCWLink = "https://play.google.com/store/apps/details?id=com.Velterel.KidsColoringWorld";
        public const string FirstWordsLink = "https://play.google.com/store/apps/details?id=net.solbevo.android.velterel.words";
        public const string AnimalSoundsLink = "https://play.google.com/store/apps/details?id=net.solbevo.android.bravavo.animals";
        public const string LearnEnglishLink = "https://play.google.com/store/apps/details?id=com.velterel.android.learnenglish";
		
		public const string LocalizationVersionKey = "localization_version";
		public const string OffersVersionKey = "offers_version";
        public const string OpportunitiesVersionKey = "opportunities_version";
        /// <summary>
        /// These two are prefixes: a language code is appended to form one key per language, so the
        /// version for code X is stored under this prefix followed by X.
        /// </summary>
        public const string VideoVersionKey = "video_version_";
        public const string VideoPlayedVersionKey = "video_played_version_";
		
		public const string OffersKey = "offers";
        public const string OpportunitiesKey = "opportunities";

        public const string OpenedUrlsKey = "opened_urls";

        /// <summary>
        /// Set by the constructor to the most recently built model; every static method below
        /// dereferences it, so a model must be constructed before any of them is called.
        /// </summary>
        private static ContentModel Instance;

        // localization
        public string LocalizationVersion { get; private set; }
		
		// offers
        public string OffersVersion { get; private set; }

        // opportunities
        public string OpportunitiesVersion { get; private set; }

        // opened urls
        private List<string> _openedUrls = new List<string>();
		private List<Offer> _offers = new List<Offer>();
        private List<Opportunity> _opportunities = new List<Opportunity>();
        /// <summary>
        /// Keyed by language code. LoadVideoVersions fills an entry for each language from
        /// English_US through SpanishLatam, with "0" as the default.
        /// </summary>
        private Dictionary<string, string> _videoVersionByLanguageCode = new Dictionary<string, string>();
        private Dictionary<string, string> _videoPlayedVersionByLanguageCode = new Dictionary<string, string>();

        public ContentModel()
        {
            Instance = this;
        }

        void IContentModel.Load()
        {
			// Each version defaults to "0" when nothing has been stored yet.
			LocalizationVersion = PlayerPrefs.GetString(LocalizationVersionKey, "0");
            OffersVersion = PlayerPrefs.GetString(OffersVersionKey, "0");
            OpportunitiesVersion = PlayerPrefs.GetString(OpportunitiesVersionKey, "0");

            LoadOpenedUrls();

            LoadVideoVersions();
			LoadOffers();
            LoadOpportunities();
        }

        void IContentModel.Save()
        {
			PlayerPrefs.SetString(LocalizationVersionKey, LocalizationVersion);
            PlayerPrefs.SetString(OffersVersionKey, OffersVersion);
            PlayerPrefs.SetString(OpportunitiesVersionKey, OpportunitiesVersion);

            SaveOpenedUrls();

            SaveVideoVersions();
			SaveOffers();
            SaveOpportunities();

            // Commits all the keys set above to storage in one write.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// LastOpenedVersion holds "0" for an entry new to the user, "1" for an entry that is not
        /// installed but is among the six built-in store links, and otherwise a real version
        /// number; this pass moves each entry between those states according to the device.
        /// </summary>
        void IContentModel.CheckDeviceInstalledAndUpdate()
        {
            _opportunities.ForEach(o =>
            {
                bool isKnownApp = o.StoreUrl.Equals(AbctLink) ||
                        	o.StoreUrl.Equals(AwesomePark123Link) ||
                        	o.StoreUrl.Equals(KCWLink) ||
                            o.StoreUrl.Equals(FirstWordsLink) ||
                            o.StoreUrl.Equals(AnimalSoundsLink) ||
                            o.StoreUrl.Equals(LearnEnglishLink);

                // An installed app still marked "0" or "1" is promoted to its current Version and
                // its URL is added to the opened list; for example, Version "2" with
                // LastOpenedVersion "1" becomes "2". Installed entries that already hold a version
                // are left alone.
                if (MobileApplicationsWrapper.IsAppInstalled(o.BundleId))
                {
                    if (o.LastOpenedVersion.Equals("1") || o.LastOpenedVersion.Equals("0"))
                    {
                        o.UpdateLastOpened(o.Version);
                        _openedUrls.Add(o.StoreUrl);
                    }
                }
                else
                {
                    // When the app is not installed, built-in links drop to "1" and any other link
                    // drops to "0" (shown as new), and every occurrence of the URL is removed from
                    // the opened list.
                    o.UpdateLastOpened(isKnownApp ? "1" : "0");
                    _openedUrls.RemoveAll(u => u.Equals(o.StoreUrl));
                }
            });
            ((IContentModel)this).Save();
            OnCheckedDeviceInstalled();
        }

        void IContentModel.UpdateLocalizationVersion(string localizationVersion)
        {
			LocalizationVersion = localizationVersion;
        }
        
        /// <summary>
        /// Changes memory only; PlaySongVideoCommand calls Save straight after this.
        /// </summary>
        void IContentModel.UpdateVideoPlayedVersion(LocalizationLanguage language, string version)
        {
        	string key = LocalizationModel.GetLanguageCode(language);
        	_videoPlayedVersionByLanguageCode[key] = version;
        }

        void IContentModel.UpdateOffersVersion (string offersVersion)
        {
            OffersVersion = offersVersion;
        }

        void IContentModel.UpdateOpportunitiesVersion(string opportunitiesVersion)
        {
            OpportunitiesVersion = opportunitiesVersion;
        }
        
        void IContentModel.UpdateVideoVersion(LocalizationLanguage language, string version)
        {
        	string key = LocalizationModel.GetLanguageCode(language);
        	_videoVersionByLanguageCode[key] = version;
        }
        
        /// <summary>
        /// Throws KeyNotFoundException for a language whose code was neither loaded by
        /// LoadVideoVersions nor set through UpdateVideoVersion.
        /// </summary>
        string IContentModel.GetVideoVersion (LocalizationLanguage language)
        {
        	string key = LocalizationModel.GetLanguageCode(language);
        	return _videoVersionByLanguageCode[key];
        }
		
        void IContentModel.AddOffer(Offer offer)
        {
        	_offers.Add(offer);
		}

        void IContentModel.AddOpportunity(Opportunity opportunity)
        {
            _opportunities.Add(opportunity);
        }
		
		/// <summary>
		/// List.Find returns null when no offer has a matching Id; matching uses exact,
		/// case-sensitive string equality.
		/// </summary>
		Offer IContentModel.GetOfferById(string id)
		{
			return _offers.Find(o => o.Id.Equals(id));
		}

		Offer IContentModel.GetOfferByUrl(string url)
		{
			return _offers.Find(o => o.StoreUrl.Equals(url));
		}

        Opportunity IContentModel.GetOpportunityById(string id)
        {
            return _opportunities.Find(o => o.Id.Equals(id));
        }

        Opportunity IContentModel.GetOpportunityByUrl(string url)
        {
            return _opportunities.Find(o => o.StoreUrl.Equals(url));
        }

        /// <summary>
        /// ToArray returns a new array, so callers can't add or remove entries in the model's list,
        /// though the entries themselves are shared objects.
        /// </summary>
        Opportunity[] IContentModel.GetOpportunities()
        {
            return _opportunities.ToArray();
        }
		
		Offer[] IContentModel.GetOffers()
		{
			return _offers.ToArray();
		}

        /// <summary>
        /// Adds the URL only once, marks a matching opportunity as opened at its current version,
        /// and saves immediately instead of waiting for a later Save call.
        /// </summary>
        void IContentModel.AddOpenedUrl(string url)
        {
            if (!_openedUrls.Contains(url))
                _openedUrls.Add(url);
            Opportunity opportunity = ((IContentModel)this).GetOpportunityByUrl(url);
            if (opportunity != null)
                opportunity.MarkAsOpened();
            ((IContentModel)this).Save();
        }

        bool IContentModel.IsUrlOpened(string url)
        {
            return _openedUrls.Contains(url);
        }

        /// <summary>
        /// Counts the opportunities still in the new state "0".
        /// </summary>
        public static int GetNewItemsNumber()
        {
            return Instance._opportunities.FindAll(o => o.LastOpenedVersion.Equals("0")).Count;
        }

        /// <summary>
        /// Counts the opportunities holding a real version, meaning neither "0" nor "1"; the code
        /// here sets such a version when an app is found installed or its URL is opened.
        /// </summary>
        public static int GetInstalledAppsNumber()
        {
            return Instance._opportunities.FindAll(o => !o.LastOpenedVersion.Equals("0") && !o.LastOpenedVersion.Equals("1")).Count;
        }

        /// <summary>
        /// Of those entries, counts the ones whose Version string differs from LastOpenedVersion.
        /// For example, Version "3" with last opened "2" is counted, while "2" and "2" is not.
        /// </summary>
        public static int GetNeedUpdateAppsNumber()
        {
            return Instance._opportunities.FindAll(o => !o.LastOpenedVersion.Equals("0") && !o.LastOpenedVersion.Equals("1") && o.Version != o.LastOpenedVersion)
                .Count;
        }
		
		/// <summary>
		/// Compares the played and available version strings for the current language. Both start
		/// at "0", so this returns true until a video version other than "0" is set and not yet
		/// played.
		/// </summary>
		public static bool IsVideoPlayedYet()
        {
			return Instance._videoPlayedVersionByLanguageCode[LocalizationModel.CurrentLanguageCode] 
				== Instance._videoVersionByLanguageCode[LocalizationModel.CurrentLanguageCode];
		}

        public static Offer[] GetOffers()
        {
            return Instance._offers.ToArray();
        }

        public static Opportunity[] GetOpportunities()
        {
            return Instance._opportunities.ToArray();
        }

        public static Offer GetOfferByUrl(string url)
        {
            return ((IContentModel)Instance).GetOfferByUrl(url);
        }

        public static bool IsUrlOpened(string url)
        {
            return ((IContentModel)Instance).IsUrlOpened(url);
        }
        
        /// <summary>
        /// Expects stored text that is a JSON array of strings; each element is cast to string.
        /// </summary>
        private void LoadOpenedUrls()
        {
            _openedUrls.Clear();
            string rawData = PlayerPrefs.GetString(OpenedUrlsKey, string.Empty);

            if (!string.IsNullOrEmpty(rawData))
            {
                var reader = new System.IO.StringReader(rawData);
                List<object> rawOpenedUrls = Json.Deserialize(reader) as List<object>;

                for (int i = 0; i < rawOpenedUrls.Count; ++i)
                    _openedUrls.Add((string) rawOpenedUrls[i]);
            }
        }

		/// <summary>
		/// Walks the enum by integer value from English_US through SpanishLatam, so only languages
		/// whose values fall in that range get entries.
		/// </summary>
		private void LoadVideoVersions()
		{
            for (int i = (int) LocalizationLanguage.English_US; i <= (int) LocalizationLanguage.SpanishLatam; ++i)
            {
            	string key = LocalizationModel.GetLanguageCode((LocalizationLanguage)i);
				
				_videoVersionByLanguageCode[key] = PlayerPrefs.GetString(VideoVersionKey + key, "0");
				_videoPlayedVersionByLanguageCode[key] = PlayerPrefs.GetString(VideoPlayedVersionKey + key, "0");
			}
		}

        /// <summary>
        /// Each stored element must be a JSON object that the Offer constructor parses. When
        /// nothing is stored, built-in defaults are used instead, and they reach storage only on
        /// the next Save.
        /// </summary>
        private void LoadOffers()
		{
            _offers.Clear();
            string rawData = PlayerPrefs.GetString(OffersKey, string.Empty);

            if (!string.IsNullOrEmpty(rawData))
            {
	            var reader = new System.IO.StringReader(rawData);
	            List<object> rawOffers = Json.Deserialize(reader) as List<object>;

	            for (int i = 0; i < rawOffers.Count; ++i)
	            {
	                Dictionary<string, object> rawOffer = rawOffers[i] as Dictionary<string, object>;
	                Offer offer = new Offer(rawOffer);
	                _offers.Add(offer);
	            }
            }
            else
            {
            	CreateDefaultOffers();
            }
        }

        private void LoadOpportunities()
		{
            _opportunities.Clear();
            string rawData = PlayerPrefs.GetString(OpportunitiesKey, string.Empty);

            if (!string.IsNullOrEmpty(rawData))
            {
	            var reader = new System.IO.StringReader(rawData);
	            List<object> rawOpportunities = Json.Deserialize(reader) as List<object>;
	
	            for (int i = 0; i < rawOpportunities.Count; ++i)
	            {
	                Dictionary<string, object> rawOpportunity = rawOpportunities[i] as Dictionary<string, object>;
	                Opportunity opportunity = new Opportunity(rawOpportunity);
	                _opportunities.Add(opportunity);
	            }
            }
            else
            {
            	CreateDefaultOpportunities();
            }
        }
		
		/// <summary>
		/// Writes one pair of keys per language over the same range LoadVideoVersions reads; a code
		/// missing from either map throws KeyNotFoundException.
		/// </summary>
		private void SaveVideoVersions()
		{
            for (int i = (int) LocalizationLanguage.English_US; i <= (int) LocalizationLanguage.SpanishLatam; ++i)
            {
            	string key = LocalizationModel.GetLanguageCode((LocalizationLanguage)i);
				
				PlayerPrefs.SetString(VideoVersionKey + key, _videoVersionByLanguageCode[key]);
				PlayerPrefs.SetString(VideoPlayedVersionKey + key, _videoPlayedVersionByLanguageCode[key]);
			}
		}

        /// <summary>
        /// Serialises each offer to a dictionary and stores the JSON array text; nothing is
        /// committed until Save calls PlayerPrefs.Save.
        /// </summary>
        private void SaveOffers()
		{
            List<object> rawOffers = new List<object>();
            for (int i = 0; i < _offers.Count; ++i)
            {
                var rawOffer = _offers[i].Serialize();
                rawOffers.Add(rawOffer);
            }
            string rawData = Json.Serialize(rawOffers);
            PlayerPrefs.SetString(OffersKey, rawData);
        }

        private void SaveOpportunities()
        {
            List<object> rawOpportunities = new List<object>();
            for (int i = 0; i < _opportunities.Count; ++i)
            {
                var rawOpportunity = _opportunities[i].Serialize();
                rawOpportunities.Add(rawOpportunity);
            }
            string rawData = Json.Serialize(rawOpportunities);
            PlayerPrefs.SetString(OpportunitiesKey, rawData);
        }

        private void SaveOpenedUrls()
        {
            List<object> rawOpenedUrls = new List<object>();
            for (int i = 0; i < _openedUrls.Count; ++i)
                rawOpenedUrls.Add(_openedUrls[i]);
            string rawData = Json.Serialize(rawOpenedUrls);
            PlayerPrefs.SetString(OpenedUrlsKey, rawData);
        }
		
		/// <summary>
		/// The defaults use version "0", image version "0" and an empty image URL, and the
		/// constructor leaves ImageLoaded at 0.
		/// </summary>
		private void CreateDefaultOffers()
        {
            _offers.Add(new Offer("1", "0", "0", string.Empty,
                "Learn the alphabet while playing", "Recommended for children ages 3 to 5", "4.2",
                AbctLink, "com.velterel.abct"));

            _offers.Add(new Offer("4", "0", "0", string.Empty,
                    "Learn the numbers in a fun way", "Recommended for children ages 3 to 5", "4.5",
	                AwesomePark123Link, "com.velterel.learnnumbersforkids123"));

            _offers.Add(new Offer("3", "0", "0", string.Empty,
                "Bring drawings to life by coloring them", "Recommended for children ages 3 to 5", "4.2",
                KCWLink, "com.Velterel.KidsColoringWorld"));

            _offers.Add(new Offer("7", "0", "0", string.Empty,
                "Teaches colors, animals, foods and much more", "Recommended for children ages 1 to 3", "4.5",
                FirstWordsLink, "net.solbevo.android.velterel.words"));

            _offers.Add(new Offer("5", "0", "0", string.Empty,
                "Teaches the characteristics of 80 animals", "Recommended for children ages 1 to 3", "4.3",
                AnimalSoundsLink, "net.solbevo.android.bravavo.animals"));

            _offers.Add(new Offer("6", "0", "0", string.Empty,
                "Teaches over 100 words in English", "Recommended for children ages 3 to 5", "4.3",
                LearnEnglishLink, "com.velterel.android.learnenglish"));
        }

        /// <summary>
        /// The defaults start with Version "2" and LastOpenedVersion "1", so none shows as new and
        /// NumUpdates reports 0 until the installed-app check or an opened URL changes the state.
        /// </summary>
        private void CreateDefaultOpportunities()
		{
            _opportunities.Add(new Opportunity("1", "2", "1", "0", string.Empty, "ABC Toyland",
                  "Learn the alphabet while playing",
                  AbctLink, "com.velterel.abct"));

            _opportunities.Add(new Opportunity("4", "2", "1", "0", string.Empty, "123 Awesome Park",
                  "Learn the numbers in a fun way",
                  AwesomePark123Link, "com.velterel.learnnumbersforkids123"));

            _opportunities.Add(new Opportunity("3", "2", "1", "0", string.Empty, "Kids Coloring World",
                  "Bring drawings to life by coloring them",
                  KCWLink, "com.Velterel.KidsColoringWorld"));

            _opportunities.Add(new Opportunity("7", "2", "1", "0", string.Empty, "First Words",
                  "Teaches colors, animals, foods and much more",
                  FirstWordsLink, "net.solbevo.android.velterel.words"));

            _opportunities.Add(new Opportunity("5", "2", "1", "0", string.Empty, "Animal Sounds",
                "Teaches the characteristics of 80 animals",
                AnimalSoundsLink, "net.solbevo.android.bravavo.animals"));

            _opportunities.Add(new Opportunity("6", "2", "1", "0", string.Empty, "Learn English",
                "Teaches over 100 words in English",
                LearnEnglishLink, "com.velterel.android.learnenglish"));
        }
    }
}
