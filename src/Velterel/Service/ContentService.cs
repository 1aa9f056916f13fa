/*
 * Keeps local content in step with a content server: a manifest is fetched, then localization,
 * offers, opportunities and the current-language video are handled in turn, each only when the
 * server's version number beats the stored one. Files go under persistentDataPath, and versions
 * are recorded and saved only after their files are written. Coroutines run on a hidden,
 * scene-surviving Runner object. The constructor stores the instance statically so the static
 * OpenStoreUrl can reach the injected models, and VideoProgress reports the video's state from 0
 * to 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Com.Viperstudio.Utils;
using UnityEngine;
using Velterel.Constants;
using Velterel.Model;

namespace Velterel.Service {
	public class ContentService : IContentService {
		private const string ManifestUrl = "manifest.json";
		private const string LocalizationPath = "localization.json";
		private const string VideoPath = "video.mp4";

		/// <summary>
		/// Holds the last constructed instance; calling OpenStoreUrl before any is built throws
		/// NullReferenceException.
		/// </summary>
		private static ContentService Instance;

		public static float VideoProgress { get; private set; }

		private Runner _runner;

		public ContentService() {
			Instance = this;
		}

		#region Dependencies

		[Inject]
		public IContentModel ContentModel { get; set; }

		[Inject]
		public ILocalizationModel LocalizationModel { get; set; }

		[Inject]
		public ILocalNotificationsService LocalNotificationsService { get; set; }

		[Inject]
		public IPopupNotificationsService PopupNotificationsService { get; set; }

		#endregion

		public static void OpenStoreUrl(string url) {
			Instance.OpenStoreUrlImpl(url);
		}

		public void UpdateContentIfRequired() {
			if (_runner == null) {
				var runnerObject = new GameObject("ContentService");
				Object.DontDestroyOnLoad(runnerObject);
				_runner = runnerObject.AddComponent<Runner>();
			}
			// Stopping first cancels an earlier run still in progress, so a repeated call restarts
			// from the manifest instead of running two updates at once.
			_runner.StopAllCoroutines();
			// Starts at 1 when the current language's video is already stored, so readers see it
			// complete unless a download begins.
			VideoProgress = IsVideoOnDevice() ? 1 : 0;
			_runner.StartCoroutine(UpdateContent());
		}

		private void OpenStoreUrlImpl(string url) {
			Application.OpenURL(url);
			ContentModel.AddOpenedUrl(url);
			LocalNotificationsService.RemoveUrlFrom(url);
			PopupNotificationsService.RemoveUrlFromCycle(url);
		}

		private IEnumerator UpdateContent() {
			var www = new WWW(Config.ContentServerUrl + ManifestUrl);
			yield return www;
			// An unreachable server leaves every stored version and file as it was.
			if (www.error != null) {
				Debug.Log("ContentService: content server not reachable (" + www.error + "), keeping the local content");
				yield break;
			}

			var manifest = Json.Deserialize(new StringReader(www.text)) as Dictionary<string, object>;
			yield return _runner.StartCoroutine(UpdateLocalization(manifest["localization"] as Dictionary<string, object>));
			yield return _runner.StartCoroutine(UpdateOffers(manifest["offers"] as Dictionary<string, object>));
			yield return _runner.StartCoroutine(UpdateOpportunities(manifest["opportunities"] as Dictionary<string, object>));
			yield return _runner.StartCoroutine(UpdateVideo(manifest["video"] as Dictionary<string, object>));
		}

		private IEnumerator UpdateLocalization(Dictionary<string, object> part) {
			string version = part["version"].ToString();
			if (!IsNewer(version, ContentModel.LocalizationVersion)) {
				yield break;
			}

			var www = new WWW(Config.ContentServerUrl + part["url"]);
			yield return www;
			// The version is recorded only after the file is written, so a failed download is
			// retried on the next run.
			if (Store(www, LocalizationPath)) {
				LocalizationModel.Init();
				ContentModel.UpdateLocalizationVersion(version);
				ContentModel.Save();
			}
		}

		private IEnumerator UpdateOffers(Dictionary<string, object> part) {
			string version = part["version"].ToString();
			if (!IsNewer(version, ContentModel.OffersVersion)) {
				yield break;
			}

			// Example: offers stored at version 4, server at 5, one image fails: complete turns
			// false, the version stays 4, and the next run walks the items again, while the
			// updated item data is still saved.
			bool complete = true;
			foreach (Dictionary<string, object> item in part["items"] as List<object>) {
				string id = item["id"].ToString();
				string imageVersion = item["imageVersion"].ToString();
				Offer offer = ContentModel.GetOfferById(id);
				// Worked out before the update, so the stored image version is compared with the
				// server's.
				bool imageRequired = offer == null || offer.ImageLoaded == 0 || offer.ImageVersion != imageVersion;
				if (offer == null) {
					offer = new Offer(id, item["version"].ToString(), imageVersion, item["imageUrl"].ToString(),
						item["top"].ToString(), item["bottom"].ToString(), item["rating"].ToString(),
						item["storeUrl"].ToString(), item["bundleId"].ToString());
					ContentModel.AddOffer(offer);
				} else {
					offer.Update(item["version"].ToString(), imageVersion, item["imageUrl"].ToString(),
						item["top"].ToString(), item["bottom"].ToString(), item["rating"].ToString(),
						item["storeUrl"].ToString(), item["bundleId"].ToString());
				}

				if (imageRequired) {
					var www = new WWW(Config.ContentServerUrl + offer.ImageUrl);
					yield return www;
					offer.MarkImageStatus(Store(www, "Offers/" + id + ".png"));
					complete &= offer.ImageLoaded == 1;
				}
			}

			if (complete) {
				ContentModel.UpdateOffersVersion(version);
			}
			ContentModel.Save();
		}

		private IEnumerator UpdateOpportunities(Dictionary<string, object> part) {
			string version = part["version"].ToString();
			if (!IsNewer(version, ContentModel.OpportunitiesVersion)) {
				yield break;
			}

			bool complete = true;
			foreach (Dictionary<string, object> item in part["items"] as List<object>) {
				string id = item["id"].ToString();
				string iconVersion = item["iconVersion"].ToString();
				Opportunity opportunity = ContentModel.GetOpportunityById(id);
				bool iconRequired = opportunity == null || opportunity.IconLoaded == 0 || opportunity.IconVersion != iconVersion;
				if (opportunity == null) {
					opportunity = new Opportunity(id, item["version"].ToString(), "0", iconVersion, item["iconUrl"].ToString(),
						item["name"].ToString(), item["about"].ToString(), item["storeUrl"].ToString(), item["bundleId"].ToString());
					ContentModel.AddOpportunity(opportunity);
				} else {
					opportunity.Update(item["version"].ToString(), iconVersion, item["iconUrl"].ToString(),
						item["name"].ToString(), item["about"].ToString(), item["storeUrl"].ToString(), item["bundleId"].ToString());
				}

				if (iconRequired) {
					var www = new WWW(Config.ContentServerUrl + opportunity.IconUrl);
					yield return www;
					opportunity.MarkIconStatus(Store(www, "Opportunities/" + id + ".png"));
					complete &= opportunity.IconLoaded == 1;
				}
			}

			if (complete) {
				ContentModel.UpdateOpportunitiesVersion(version);
			}
			ContentModel.Save();
		}

		private IEnumerator UpdateVideo(Dictionary<string, object> videos) {
			LocalizationLanguage language = Velterel.Model.LocalizationModel.CurrentLanguage;
			// The manifest's video part is keyed by the current language code.
			var video = videos[Velterel.Model.LocalizationModel.CurrentLanguageCode] as Dictionary<string, object>;
			string version = video["version"].ToString();
			if (!IsNewer(version, ContentModel.GetVideoVersion(language))) {
				yield break;
			}

			VideoProgress = 0;
			var www = new WWW(Config.ContentServerUrl + video["url"]);
			// Polls once per frame, publishing the request's progress until it finishes.
			while (!www.isDone) {
				VideoProgress = www.progress;
				yield return null;
			}

			if (Store(www, VideoPath)) {
				// video.mp4 holds one language: the others must download theirs again
				for (int i = (int) LocalizationLanguage.English_US; i <= (int) LocalizationLanguage.SpanishLatam; ++i) {
					var other = (LocalizationLanguage) i;
					// Example: a French download at version "7" records "7" for French and "0" for
					// all others, which IsVideoOnDevice reads as no video.
					ContentModel.UpdateVideoVersion(other, other == language ? version : "0");
				}
				ContentModel.Save();
			}
			// After a failed download this falls back to 0 or 1 from what is on disk.
			VideoProgress = IsVideoOnDevice() ? 1 : 0;
		}

		private bool IsVideoOnDevice() {
			return ContentModel.GetVideoVersion(Velterel.Model.LocalizationModel.CurrentLanguage) != "0"
				&& File.Exists(Application.persistentDataPath + "/" + VideoPath);
		}

		private static bool IsNewer(string version, string localVersion) {
			// Versions compare as integers, so "10" is newer than "9"; a non-numeric string throws
			// FormatException.
			return int.Parse(version) > int.Parse(localVersion);
		}

		private static bool Store(WWW www, string path) {
			if (www.error != null) {
				Debug.Log("ContentService: " + path + " not loaded (" + www.error + ")");
				return false;
			}

			string fullPath = Application.persistentDataPath + "/" + path;
			// Creates the Offers or Opportunities folder when missing; an existing file is
			// overwritten.
			Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
			File.WriteAllBytes(fullPath, www.bytes);
			return true;
		}

		/// <summary>
		/// Empty component that exists only to host the coroutines.
		/// </summary>
		private class Runner : MonoBehaviour {
		}
	}
}
