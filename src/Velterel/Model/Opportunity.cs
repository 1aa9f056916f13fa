/*
 * Describes one cross-promoted app entry with a server Version and the LastOpenedVersion the user
 * last saw, and turns that pair into badge values: a new flag, an update count and an exclamation
 * flag. It round-trips through the same dictionary form ContentModel stores as JSON.
 * LastOpenedVersion holds "0" for new, "1" for a built-in entry not installed, or a numeric
 * version.
 */
using System.Collections.Generic;

namespace Velterel.Model
{
    public class Opportunity
    {
        private const string IdKey = "id";
        private const string VersionKey = "version";
        private const string LastOpenedVersionKey = "lastOpenedVersion";
        private const string IconVersionKey = "iconVersion";
        private const string IconUrlKey = "iconUrl";
        private const string NameKey = "name";
        private const string AboutKey = "about";
        private const string StoreUrlKey = "storeUrl";
        private const string IconLoadedKey = "iconLoaded";
		private const string BundleIdKey = "bundleId";

        public Opportunity(string id, string version, string lastOpenedVersion, 
            string iconVersion, string iconUrl, string name, string about, string storeUrl, string bundleId)
        {
			Id = id;
            Version = version;
            LastOpenedVersion = lastOpenedVersion;
            IconVersion = iconVersion;
            IconUrl = iconUrl;
            Name = name;
            About = about;
            StoreUrl = storeUrl;
            BundleId = bundleId;
            IconLoaded = 0;
        }

        public Opportunity(Dictionary<string, object> rawData)
        {
            ParseFrom(rawData);
        }
		
		public string Id
        {
            get; private set;
        }

        public string Version
        {
            get; private set;
        }

        public string LastOpenedVersion
        {
            get; private set;
        }

        public string IconVersion
        {
            get; private set;
        }

        public string IconUrl
        {
            get; private set;
        }

        public string Name
        {
            get; private set;
        }

        public string About
        {
            get; private set;
        }

        public string StoreUrl
        {
            get; private set;
        }

        public int IconLoaded
        {
            get; private set;
        }

        public string BundleId
        {
            get;
            private set;
        }

        /// <summary>
        /// True when the entry is new or has at least one pending update; for example,
        /// LastOpenedVersion "3" with Version "5" shows it.
        /// </summary>
        public bool ShowExclamation
        {
            get { return ShowNew || NumUpdates > 0; }
        }

        public bool ShowNew
        {
            get { return LastOpenedVersion.Equals("0"); }
        }

        /// <summary>
        /// The sentinels "0" and "1" give 0 updates; otherwise both strings are parsed as ints and
        /// subtracted, so Version "5" minus last opened "3" gives 2. Non-numeric text makes
        /// int.Parse throw FormatException. A last opened version above Version gives a negative
        /// count, which ShowExclamation does not count as an update.
        /// </summary>
        public int NumUpdates
        {
            get
            {
                if (LastOpenedVersion.Equals("1") || LastOpenedVersion.Equals("0"))
                    return 0;
                int version = int.Parse(Version);
                int lastOpenedVersion = int.Parse(LastOpenedVersion);

                return version - lastOpenedVersion;
            }
        }

        /// <summary>
        /// Leaves Id, LastOpenedVersion and IconLoaded untouched, so raising Version here increases
        /// NumUpdates for an entry the user had already opened.
        /// </summary>
        public void Update(string version, string iconVersion, string iconUrl,
                           string name, string about, string storeUrl, string bundleId)
        {
            Version = version;
            IconVersion = iconVersion;
            IconUrl = iconUrl;
            Name = name;
            About = about;
            StoreUrl = storeUrl;
            BundleId = bundleId;
        }

        /// <summary>
        /// Copies the current Version, which makes NumUpdates 0.
        /// </summary>
        public void MarkAsOpened()
        {
            LastOpenedVersion = Version;
        }

        public Dictionary<string, object> Serialize()
        {
            return SerializeImpl();
        }

        public void MarkIconStatus(bool loaded)
        {
            IconLoaded = loaded ? 1 : 0;
        }

        /// <summary>
        /// Sets the raw value, including the sentinels "0" and "1" that ContentModel uses for
        /// entries that are not installed.
        /// </summary>
        public void UpdateLastOpened(string version)
        {
            LastOpenedVersion = version;
        }

        /// <summary>
        /// Every key must be present, or the indexer throws KeyNotFoundException, and iconLoaded
        /// must be text that int.Parse accepts.
        /// </summary>
        private void ParseFrom(Dictionary<string, object> rawData)
        {
			Id = rawData [IdKey].ToString ();
            Version = rawData [VersionKey].ToString ();
            LastOpenedVersion = rawData [LastOpenedVersionKey].ToString ();

            IconVersion = rawData [IconVersionKey].ToString ();
            IconUrl = rawData [IconUrlKey].ToString ();
            Name = rawData [NameKey].ToString ();
            About = rawData [AboutKey].ToString ();
            StoreUrl = rawData [StoreUrlKey].ToString ();
			BundleId = rawData [BundleIdKey].ToString ();

			IconLoaded = int.Parse(rawData [IconLoadedKey].ToString ());
        }

        /// <summary>
        /// Writes the same keys ParseFrom reads, with IconLoaded as an int and the rest as strings,
        /// so serialised data parses back.
        /// </summary>
        private Dictionary<string, object> SerializeImpl()
        {
            Dictionary<string, object> serializedData = new Dictionary<string, object>();

            serializedData.Add(IdKey, Id);
            serializedData.Add(VersionKey, Version);
            serializedData.Add(LastOpenedVersionKey, LastOpenedVersion);

            serializedData.Add(IconVersionKey, IconVersion);
            serializedData.Add(IconUrlKey, IconUrl);
            serializedData.Add(NameKey, Name);
            serializedData.Add(AboutKey, About);
            serializedData.Add(StoreUrlKey, StoreUrl);
			serializedData.Add(BundleIdKey, BundleId);

            serializedData.Add(IconLoadedKey, IconLoaded);

            return serializedData;

        }
    }
}
