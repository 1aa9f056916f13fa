/*
 * One lazily created instance is shared; each call opens and disposes its own Java class handle,
 * and ids count up from a value kept in PlayerPrefs so they stay distinct across sessions once
 * saved.
 */
using System;
using UnityEngine;

namespace Velterel.Service {
	// Schedules notifications through the game's Android plug-in.
	public class LocalNotificationManager {
		private const string PluginClass = "com.cylavik.velterelpushdev.LocalNotify";
		private const string LastIdKey = "local_notification_last_id";

		private static LocalNotificationManager _instance;

		public static LocalNotificationManager Instance {
			get {
				if (_instance == null) {
					_instance = new LocalNotificationManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Returns the id to pass to CancelNotification later; with nothing stored the first id is
		/// 1.
		/// </summary>
		public int CreateNotification(string title, string message, TimeSpan delay, string banner) {
			// Saved by the notifications model, which saves the preferences right after.
			int id = PlayerPrefs.GetInt(LastIdKey, 0) + 1;
			PlayerPrefs.SetInt(LastIdKey, id);

			var plugin = new AndroidJavaClass(PluginClass);
			// The delay is sent as milliseconds truncated to a whole number: two hours become
			// 7,200,000.
			plugin.CallStatic("SetNotification", id, (long)delay.TotalMilliseconds, title, message, banner);
			plugin.Dispose();
			return id;
		}

		public void CancelNotification(int id) {
			var plugin = new AndroidJavaClass(PluginClass);
			plugin.CallStatic("CancelNotification", id);
			plugin.Dispose();
		}
	}
}
