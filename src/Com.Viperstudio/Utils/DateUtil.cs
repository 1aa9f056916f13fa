using System;

namespace Com.Viperstudio.Utils
{
	public static class DateUtil
	{
		// The first moment after date that falls on dayOfWeek at hour o'clock.
		public static DateTime FutureDay (DateTime date, DayOfWeek dayOfWeek, int hour)
		{
			int days = ((int)dayOfWeek - (int)date.DayOfWeek + 7) % 7;
			DateTime day = date.Date.AddDays (days).AddHours (hour);
			return day > date ? day : day.AddDays (7);
		}

		public static DateTime Max (DateTime a, DateTime b)
		{
			return a > b ? a : b;
		}
	}
}
