/*
 * Persists local notification state: app entry count, retention and offer flags, next offer day
 * and year pairs, a message, URL and banner cycle with its index, and active notifications looked
 * up by type.
 */
using System.Collections.Generic;

namespace Velterel.Model
{
	public interface ILocalNotificationsModel
	{
		int AppEnteredTimes { get; }
		bool NeedToSendRetensions { get; }
		bool NeedToSendOffering7Days { get; }

		int NextSaturdayOfferDay { get; }
		int NextSaturdayOfferYear { get; }
		int Next7DaysOfferDay { get; }
		int Next7DaysOfferYear { get; }
		int NextWednesdayOfferDay { get; }
		int NextWednesdayOfferYear { get; }

		List<string> CycleMessages { get; }
		List<string> CycleUrls { get; }
		List<string> CycleBanners { get; }
		int CycleIndex { get; set; }

		void Load ();
		void Save ();
		void AddActiveNotification (LocalNotificationImplementation notification);
		void RemoveNotification (LocalNotificationImplementation notification);
		LocalNotificationImplementation GetActiveNotification (string notificationType);
		void MarkRetentionsAsSent ();
		System.DateTime GetNotificationDate (string notificationKey);
		void UpdateCycleOffersDates ();
	}
}
