// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaClass: a pretend Android device answering only
// the Java classes and members the game calls. Installed packages come from ABC_INSTALLED_APPS (comma-separated);
// the game's plug-in com.cylavik.velterelpushdev.LocalNotify prints and keeps the notifications it is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        const string LocalNotify = "com.cylavik.velterelpushdev.LocalNotify";
        const string Activity = "android.app.Activity";
        const string PackageManager = "android.content.pm.PackageManager";
        const string Intent = "android.content.Intent";

        static string _currentLocaleName;

        internal static readonly Dictionary<int, string> Notifications = new Dictionary<int, string>();

        readonly string _className;
        readonly string _package;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            _package = className == Intent && args.Length > 0 ? (string)args[0] : null;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (_className == UnityPlayer && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject(Activity);
            if (_className == LocalNotify && fieldName == "currentLocaleName")
                return (T)(object)_currentLocaleName;
            throw Missing(fieldName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (_className != LocalNotify)
                throw Missing(methodName);
            switch (methodName)
            {
                case "SetCurrentLocale":
                    _currentLocaleName = CultureInfo.CurrentCulture.Name.Replace('-', '_');
                    break;
                // SetNotification(int id, long delayMs, string title, string message, string banner)
                case "SetNotification":
                    int id = Convert.ToInt32(args[0]);
                    Notifications[id] = string.Format("{0} / {1} ({2})", args[2], args[3], args[4]);
                    Console.WriteLine("[notification] set {0} in {1} s: {2}", id, Convert.ToInt64(args[1]) / 1000, Notifications[id]);
                    break;
                case "CancelNotification":
                    int cancelled = Convert.ToInt32(args[0]);
                    Console.WriteLine("[notification] cancel {0}{1}", cancelled, Notifications.Remove(cancelled) ? "" : " (none)");
                    break;
                default:
                    throw Missing(methodName);
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (_className == Activity && methodName == "getPackageManager")
                return (T)(object)new AndroidJavaObject(PackageManager);
            if (_className == PackageManager && methodName == "getLaunchIntentForPackage")
                return (T)(object)(IsInstalled((string)args[0]) ? new AndroidJavaObject(Intent, args[0]) : null);
            throw Missing(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            if (_className != Activity || methodName != "startActivity")
                throw Missing(methodName);
            // Only prints the package; no activity is started.
            Console.WriteLine("[android] start " + ((AndroidJavaObject)args[0])._package);
        }

        /// <summary>
        /// Empty in this stub; Unity's Dispose releases the underlying Java object reference.
        /// </summary>
        public void Dispose()
        {
        }

        static bool IsInstalled(string package)
        {
            string installed = Environment.GetEnvironmentVariable("ABC_INSTALLED_APPS") ?? "";
            return installed.Split(',').Select(p => p.Trim()).Contains(package);
        }

        Exception Missing(string member)
        {
            // Unity reports a missing Java member as an AndroidJavaException; this stub throws
            // InvalidOperationException with the error text instead.
            return new InvalidOperationException("java.lang.NoSuchMethodError: " + _className + "." + member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
