using System;

using UnityEngine;

namespace Velterel.Model
{
    public static class MobileApplicationsWrapper
    {
        public static bool IsAppInstalled(string bundleId)
        {
            return RunAndroidApp(bundleId, true);
        }

        public static void RunApp(string bundleId)
        {
            RunAndroidApp(bundleId, false);
        }

        private static bool RunAndroidApp(string bundleId, bool checkWithoutLaunch)
        {
            AndroidJavaClass unity = null;
            AndroidJavaObject currentActivity = null;
            AndroidJavaObject launchIntent = null;
            AndroidJavaObject appManager = null;

            try
            {
                unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                appManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                launchIntent = appManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
            }
            catch (Exception)
            {
                return false;
            }

            if (currentActivity != null && unity != null && appManager != null && launchIntent != null)
            {
                if (!checkWithoutLaunch)
                    currentActivity.Call("startActivity", launchIntent);

                unity.Dispose();
                currentActivity.Dispose();
                appManager.Dispose();
                launchIntent.Dispose();

                return true;
            }
            return false;
        }
    }
}
