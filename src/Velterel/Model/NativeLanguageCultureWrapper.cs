/*
 * Reads the device locale through a static Java class: it calls SetCurrentLocale, then reads the
 * currentLocaleName field, returning an empty string otherwise.
 */
using UnityEngine;

namespace Velterel.Model
{
	public static class NativeLanguageCultureWrapper
	{
		public static string GetCurrentLanguageCulture()
		{
			string culture = string.Empty;
			AndroidJavaClass localNotify;
			localNotify = new AndroidJavaClass("com.cylavik.velterelpushdev.LocalNotify");
            
			if (localNotify != null)
			{
				localNotify.CallStatic ("SetCurrentLocale");
				culture = localNotify.GetStatic<string>("currentLocaleName");
				localNotify.Dispose();
			}
            
			return culture;
		}
	}
}
