/*
 * Schedules Android local notifications: a one-time set of retention reminders, offer reminders
 * tied to in-app events, and a rotating cycle of offer notifications whose messages and banners
 * come from the model's cycle lists. Rescheduling is a chain of steps, each started 0.5 s after
 * the last through DelayCallManager, that cancels the existing cycle notifications one by one and
 * then sends new ones. Every send records the platform ID under a key in the model and saves it,
 * which is how later cancellations find it. The static entry points use the instance stored by the
 * constructor, so one must be constructed first.
 */
using System;
using System.Collections.Generic;
using Velterel.Model;

namespace Velterel.Service {
	public class LocalNotificationsService : ILocalNotificationsService {
		#region constants

		private const string GroupKey = "123";
		private const string SmallIcon = "small_icon";
		private const string LargeIcon = "large_icon";
		private const string Banner = "banner_";

		private const string xxhdpiSuffix = "_xxhdpi";
		private const string xhdpiSuffix = "_xhdpi";
		private const string hdpiSuffix = "_hdpi";
		private const string mdpiSuffix = "_mdpi";
		private const string ldpiSuffix = "_ldpi";

		#endregion

		/// <summary>
		/// Set by the constructor; the static React methods call through it.
		/// </summary>
		private static LocalNotificationsService Instance;

		/// <summary>
		/// Cycle keys with their dates, sorted earliest first. Built by ReSendCyclesImpl and read
		/// by the send steps that run seconds later in the same chain.
		/// </summary>
		private List<Velterel.Model.LocalNotificationsModel.NotificationAndDateTime> _cycleNotifications;

		public LocalNotificationsService() {
			Instance = this;
		}

		#region Dependencies

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModel { get; set; }

		#endregion

		public static void ReactOnABCSongVideoEnter() {
			Instance.ReactOnABCSongVideoEnterImpl();
		}

		public static void ReactOnAppOpened2Times() {
			Instance.ReactOnAppOpened2TimesImpl();
		}

		public void Init() {
		}

		/// <summary>
		/// The retention set is sent only while the model says it is needed and is then marked
		/// sent, so repeated calls do not duplicate it; cycles are rescheduled every time.
		/// </summary>
		public void SendRetentions() {
			if (LocalNotificationsModel.NeedToSendRetensions) {
				SendRetentionNotifications();
				LocalNotificationsModel.MarkRetentionsAsSent();
			}

			LocalNotificationsModel.Save();
			ReSendCycles();
		}

		public void ReSendCycles() {
			ReSendCyclesImpl();
		}

		/// <summary>
		/// A match on the fixed store URL cancels the 1-day and 4-day offers. If the URL is in the
		/// cycle, its entries are removed and the model recomputes dates. The cycle is then resent
		/// 1.5 s later, after the 0.5 s cancel step above has had time to run.
		/// </summary>
		public void RemoveUrlFrom(string url) {
			if (url.Equals("https://play.google.com/store/apps/details?id=com.velterel.abct")) {
				CancelOffering1and4Days();
			}
		
			if (LocalNotificationsModel.CycleUrls.Contains(url)) {
				UpdateModelCycle(url);
				LocalNotificationsModel.UpdateCycleOffersDates();
				LocalNotificationsModel.Save();
				DelayCallManager.Instance.DelayMethodCall(ReSendCyclesImpl, 1.5f);
			}
		}

		private string GetAppTitle() {
			// Both Spanish variants share one title; any other language gets the English title.
			if (LocalizationModel.CurrentLanguage == LocalizationLanguage.Spanish || LocalizationModel.CurrentLanguage == LocalizationLanguage.SpanishLatam) {
				return "Canción del ABC";
			}

			if (LocalizationModel.CurrentLanguage == LocalizationLanguage.Portuguese) {
				return "Música do ABC";
			}

			if (LocalizationModel.CurrentLanguage == LocalizationLanguage.Italian) {
				return "Canzone dell’ABC";
			}
			
			if (LocalizationModel.CurrentLanguage == LocalizationLanguage.German) {
				return "ABC-Lied";
			}
			
			if (LocalizationModel.CurrentLanguage == LocalizationLanguage.French) {
				return "Chanson ABC";
			}

			return "ABC Song";
		}

		/// <summary>
		/// Removes the first and last occurrence of the URL from the three parallel cycle lists and
		/// shifts CycleIndex to keep pointing at the same entry. With urls [a, b, a, c], removing a
		/// gives index 0 and indexLast 2. After RemoveAt(0) the list is [b, a, c], so the second a
		/// is now at 1, hence indexLast - 1.
		/// </summary>
		private void UpdateModelCycle(string url) {
			int index = LocalNotificationsModel.CycleUrls.FindIndex(s=>s.Equals(url));
			int indexLast = LocalNotificationsModel.CycleUrls.FindLastIndex(s=>s.Equals(url));
		
			LocalNotificationsModel.CycleUrls.RemoveAt(index);
			LocalNotificationsModel.CycleUrls.RemoveAt(indexLast - 1);

			LocalNotificationsModel.CycleMessages.RemoveAt(index);
			LocalNotificationsModel.CycleMessages.RemoveAt(indexLast - 1);
		
			LocalNotificationsModel.CycleBanners.RemoveAt(index);
			LocalNotificationsModel.CycleBanners.RemoveAt(indexLast - 1);

			// Continuing the example, a CycleIndex of 3 (c) lies past both removed entries and
			// drops by 2 to 1, still c in [b, c]; a value of 1 or 2 would drop by 1.
			int cycleIndex = LocalNotificationsModel.CycleIndex;
			if (cycleIndex > indexLast) {
				cycleIndex -= 2;
			} else if (cycleIndex > index) {
				cycleIndex--;
			}

			// Math.Max keeps the modulo from dividing by zero once the lists are empty, leaving
			// CycleIndex at 0.
			LocalNotificationsModel.CycleIndex = cycleIndex % Math.Max(1, LocalNotificationsModel.CycleUrls.Count);
		}

		/// <summary>
		/// Starts the reschedule chain: Saturday is cancelled now, then 7-day, Wednesday and the
		/// new sends follow, each 0.5 s apart.
		/// </summary>
		private void ReSendCyclesImpl() {
			_cycleNotifications = new List<Velterel.Model.LocalNotificationsModel.NotificationAndDateTime> {
				new Velterel.Model.LocalNotificationsModel.NotificationAndDateTime("OfferingEverySaturday", LocalNotificationsModel.GetNotificationDate("OfferingEverySaturday")),
				new Velterel.Model.LocalNotificationsModel.NotificationAndDateTime("OfferingEveryWednesday", LocalNotificationsModel.GetNotificationDate("OfferingEveryWednesday"))
			};

			if (LocalNotificationsModel.NeedToSendOffering7Days) {
				_cycleNotifications.Add(new Velterel.Model.LocalNotificationsModel.NotificationAndDateTime("Offering7Days", LocalNotificationsModel.GetNotificationDate("Offering7Days")));
			}

			// After sorting, the earliest date gets the message at CycleIndex, the next the one at
			// CycleIndex + 1, and so on. PopupNotificationsService relies on the same order to
			// pick which offer to show.
			_cycleNotifications.Sort(Velterel.Model.LocalNotificationsModel.NotificationAndDateTime.Compare);

			var offeringEverySaturdayNotification = LocalNotificationsModel.GetActiveNotification("OfferingEverySaturday");
			if (offeringEverySaturdayNotification != null) {
				CancelNotification(offeringEverySaturdayNotification);
			}

			DelayCallManager.Instance.DelayMethodCall(CancelOffering7Days, 0.5f);
		}

		private void CancelOffering1and4Days() {
			var offering1DayNotification = LocalNotificationsModel.GetActiveNotification("Offering1Day");
			if (offering1DayNotification != null) {
				CancelNotification(offering1DayNotification);
			}
			DelayCallManager.Instance.DelayMethodCall(CancelOffering4Days, 0.5f);
		}

		private void CancelOffering4Days() {
			var offering4DaysNotification = LocalNotificationsModel.GetActiveNotification("Offering4Days");
			if (offering4DaysNotification != null) {
				CancelNotification(offering4DaysNotification);
			}
		}

		private void CancelOffering7Days() {
			var offering7DayNotification = LocalNotificationsModel.GetActiveNotification("Offering7Days");
			if (offering7DayNotification != null) {
				CancelNotification(offering7DayNotification);
			}
			DelayCallManager.Instance.DelayMethodCall(CancelOfferingEveryWednesday, 0.5f);
		}

		private void CancelOfferingEveryWednesday() {
			var offeringEveryWednesdayNotification = LocalNotificationsModel.GetActiveNotification("OfferingEveryWednesday");
			if (offeringEveryWednesdayNotification != null) {
				CancelNotification(offeringEveryWednesdayNotification);
			}
			// With no cycle messages nothing new is sent, since the send steps index into those
			// lists.
			if (LocalNotificationsModel.CycleMessages.Count > 0) {
				DelayCallManager.Instance.DelayMethodCall(SendFirstCycle, 0.5f);
			}
		}
		
		/// <summary>
		/// Reads CycleIndex without a modulo, so it relies on CycleIndex being below the list
		/// length, as UpdateModelCycle and the popup service keep it.
		/// </summary>
		private void SendFirstCycle() {
			ProcessNotification(_cycleNotifications[0].DateTime,
				LocalNotificationsModel.CycleMessages[LocalNotificationsModel.CycleIndex],
				_cycleNotifications[0].Key,
				LocalNotificationsModel.CycleBanners[LocalNotificationsModel.CycleIndex]);	
			DelayCallManager.Instance.DelayMethodCall(SendSecondCycle, 0.5f);
		}
		
		private void SendSecondCycle() {
			// The offsets wrap by the message count, so with 3 messages and CycleIndex 2 the three
			// sends use messages 2, 0 and 1. Banners are indexed by the same value, so the banner
			// list must be at least as long as the message list.
			ProcessNotification(_cycleNotifications[1].DateTime,
				LocalNotificationsModel.CycleMessages[(LocalNotificationsModel.CycleIndex + 1) % LocalNotificationsModel.CycleMessages.Count],
				_cycleNotifications[1].Key,
				LocalNotificationsModel.CycleBanners[(LocalNotificationsModel.CycleIndex + 1) % LocalNotificationsModel.CycleMessages.Count]);
			// The third send happens only when Offering7Days was added to the list.
			if (_cycleNotifications.Count == 3) {
				DelayCallManager.Instance.DelayMethodCall(SendThirdCycle, 0.5f);
			}
		}
		
		private void SendThirdCycle() {
			ProcessNotification(_cycleNotifications[2].DateTime,
				LocalNotificationsModel.CycleMessages[(LocalNotificationsModel.CycleIndex + 2) % LocalNotificationsModel.CycleMessages.Count],
				_cycleNotifications[2].Key,
				LocalNotificationsModel.CycleBanners[(LocalNotificationsModel.CycleIndex + 2) % LocalNotificationsModel.CycleMessages.Count]);
		}

		private void SendRetentionNotifications() {
			// The texts are passed as localization keys; ProcessNotification looks them up before
			// sending.
			ProcessNotification(LocalNotificationsModel.GetNotificationDate("Retension1Day"), "♪♫ Sing the ABC song with us! ♪♫ ", "Retension1Day");
			ProcessNotification(LocalNotificationsModel.GetNotificationDate("Retension2Days"), "Practice the ABC song today!", "Retension2Days");
			ProcessNotification(LocalNotificationsModel.GetNotificationDate("Retension4Days"), "♪♫ A, B, C, D... keep singing the ABC song now! ♪♫ ", "Retension4Days");
		}

		/// <summary>
		/// Replaces the 1-day retention reminder with the 1-day offer, 0.5 s after the cancel.
		/// </summary>
		private void ReactOnABCSongVideoEnterImpl() {
			var retention1DayNotification = LocalNotificationsModel.GetActiveNotification("Retension1Day");
			if (retention1DayNotification != null) {
				CancelNotification(retention1DayNotification);
			}
			DelayCallManager.Instance.DelayMethodCall(SendOffer1DayNotification, 0.5f);
		}

		private void SendOffer1DayNotification() {
			ProcessNotification(LocalNotificationsModel.GetNotificationDate("Offering1Day"), "Download ABC Toyland and have fun learning the alphabet!", "Offering1Day", "banner_abct");
		}

		/// <summary>
		/// Replaces the 4-day retention reminder with the 4-day offer, 0.5 s after the cancel.
		/// </summary>
		private void ReactOnAppOpened2TimesImpl() {
			var retention4DaysNotification = LocalNotificationsModel.GetActiveNotification("Retension4Days");
			if (retention4DaysNotification != null) {
				CancelNotification(retention4DaysNotification);
			}
			DelayCallManager.Instance.DelayMethodCall(SendOffer4DaysNotification, 0.5f);
		}

		private void SendOffer4DaysNotification() {
			ProcessNotification(LocalNotificationsModel.GetNotificationDate("Offering4Days"),
				"Take the opportunity to download ABC Toyland and learn while playing today!", "Offering4Days", "banner_abct");
		}

		#region Protected

		private void ProcessNotification(DateTime notificationDate, string messageKey, string notificationKey, string banner = "banner") {
			var message = LocalizationModel.GetStringFor(messageKey);
			// Turns each doubled percent sign in the localized text into a single one.
			message = message.Replace("%%", "%");
			Send(notificationDate, message, notificationKey, banner);
		}

		private void Send(DateTime time, string message, string extraData, string banner = "banner") {
			ProfilerUtils.Log("Notification | " + time + " | " + message + " | " + extraData);
			SendAndroidNotification(time, message, extraData, banner);
		}

		/// <summary>
		/// The model stores IDs as strings, so the ID is converted back to the int the manager
		/// issued.
		/// </summary>
		private void CancelNotification(LocalNotificationImplementation notification) {
			LocalNotificationManager.Instance.CancelNotification(Convert.ToInt32(notification.ID));
			LocalNotificationsModel.RemoveNotification(notification);
		}

		private void SendAndroidNotification(DateTime notificationTime, string message, string extraData, string banner = "banner") {
			// The manager is given a delay (the target time minus now) rather than an absolute
			// time.
			int notificationId = LocalNotificationManager.Instance.CreateNotification(GetAppTitle(), message, notificationTime - DateTime.Now, banner);

			ProfilerUtils.Log("SendAndroidNotification. ID: " + notificationId);
			// The key stored as extra data is what GetActiveNotification looks up when this
			// notification has to be cancelled.
			LocalNotificationsModel.AddActiveNotification(new LocalNotificationImplementation(notificationId.ToString(), extraData));
			LocalNotificationsModel.Save();
		}

		#endregion
	}
}
