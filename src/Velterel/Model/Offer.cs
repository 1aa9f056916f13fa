/*
 * Represents one promoted app offer with display texts, rating, store link, package name and image
 * version. It converts to and from the string-keyed dictionary form that ContentModel stores as
 * JSON. The parser and the serialiser use the same key constants, so data written by Serialize has
 * every key ParseFrom requires.
 */
using System.Collections.Generic;

namespace Velterel.Model
{
	public class Offer
	{
		private const string IdKey = "id";
        private const string VersionKey = "version";
        private const string ImageVersionKey = "imageVersion";
        private const string ImageUrlKey = "imageUrl";
        private const string TopKey = "top";
        private const string BottomKey = "bottom";
		private const string RatingKey = "rating";
        private const string StoreUrlKey = "storeUrl";
		private const string ImageLoadedKey = "imageLoaded";
		private const string BundleIdKey = "bundleId";
		
		/// <summary>
		/// ImageLoaded starts at 0; after construction, MarkImageStatus is the only thing that
		/// changes it.
		/// </summary>
		public Offer(string id, string version,
            string imageVersion, string imageUrl, 
            string top, string bottom, string rating, 
            string storeUrl, string bundleId)
        {
			Id = id;
            Version = version;
            ImageVersion = imageVersion;
            ImageUrl = imageUrl;
            Top = top;
            Bottom = bottom;
            Rating = rating;
            StoreUrl = storeUrl;
			BundleId = bundleId;
			ImageLoaded = 0;
        }
		
		public Offer(Dictionary<string, object> rawData)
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

        public string ImageVersion
        {
            get; private set;
        }

        public string ImageUrl
        {
            get; private set;
        }

        public string Top
        {
            get; private set;
        }

        public string Bottom
        {
            get; private set;
        }
		
		public string Rating
		{
			get; private set;
		}

        public string StoreUrl
        {
            get; private set;
        }

        public int ImageLoaded
        {
            get; private set;
        }

        public string BundleId
        {
            get; private set;
        }

        /// <summary>
        /// Replaces every field except Id and ImageLoaded, so an offer keeps its identity and image
        /// status across refreshes.
        /// </summary>
        public void Update(string version, string imageVersion, string imageUrl,
          string top, string bottom, string rating, string storeUrl, string bundleId)
        {
            Version = version;
            ImageVersion = imageVersion;
            ImageUrl = imageUrl;
            Top = top;
            Bottom = bottom;
			Rating = rating;
            StoreUrl = storeUrl;
			BundleId = bundleId;
        }
		
		public Dictionary<string, object> Serialize()
		{
			return SerializeImpl();
		}
		
		/// <summary>
		/// Maps true to 1 and false to 0, the integer form that SerializeImpl writes and ParseFrom
		/// reads back with int.Parse.
		/// </summary>
		public void MarkImageStatus(bool loaded)
		{
			ImageLoaded = loaded ? 1 : 0;
		}
		
		/// <summary>
		/// Every key must be present, or the indexer throws KeyNotFoundException. A null value
		/// throws on ToString, and imageLoaded must be text that int.Parse accepts, such as 1 or 0.
		/// </summary>
		private void ParseFrom(Dictionary<string, object> rawData)
        {
			Id = rawData[IdKey].ToString ();
            Version = rawData [VersionKey].ToString ();

            ImageVersion = rawData [ImageVersionKey].ToString ();
            ImageUrl = rawData [ImageUrlKey].ToString ();
            Top = rawData [TopKey].ToString ();
            Bottom = rawData [BottomKey].ToString ();
            Rating = rawData [RatingKey].ToString ();
            StoreUrl = rawData [StoreUrlKey].ToString ();
			BundleId = rawData [BundleIdKey].ToString ();

			ImageLoaded = int.Parse(rawData [ImageLoadedKey].ToString ());
        }
		
		/// <summary>
		/// ImageLoaded is written as an int while every other value is a string; ParseFrom handles
		/// both through ToString.
		/// </summary>
		private Dictionary<string, object> SerializeImpl()
        {
            Dictionary<string, object> serializedData = new Dictionary<string, object>();

            serializedData.Add(IdKey, Id);
            serializedData.Add(VersionKey, Version);

            serializedData.Add(ImageVersionKey, ImageVersion);
            serializedData.Add(ImageUrlKey, ImageUrl);
            serializedData.Add(TopKey, Top);
            serializedData.Add(BottomKey, Bottom);
			serializedData.Add(RatingKey, Rating);
            serializedData.Add(StoreUrlKey, StoreUrl);
			serializedData.Add(BundleIdKey, BundleId);

            serializedData.Add(ImageLoadedKey, ImageLoaded);

            return serializedData;

        }
	}
}
