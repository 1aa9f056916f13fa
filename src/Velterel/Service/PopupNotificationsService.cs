/*
 * Decides when to show cross-app offer popups, driven by static React calls that use the instance
 * stored by the constructor. Exit counters, a rotating list of app store URLs and two one-time
 * offer flags are kept in PlayerPrefs. Init loads them and must run before any React call. On the
 * first menu start, it reads the cycle dates from LocalNotificationsModel to show the offer whose
 * notification time has passed, advances the model's cycle, and asks LocalNotificationsService to
 * reschedule.
 */
using System.Collections.Generic;
using Com.Viperstudio.Utils;
using Velterel.Model;
using Velterel.View;
using UnityEngine;
using System.IO;
using PlayerPrefs = UnityEngine.PlayerPrefs;

namespace Velterel.Service {
	public class PopupNotificationsService : IPopupNotificationsService {
		public const string VideoExitsKey = "video_exits";
		public const string PianoExitsKey = "piano_exits";
		public const string AppCycleKey = "app_cycle";
		public const string AppCycleIndexKey = "app_cycle_index";

		public const string Offer1DayWasOpenedKey = "Offer1DayWasOpened";
		public const string Offer4DaysWasOpenedKey = "Offer4DaysWasOpened";

		private int _videoExits;
		private int _pianoExits;
		private int _appCycleIndex;

		private bool _offer1DayWasOpened;
		private bool _offer4DaysWasOpened;

		private List<string> _appCycle = new List<string>();

		public PopupNotificationsService() {
			Instance = this;
		}

		private static PopupNotificationsService Instance = null;

		#region Dependencies

		[Inject]
		public ILocalNotificationsService LocalNotificationsService { get; set; }

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModel { get; set; }

		[Inject]
		public IContentModel ContentModel { get; set; }

		#endregion

		public static void ReactOnSongVideoExit() {
			Instance.ReactOnSongVideoExitImpl();
		}

		public static void ReactOnPianoExit() {
			Instance.ReactOnPianoExitImpl();
		}

		public static void ReactOnOptionsExit() {
			Instance.ReactOnOptionsExitImpl();
		}

		public static void ReactOnFirstMenuStart() {
			Instance.ReactOnFirstMenuStartImpl();
		}

		public void Init() {
			_videoExits = PlayerPrefs.GetInt(VideoExitsKey, 0);
			_pianoExits = PlayerPrefs.GetInt(PianoExitsKey, 0);
			_appCycleIndex = PlayerPrefs.GetInt(AppCycleIndexKey, 0);

			_offer1DayWasOpened = PlayerPrefs.GetInt(Offer1DayWasOpenedKey, 0) == 1;
			_offer4DaysWasOpened = PlayerPrefs.GetInt(Offer4DaysWasOpenedKey, 0) == 1;

			LoadAppCycle();
		}

		/// <summary>
		/// Only the first match is removed. The index wraps to 0 if it now runs past the end, or
		/// drops by one if the removed entry came before it. For example, with [a, b, c] and index
		/// 1 (b), removing a leaves [b, c] with index 0, still b.
		/// </summary>
		public void RemoveUrlFromCycle(string url) {
			int index = _appCycle.FindIndex((a)=>a.Equals(url));
			if (index >= 0) {
				_appCycle.RemoveAt(index);

				if (_appCycleIndex > _appCycle.Count - 1) {
					_appCycleIndex = 0;
					PlayerPrefs.SetInt(AppCycleIndexKey, _appCycleIndex);
				} else if (_appCycleIndex > index) {
					_appCycleIndex = _appCycleIndex - 1;
					PlayerPrefs.SetInt(AppCycleIndexKey, _appCycleIndex);
				}
				SaveAppCycle();
			}
		}

		/// <summary>
		/// The saved value is a JSON array of strings; when nothing is saved, a default list of
		/// three store URLs is used.
		/// </summary>
		private void LoadAppCycle() {
			_appCycle.Clear();
			var savedString = PlayerPrefs.GetString(AppCycleKey, string.Empty);
			if (!string.IsNullOrEmpty(savedString)) {
				var savedList = Json.Deserialize(new StringReader(savedString)) as List<object>;
				for (int i = 0; i < savedList.Count; i++) {
					_appCycle.Add((string)savedList[i]);
				}
			} else {
				_appCycle.Add("https://play.google.com/store/apps/details?id=com.velterel.abct");
				_appCycle.Add("https://play.google.com/store/apps/details?id=com.velterel.learnnumbersforkids123");
				_appCycle.Add("https://play.google.com/store/apps/details?id=com.Velterel.KidsColoringWorld");
			}
		}

		/// <summary>
		/// Json.Serialize is given a List&lt;object&gt; copy of the strings.
		/// </summary>
		private void SaveAppCycle() {
			var appCycle = new List<object>();
			for (int i = 0; i < _appCycle.Count; i++) {
				appCycle.Add(_appCycle[i]);
			}

			var appCycleString = Json.Serialize(appCycle);
			PlayerPrefs.SetString(AppCycleKey, appCycleString);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The counter only grows, so the offer for the fixed URL can appear only on the very first
		/// exit. It also needs that URL to be unopened and an offer for it to exist.
		/// </summary>
		private void ReactOnSongVideoExitImpl() {
			PlayerPrefs.SetInt(VideoExitsKey, ++_videoExits);
			PlayerPrefs.Save();
			if (_videoExits == 1) {
				if (!ContentModel.IsUrlOpened("https://play.google.com/store/apps/details?id=com.velterel.abct")) {
					var abctOffer = ContentModel.GetOfferByUrl("https://play.google.com/store/apps/details?id=com.velterel.abct");
					if (abctOffer != null) {
						PopupSystem.Instance.Show(PopupType.CrossAppOffer, abctOffer, null,true);
					}
				}
			}
		}

		private void ReactOnPianoExitImpl() {
			PlayerPrefs.SetInt(PianoExitsKey, ++_pianoExits);
			PlayerPrefs.Save();
			// Every third exit (3, 6, 9, ...) shows the next app in the cycle. The index advances
			// and is saved even when no offer exists for that URL; with 3 URLs, index 2 wraps to
			// 0.
			if (_pianoExits % 3 == 0 && _appCycle.Count > 0) {
				var urlToOpen = _appCycle [_appCycleIndex];
				_appCycleIndex = _appCycleIndex < _appCycle.Count - 1 ? _appCycleIndex + 1 : 0;
				PlayerPrefs.SetInt(AppCycleIndexKey, _appCycleIndex);
				PlayerPrefs.Save();

				var offer = ContentModel.GetOfferByUrl(urlToOpen);
				if (offer != null) {
					PopupSystem.Instance.Show(PopupType.CrossAppOffer, offer, null,true);
				}
			}
		}

		/// <summary>
		/// Shows the popup with no offer data while a fixed page URL has not been opened.
		/// </summary>
		private void ReactOnOptionsExitImpl() {
			if (!ContentModel.IsUrlOpened("http://www.facebook.com/velterelgames")) {
				PopupSystem.Instance.Show(PopupType.CrossAppOffer, null, null,true);
			}
		}

		private void ReactOnFirstMenuStartImpl() {
			// On the first entry there are no past cycle dates to check, so the dates are set up
			// and the cycle is scheduled.
			if (LocalNotificationsModel.AppEnteredTimes == 1) {
				LocalNotificationsModel.UpdateCycleOffersDates();
				LocalNotificationsService.ReSendCycles();
			} else if (LocalNotificationsModel.CycleUrls.Count > 0) {
				// Dates are stored as year plus day of year. Day N becomes N - 1 days after
				// January 1, at 11:00 for Saturday and 18:00 for the others.
				var nextSaturdayOffer = new System.DateTime(LocalNotificationsModel.NextSaturdayOfferYear, 1, 1, 11, 0, 0).AddDays(LocalNotificationsModel.NextSaturdayOfferDay - 1);
				var next7DaysOffer = new System.DateTime(LocalNotificationsModel.Next7DaysOfferYear, 1, 1, 18, 0, 0).AddDays(LocalNotificationsModel.Next7DaysOfferDay - 1);
				var nextWednesdayOffer = new System.DateTime(LocalNotificationsModel.NextWednesdayOfferYear, 1, 1, 18, 0, 0).AddDays(LocalNotificationsModel.NextWednesdayOfferDay - 1);

				var dateTimeList = new List<Velterel.Model.LocalNotificationsModel.NotificationAndDateTime>();
				dateTimeList.Add(new Velterel.Model.LocalNotificationsModel.NotificationAndDateTime("OfferingEverySaturday", nextSaturdayOffer));
				dateTimeList.Add(new Velterel.Model.LocalNotificationsModel.NotificationAndDateTime("OfferingEveryWednesday", nextWednesdayOffer));
				if (LocalNotificationsModel.NeedToSendOffering7Days) {
					dateTimeList.Add(new Velterel.Model.LocalNotificationsModel.NotificationAndDateTime("Offering7Days", next7DaysOffer));
				}
				// Sorted the same way LocalNotificationsService sorts its cycle, so position i
				// here matches the notification that carried message CycleIndex + i.
				dateTimeList.Sort(Velterel.Model.LocalNotificationsModel.NotificationAndDateTime.Compare);

				var currentTime = System.DateTime.Now;
				int index = -1;
				// Scanning from the latest date down finds the last date already passed; index
				// stays -1 if none has.
				for (int i = dateTimeList.Count - 1; i >= 0 ; i--) {
					if (currentTime >= dateTimeList[i].DateTime) {
						index = i;
						break;
					}
				}

				if (index >= 0) {
					// For example, with 3 URLs, CycleIndex 1 and the first two dates passed, index
					// is 1 and URL 2 is shown. CycleIndex then becomes 0 before the dates and
					// notifications are renewed.
					int cycleIndexToDisplay = (LocalNotificationsModel.CycleIndex + index) % LocalNotificationsModel.CycleUrls.Count;
					var offer = ContentModel.GetOfferByUrl(LocalNotificationsModel.CycleUrls[cycleIndexToDisplay]);
					if (offer != null) {
						PopupSystem.Instance.Show(PopupType.CrossAppOffer, offer, null, true);
					}
					LocalNotificationsModel.CycleIndex = (cycleIndexToDisplay + 1) % LocalNotificationsModel.CycleUrls.Count;
					LocalNotificationsModel.UpdateCycleOffersDates();
					LocalNotificationsModel.Save();
					LocalNotificationsService.ReSendCycles();
				} else if (!ContentModel.IsUrlOpened("https://play.google.com/store/apps/details?id=com.velterel.abct")) {
					var abctOffer = ContentModel.GetOfferByUrl("https://play.google.com/store/apps/details?id=com.velterel.abct");
					if (abctOffer != null) {
						// Once past the 4-day time, the 1-day branch is not reached, even if the
						// 4-day popup was already shown.
						if (currentTime > LocalNotificationsModel.GetNotificationDate("Offering4Days")) {
							if (!_offer4DaysWasOpened) {
								PopupSystem.Instance.Show(PopupType.CrossAppOffer, abctOffer, null, true);
								_offer4DaysWasOpened = true;
								PlayerPrefs.SetInt(Offer4DaysWasOpenedKey, 1);
								PlayerPrefs.Save();
							}
						} else if (currentTime > LocalNotificationsModel.GetNotificationDate("Offering1Day") && !_offer1DayWasOpened) {
							PopupSystem.Instance.Show(PopupType.CrossAppOffer, abctOffer, null, true);
							_offer1DayWasOpened = true;
							PlayerPrefs.SetInt(Offer1DayWasOpenedKey, 1);
							PlayerPrefs.Save();
						}
					}
				}
			}
		}
	}
}
