using UnityEngine;

namespace Velterel.Model
{
	public static class NativeLanguageCultureWrapper
	{
		public static string GetCurrentLanguageCulture()
		{
			string culture = string.Empty;
			AndroidJavaClass localNotificationS;
			localNotificationS = new AndroidJavaClass("com.cylavik.velterelpushdev.LocalNotify");
            
			if (localNotificationS != null)
			{
				localNotificationS.CallStatic ("SetCurrentLocale");
				culture = localNotificationS.GetStatic<string>("currentLocaleName");
				localNotificationS.Dispose();
			}
            
			return culture;
		}
	}
}
