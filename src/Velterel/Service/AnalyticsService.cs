/*
 * Keeps start times and the current location in static state shared by every instance and all
 * static callers; Init clears the timers and sets the location to the game cover. A location is
 * timed from its Started handler to its Closed handler.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Velterel.Service {
	// Events and the time spent in each location go to the log.
	public class AnalyticsService : IAnalyticsService {
		public enum Location {
			GameCover,
			Home,
			Opportunities,
			Video,
			Collectibles,
			Offers,
			AboutUs,
			Settings
		}

		public static Location CurrentLocation { get; set; }

		private static Dictionary<Location, float> _startTimes = new Dictionary<Location, float>();

		public void Init() {
			_startTimes.Clear();
			CurrentLocation = Location.GameCover;
			Debug.Log("Analytics: session started");
		}

		/// <summary>
		/// Empty parameter or value parts are left out: Log("Tap", "Home") writes "Analytics: Tap |
		/// Home".
		/// </summary>
		public static void Log(string eventName, string parameter, string value = "") {
			string text = "Analytics: " + eventName;
			if (!string.IsNullOrEmpty(parameter)) {
				text += " | " + parameter;
			}
			if (!string.IsNullOrEmpty(value)) {
				text += " | " + value;
			}
			Debug.Log(text);
		}

		public static void HandleHomeStarted() {
			Started(Location.Home);
		}

		public static void HandleHomeClosed() {
			Closed(Location.Home);
		}

		public static void HandleOpportunitiesStarted() {
			Started(Location.Opportunities);
		}

		public static void HandleOpportunitiesClosed() {
			Closed(Location.Opportunities);
		}

		public static void HandleCollectiblesStarted() {
			Started(Location.Collectibles);
		}

		public static void HandleCollectiblesClosed() {
			Closed(Location.Collectibles);
		}

		public static void HandleOffersStarted() {
			Started(Location.Offers);
		}

		public static void HandleOffersClosed() {
			Closed(Location.Offers);
		}

		/// <summary>
		/// Time.time counts seconds since the game started; starting an open location again
		/// overwrites and loses the earlier start.
		/// </summary>
		private static void Started(Location location) {
			_startTimes[location] = Time.time;
		}

		// A location closed twice (e.g. by a popup, then by its screen's end) is timed once.
		private static void Closed(Location location) {
			float startTime;
			if (_startTimes.TryGetValue(location, out startTime)) {
				_startTimes.Remove(location);
				// Example: started at 12.0 s and closed at 47.5 s logs "HomeTimeSpent | 35.5 s";
				// the invariant culture keeps a dot as the decimal separator.
				Log(location + "TimeSpent", (Time.time - startTime).ToString("0.0", CultureInfo.InvariantCulture) + " s");
			}
		}
	}
}
