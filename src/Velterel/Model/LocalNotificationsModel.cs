/*
 * Stores in PlayerPrefs the state used to schedule local notifications: install date, launch and
 * song-video counters, the retention flag, next dates for three recurring offers, active
 * notifications, and the rotating offer messages, URLs and banners. Load must run before the other
 * interface members, because it builds the lists, counts the current launch and reads the install
 * date that date calculations start from. GetNotificationDate turns a notification key into a send
 * time measured from the install day. UpdateCycleOffersDates stores the three recurring offer
 * dates from it. Save writes everything back and records the install date only on the first
 * launch.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using Com.Viperstudio.Utils;
using System;

namespace Velterel.Model
{
	public class LocalNotificationsModel : ILocalNotificationsModel
	{
		#region Text_data
		// Please DO NOT translate texts!
		public const string Retension1Day = "Retension1Day";
		public const string Retension2Days = "Retension2Days";
		public const string Retension4Days = "Retension4Days";
		public const string Offering1Day = "Offering1Day";
		public const string Offering4Days = "Offering4Days";
		public const string OfferingEverySaturday = "OfferingEverySaturday";
		public const string Offering7Days = "Offering7Days";
		public const string OfferingEveryWednesday = "OfferingEveryWednesday";
		
		/// <summary>
		/// These three arrays run in parallel, so the same index gives one offer's message, URL and
		/// banner; Load copies them into the cycle lists only when nothing has been saved yet.
		/// </summary>
		public static string[] OfferingCycleMessages = new string[]
		{
			"Hey! What are you waiting for to learn the alphabet?",
			"Download 123 Awesome Park and learn the numbers with Lio!",
			"Tap to download Kids Coloring World and get ready for non-stop coloring",
			"Download ABC Toyland and play with the letters of the alphabet for hours!",
			"Tap to download 123 Awesome Park: learn the numbers while having fun!",
			"Hey, you! Download Kids Coloring World and color with me"
		};
		
		public static string[] OfferingCycleUrls = new string[]
		{
			"https://play.google.com/store/apps/details?id=com.velterel.abct",
			"https://play.google.com/store/apps/details?id=com.velterel.learnnumbersforkids123",
			"https://play.google.com/store/apps/details?id=com.Velterel.KidsColoringWorld",
			"https://play.google.com/store/apps/details?id=com.velterel.abct",
			"https://play.google.com/store/apps/details?id=com.velterel.learnnumbersforkids123",
			"https://play.google.com/store/apps/details?id=com.Velterel.KidsColoringWorld"
		};
		
		public static string[] OfferingCycleBanners = new string[]
		{
			"banner_abct",
			"banner_123",
			"banner_kcw",
			"banner_abct",
			"banner_123",
			"banner_kcw"
		};
		
		public const string Retension1DayMessage =  "♪♫ Sing the ABC song with us! ♪♫ ";
		public const string Retension2DaysMessage = "Practice the ABC song today!";
		public const string Retension4DaysMessage = "♪♫ A, B, C, D... keep singing the ABC song now! ♪♫ ";
		public const string Offering1DayMessage = "Download ABC Toyland and have fun learning the alphabet!";
		public const string Offering4DaysMessage = "Take the opportunity to download ABC Toyland and learn while playing today!";
		#endregion
		
		/// <summary>
		/// InstallDay is a DayOfYear value (1 to 366) and is read together with InstallYear.
		/// </summary>
		public int InstallDay { get; private set; }
		public int InstallYear { get; private set; }
		
		/// <summary>
		/// Each next-offer date is kept as a day-of-year plus year pair; the time of day is not
		/// stored.
		/// </summary>
		public int NextSaturdayOfferDay { get; private set; }
		public int NextSaturdayOfferYear { get; private set; }
		
		public int Next7DaysOfferDay { get; private set; }
		public int Next7DaysOfferYear { get; private set; }
		
		public int NextWednesdayOfferDay { get; private set; }
		public int NextWednesdayOfferYear { get; private set; }
		
		/// <summary>
		/// Counts launches including the current one, because Load adds one to the saved value.
		/// </summary>
		public int AppEnteredTimes { get; private set; }
		public int ABCSongVideoTimes { get; set; }
		
		public bool NeedToSendRetensions { get { return !_retensionsWereSent; } }
		public bool NeedToSendOffering7Days { get; private set; }
		
		/// <summary>
		/// The three cycle lists come from saved JSON or from the default arrays; the number of
		/// messages also decides how long the Wednesday offer is postponed.
		/// </summary>
		public List<string> CycleMessages { get; private set; }
		public List<string> CycleUrls { get; private set; }
		public List<string> CycleBanners { get; private set; }
		/// <summary>
		/// CycleIndex is only read and saved here; callers set it.
		/// </summary>
		public int CycleIndex { get; set; }
		
		#region ILocalNotificationsModel
		
		void ILocalNotificationsModel.Load ()
		{
			// When no install date is saved yet, today is used, and Save writes it on the first
			// launch.
			InstallDay = PlayerPrefs.GetInt (InstallDayKey, System.DateTime.Now.DayOfYear);
			InstallYear = PlayerPrefs.GetInt (InstallYearKey, System.DateTime.Now.Year);
			
			NextSaturdayOfferDay = PlayerPrefs.GetInt (NextSaturdayOfferDayKey, 1);
			// Until values have been saved, the offer dates default to day 1 of year 9999.
			NextSaturdayOfferYear = PlayerPrefs.GetInt (NextSaturdayOfferYearKey, 9999);
			
			Next7DaysOfferDay = PlayerPrefs.GetInt (Next7DaysOfferDayKey, 1);
			Next7DaysOfferYear = PlayerPrefs.GetInt (Next7DaysOfferYearKey, 9999);
			
			NextWednesdayOfferDay = PlayerPrefs.GetInt (NextWednesdayOfferDayKey, 1);
			NextWednesdayOfferYear = PlayerPrefs.GetInt (NextWednesdayOfferYearKey, 9999);
			

			// The midweek test only matters on the first Load with no saved value: launching
			// Tuesday to Thursday turns the 7-day offer on. After that the saved value is used.
			bool isMidweek = System.DateTime.Now.DayOfWeek == DayOfWeek.Tuesday || System.DateTime.Now.DayOfWeek == DayOfWeek.Wednesday || System.DateTime.Now.DayOfWeek == DayOfWeek.Thursday;
			_retensionsWereSent = PlayerPrefs.GetInt(RetensionsSendedKey, 0) == 1;
			NeedToSendOffering7Days = PlayerPrefs.GetInt(NeedSendOffering7DaysKey, isMidweek ? 1 : 0) == 1;
			AppEnteredTimes = PlayerPrefs.GetInt (AppEnteredTimesKey, 0);
			// The incremented count is what Save compares with 1 to tell a first launch apart.
			AppEnteredTimes = AppEnteredTimes + 1;
			ABCSongVideoTimes = PlayerPrefs.GetInt (ABCSongVideoTimesKey, 0);
			CycleIndex = PlayerPrefs.GetInt(CycleIndexKey, 0);
			
			// Each loader rebuilds its list from scratch, so calling Load again discards any
			// changes not yet saved.
			LoadActiveNotificationsData ();
			LoadCycleMessages();
			LoadCycleUrls();
			LoadCycleBanners ();
		}
		
		void ILocalNotificationsModel.AddActiveNotification (LocalNotificationImplementation notification)
		{
			// No duplicate check is made, so the same notification can be added twice.
			_activeNotifications.Add (notification);
		}
		
		void ILocalNotificationsModel.RemoveNotification (LocalNotificationImplementation notification)
		{
			// Matches by reference, because LocalNotificationImplementation defines no equality;
			// only the first matching entry is removed, and a different instance with the same ID
			// and description stays.
			for (int i = 0; i < _activeNotifications.Count; i++) 
			{
				if (_activeNotifications [i] == notification) 
				{
					_activeNotifications.RemoveAt (i);
					break;
				}
			}
		}
		
		/// <summary>
		/// Returns the first entry whose Description equals the given type, or null if none
		/// matches.
		/// </summary>
		LocalNotificationImplementation ILocalNotificationsModel.GetActiveNotification (string notificationType)
		{
			for (int i = 0; i < _activeNotifications.Count; i++) 
			{
				if (_activeNotifications [i].Description == notificationType ) 
				{
					return _activeNotifications [i];
				}
			}
			return null;
		}
		
		void ILocalNotificationsModel.MarkRetentionsAsSent ()
		{
			// The flag stays in memory until Save writes it as 1.
			_retensionsWereSent = true;
		}
		
		void ILocalNotificationsModel.Save ()
		{
			ProfilerUtils.Log("LocalNotificationsModel.Save");
			// Each notification is stored as its "ID_Description" string inside a JSON array, the
			// form LoadActiveNotificationsData splits again.
			List<string> notifications_save = new List<string>();
			foreach (var item in _activeNotifications)
			{
				notifications_save.Add(item.ToString());
			}
			PlayerPrefs.SetString (ActiveNotificationsKey, Json.Serialize(notifications_save));
			PlayerPrefs.SetString(CycleMessagesKey, Json.Serialize(CycleMessages));
			PlayerPrefs.SetString(CycleUrlsKey, Json.Serialize(CycleUrls));
			PlayerPrefs.SetString(CycleBannersKey, Json.Serialize(CycleBanners));
			
			// Only on the first launch is the install date written, so later saves keep the
			// original day.
			if (AppEnteredTimes == 1)
			{
				PlayerPrefs.SetInt (InstallDayKey, System.DateTime.Now.DayOfYear);
				PlayerPrefs.SetInt (InstallYearKey, System.DateTime.Now.Year);
				
			}
			PlayerPrefs.SetInt (AppEnteredTimesKey, AppEnteredTimes);
			PlayerPrefs.SetInt (ABCSongVideoTimesKey, ABCSongVideoTimes);
			PlayerPrefs.SetInt (CycleIndexKey, CycleIndex);
			PlayerPrefs.SetInt (RetensionsSendedKey, _retensionsWereSent ? 1 : 0);
			PlayerPrefs.SetInt (NeedSendOffering7DaysKey, NeedToSendOffering7Days ? 1 : 0);
			
			PlayerPrefs.SetInt (NextSaturdayOfferDayKey, NextSaturdayOfferDay);
			PlayerPrefs.SetInt (NextSaturdayOfferYearKey, NextSaturdayOfferYear);
			
			PlayerPrefs.SetInt (Next7DaysOfferDayKey, Next7DaysOfferDay);
			PlayerPrefs.SetInt (Next7DaysOfferYearKey, Next7DaysOfferYear);
			
			PlayerPrefs.SetInt (NextWednesdayOfferDayKey, NextWednesdayOfferDay);
			PlayerPrefs.SetInt (NextWednesdayOfferYearKey, NextWednesdayOfferYear);
			
			PlayerPrefs.Save ();
		}
		
		System.DateTime ILocalNotificationsModel.GetNotificationDate (string notificationKey)
		{
			// Both bases are the install day: dateToSend at 18:00 and defSendDate at 11:00. For
			// example, InstallDay 10 gives January 1 plus 9 days, the tenth day of InstallYear.
			System.DateTime dateToSend = new System.DateTime(InstallYear , 1, 1, 18, 0, 0).AddDays(InstallDay - 1);
			System.DateTime defSendDate = new System.DateTime(InstallYear , 1, 1, 11, 0, 0).AddDays(InstallDay - 1);
			
			if (notificationKey.Equals(Offering1Day) || notificationKey.Equals(Retension1Day))
			{
				// One-day and four-day keys share offsets, so the offer and the retention of the
				// same length fall at the same 18:00.
				return dateToSend.AddDays(1);
			} 
			else if (notificationKey.Equals(Retension2Days)) 
			{
				return dateToSend.AddDays(2);
			} 
			else if (notificationKey.Equals(Offering4Days) || notificationKey.Equals(Retension4Days))
			{
				return dateToSend.AddDays(4);
			} 
			else if (notificationKey.Equals(OfferingEverySaturday))
			{
				// The Saturday offer cannot start before 5 days after install at 11:00. The later
				// of that and now is passed to DateUtil.FutureDay with Saturday and hour 11.
				System.DateTime dateStart = defSendDate.AddDays(5);
				return DateUtil.FutureDay(DateUtil.Max(System.DateTime.Now, dateStart), DayOfWeek.Saturday, 11);
			} 
			else if (notificationKey.Equals(Offering7Days))
			{
				System.DateTime now = System.DateTime.Now;
				System.DateTime nowAtD18 = new System.DateTime(now.Year, now.Month, now.Day, 18, 0, 0);
				// Keeps the offer on 7-day steps counted from install at 18:00. If now is 10 days
				// after install, 10 % 7 = 3, offset is 4 and the result is day 14. When the gap is
				// exactly 7, the offset is a full 7 days, not zero.
				int offset = 7 - ((nowAtD18 - dateToSend).Days % 7);
				
				
				return nowAtD18.AddDays(offset);
			} 
			else if (notificationKey.Equals(OfferingEveryWednesday))
			{
				System.DateTime afterSaturdayOffer = DateUtil.FutureDay(dateToSend.AddDays(5), DayOfWeek.Saturday, 18);
				// Six or more cycle messages postpone by 14 days, four or five by 7, and fewer by
				// none. The six default messages give 14.
				int postpone = CycleMessages.Count >= 6 ? 14 : (CycleMessages.Count >= 4 ? 7 : 0);
				System.DateTime startWednesday = afterSaturdayOffer.AddDays(postpone);
				// The start is a Saturday reached from install plus 5 days, plus the postpone. The
				// later of that and now goes to DateUtil.FutureDay for a Wednesday at 18:00.
				return DateUtil.FutureDay(DateUtil.Max(System.DateTime.Now, startWednesday), DayOfWeek.Wednesday, 18);
			}
			
			// Any key not matched above is sent at the current time.
			return System.DateTime.Now;
		}
		
		void ILocalNotificationsModel.UpdateCycleOffersDates()
		{
			// The cast is needed because GetNotificationDate is an explicit interface member and
			// cannot be called on the class directly.
			System.DateTime offerDate = (this as ILocalNotificationsModel).GetNotificationDate(OfferingEverySaturday);
			NextSaturdayOfferDay = offerDate.DayOfYear;
			NextSaturdayOfferYear = offerDate.Year;
			
			offerDate = (this as ILocalNotificationsModel).GetNotificationDate(Offering7Days);
			Next7DaysOfferDay = offerDate.DayOfYear;
			Next7DaysOfferYear = offerDate.Year;
			
			offerDate = (this as ILocalNotificationsModel).GetNotificationDate(OfferingEveryWednesday);
			NextWednesdayOfferDay = offerDate.DayOfYear;
			NextWednesdayOfferYear = offerDate.Year;
		}
		
		#endregion
		
		#region DataLoading
		
		private void LoadActiveNotificationsData ()
		{
			// The list is rebuilt on every call, and it stays empty when nothing is saved or the
			// JSON is not an array.
			_activeNotifications = new List<LocalNotificationImplementation> ();
			
			string savedNotificationsData = PlayerPrefs.GetString (ActiveNotificationsKey, string.Empty);
			
			List<object> savedNotifications = new List<object>();
			if (savedNotificationsData != string.Empty)
			{
				TextReader r = new StringReader (savedNotificationsData);
				// The "as" cast gives null when the JSON is not a list, and the null check below
				// then skips the loop.
				savedNotifications = Json.Deserialize(r) as List<object>;
			}
			if (savedNotifications != null) 
			{
				for (int i = 0; i < savedNotifications.Count; i++) 
				{
					// Only the first two parts after splitting on '_' are kept, so any text after
					// a second underscore is dropped. An entry without an underscore has no second
					// part to read.
					string [] notifData = savedNotifications[i].ToString().Split('_');
					_activeNotifications.Add ( new LocalNotificationImplementation(notifData[0], notifData[1]));
				}
			}
		}
		
		private void LoadCycleMessages()
		{
			CycleMessages = new List<string>();

			string saved_messages = PlayerPrefs.GetString(CycleMessagesKey, string.Empty);
			// A saved list replaces the defaults completely, so removing items from CycleMessages
			// and saving keeps them removed across launches.
			if (saved_messages != string.Empty)
			{
				TextReader r = new StringReader(saved_messages);
				List<object> messages = Json.Deserialize(r) as List<object>;
				
				for (int i = 0; i < messages.Count; i++)
				{	
					CycleMessages.Add((string)messages[i]);
				}
			}
			else
			{
				// The defaults are copied into a new list, so changing CycleMessages leaves the
				// static array unchanged.
				for (int i = 0; i < OfferingCycleMessages.Length; i++)
				{
					CycleMessages.Add(OfferingCycleMessages[i]);	
				}
				
			}
		}
		
		private void LoadCycleUrls()
		{
			// Follows the same saved-or-default rule as LoadCycleMessages, with its own key.
			CycleUrls = new List<string>();
			
			string saved_urls = PlayerPrefs.GetString(CycleUrlsKey, string.Empty);
			if (saved_urls != string.Empty)
			{
				TextReader r = new StringReader(saved_urls);
				List<object> urls = Json.Deserialize(r) as List<object>;
				
				for (int i = 0; i < urls.Count; i++)
				{	
					CycleUrls.Add((string)urls[i]);
				}
			}
			else
			{
				for (int i = 0; i < OfferingCycleUrls.Length; i++)
				{
					CycleUrls.Add(OfferingCycleUrls[i]);	
				}
				
			}
		}
		
		private void LoadCycleBanners()
		{
			// Follows the same saved-or-default rule as LoadCycleMessages, with its own key.
			CycleBanners = new List<string>();
			
			string saved_banners = PlayerPrefs.GetString(CycleBannersKey, string.Empty);
			if (saved_banners != string.Empty)
			{
				TextReader r = new StringReader(saved_banners);
				List<object> banners = Json.Deserialize(r) as List<object>;
				
				for (int i = 0; i < banners.Count; i++)
				{	
					CycleBanners.Add((string)banners[i]);
				}
			}
			else
			{
				for (int i = 0; i < OfferingCycleBanners.Length; i++)
				{
					CycleBanners.Add(OfferingCycleBanners[i]);	
				}
				
			}
		}
		
		#endregion
		
		#region Structs
		
		/// <summary>
		/// Pairs a notification key with a send time; Compare orders by ascending DateTime and
		/// matches the Comparison delegate that List.Sort accepts.
		/// </summary>
		public class NotificationAndDateTime 
		{
			public NotificationAndDateTime(string key, System.DateTime dateTime)
			{
				Key = key;
				DateTime = dateTime;
			}
			
			public string Key { get; private set; }
			public System.DateTime DateTime { get; private set; }
			
			public static int Compare(NotificationAndDateTime n1, NotificationAndDateTime n2)
			{
				return n1.DateTime.CompareTo (n2.DateTime);
			}
		}
		
		#endregion
		
		#region Constants
		
		/// <summary>
		/// These strings are the PlayerPrefs keys of data already on devices; renaming one makes
		/// the next Load fall back to its default.
		/// </summary>
		private const string RetensionsSendedKey = "retensions_sended";
		private const string NeedSendOffering7DaysKey = "NeedSendOffering7DaysKey";

		private const string ActiveNotificationsKey = "active_notifications";
		private const string AppEnteredTimesKey = "app_entered_times";
		private const string ABCSongVideoTimesKey = "app_song_video_times";
		
		private const string InstallDayKey = "abcSong_install_day";
		private const string InstallYearKey = "abcSong_install_year";
		
		private const string NextSaturdayOfferDayKey = "NextSaturdayOfferDayKey";
		private const string NextSaturdayOfferYearKey = "NextSaturdayOfferYearKey";
		
		private const string Next7DaysOfferDayKey = "Next7DaysOfferDayKey";
		private const string Next7DaysOfferYearKey = "Next7DaysOfferYearKey";
		
		private const string NextWednesdayOfferDayKey = "NextWednesdayOfferDayKey";
		private const string NextWednesdayOfferYearKey = "NextWednesdayOfferYearKey";
		
		private const string CycleMessagesKey = "CycleMessagesKey";
		private const string CycleUrlsKey = "CycleUrlsKey";
		private const string CycleBannersKey = "CycleBannersKey";
		private const string CycleIndexKey = "CycleIndexKey";
		#endregion

		/// <summary>
		/// Created by Load; the interface methods that use it assume Load has already run.
		/// </summary>
		private List<LocalNotificationImplementation> _activeNotifications;
		private bool _retensionsWereSent;

	}
}
