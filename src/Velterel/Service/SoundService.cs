/*
 * Plays clips loaded from Resources through one AudioObjectController built by Init, with four SFX
 * sources, four IP sources, a music source and a voice-over source on a single new GameObject.
 * Every play call is static and uses that controller, so Init must run first. Clip paths come from
 * the sound type and a name, and the nested constants supply names.
 */
using UnityEngine;
using Velterel.Model;

namespace Velterel.Service {
	public class SoundService : ISoundService {
		public enum SoundType {
			SFX,
			IP,
			Music,
			VoiceOver
		}

		public static class SFX {
			public static class Common {
				public const string UI_TabSelected = "Common/ui_tab_selected";
				public const string UI_TapSound = "Common/ui_tap";
				public const string UI_ParentalGateSlide = "Common/ui_parental_gate_slide";
			}
		}

		public static class IP {
			public static class Lio {
				public const string Opportunity = "Lio/opportunity";
			}
		}

		private const int SFXSourcesCount = 4;
		private const int IPSourcesCount = 4;

		private static AudioObjectController _controller;

		public void Init() {
			var audioObject = new GameObject("AudioObjectController");
			_controller = audioObject.AddComponent<AudioObjectController>();
			_controller.sfxSources = CreateSources(audioObject, SFXSourcesCount);
			_controller.ipSources = CreateSources(audioObject, IPSourcesCount);
			_controller.musicSource = audioObject.AddComponent<AudioSource>();
			_controller.voiceOverSource = audioObject.AddComponent<AudioSource>();
		}

		#region Public interface

		/// <summary>
		/// Example: PlaySound(SFX.Common.UI_TapSound) loads "Sounds/SFX/Common/ui_tap"; a missing
		/// clip logs a warning and plays nothing.
		/// </summary>
		public static void PlaySound(string name, SoundType type = SoundType.SFX, int sourceIndex = -1, bool loop = false) {
			AudioClip clip = LoadClip(type, name);
			if (clip != null) {
				_controller.PlaySound(clip, type, sourceIndex, loop);
			}
		}

		/// <summary>
		/// Stops at the first missing clip, so either the whole sequence reaches the controller or
		/// none of it does.
		/// </summary>
		public static void PlayConsecutiveSounds(SoundType type, params string[] names) {
			var clips = new AudioClip[names.Length];
			for (int i = 0; i < names.Length; i++) {
				clips[i] = LoadClip(type, names[i]);
				if (clips[i] == null) {
					return;
				}
			}
			_controller.PlayConsecutiveAudioClips(type, clips);
		}

		public static void PlayLocalizedSound(string name) {
			// Puts the current language code between the VoiceOver folder and the name, so each
			// language keeps its own voice-over folder.
			PlaySound(LocalizationModel.CurrentLanguageCode + "/" + name, SoundType.VoiceOver);
		}

		public static bool IsVoiceOverChannelFree() {
			return _controller.IsVoiceOverChannelFree();
		}

		public static void ProcessScreenSwitching() {
			_controller.StopVoAndSFX();
		}

		#endregion

		#region Protected methods

		private static AudioSource[] CreateSources(GameObject audioObject, int count) {
			var sources = new AudioSource[count];
			for (int i = 0; i < count; i++) {
				sources[i] = audioObject.AddComponent<AudioSource>();
			}
			return sources;
		}

		private static AudioClip LoadClip(SoundType type, string name) {
			// The enum's name forms the folder, so renaming a SoundType value moves its folder.
			string path = "Sounds/" + type + "/" + name;
			AudioClip clip = Resources.Load<AudioClip>(path);
			if (clip == null) {
				Debug.LogWarning("Sound not found: " + path);
			}
			return clip;
		}

		#endregion
	}
}
