/*
 * Asks Android's package manager, through Unity's Java bridge, for a launch intent for a package
 * name. A non-null intent counts as the app being installed, and when launching is requested the
 * current activity starts that intent. IsAppInstalled only checks, while RunApp also launches.
 */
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
            AndroidJavaObject packageManager = null;

            try
            {
                unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                // getLaunchIntentForPackage returns null for a package that isn't installed or has
                // no launchable activity, which leads to the false result below.
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
            }
            catch (Exception)
            {
                return false;
            }

            if (currentActivity != null && unity != null && packageManager != null && launchIntent != null)
            {
                if (!checkWithoutLaunch)
                    currentActivity.Call("startActivity", launchIntent);

                unity.Dispose();
                currentActivity.Dispose();
                packageManager.Dispose();
                launchIntent.Dispose();

                return true;
            }
            return false;
        }
    }
}
