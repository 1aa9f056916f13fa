/*
 * Plays the game's audio through Unity AudioSources: one looping music source, one voice-over
 * source, and two pools (SFX and IP). For the pools, a caller either names a slot index or takes
 * the first idle source. Music changes cross-fade through a single stored coroutine, and
 * voice-over lowers any playing pool source to 0.3. The fade coroutines step volume by 0.1 on
 * short timers, and because the object survives scene loads, its sources and coroutines keep
 * running between scenes.
 */
using System.Collections;
using UnityEngine;

namespace Velterel.Service {
	public class AudioObjectController : MonoBehaviour {
		public AudioSource[] sfxSources;
		public AudioSource[] ipSources;
		public AudioSource musicSource;
		public AudioSource voiceOverSource;

		/// <summary>
		/// Holds the running music fade so a new music request can stop it first; otherwise two
		/// coroutines would push the same volume in opposite directions.
		/// </summary>
		private IEnumerator musicSwitchEnumerator;

		#region Unity callbacks

		void Awake() {
			DontDestroyOnLoad(gameObject);
		}

		#endregion


		#region Public interface

		public bool IsVoiceOverChannelFree() {
			return voiceOverSource.clip == null || !voiceOverSource.isPlaying;
		}

		/// <summary>
		/// Only VoiceOver and IP are handled. For IP, the sequence goes to the first idle source,
		/// and if every IP source is busy the clips are dropped without a warning.
		/// </summary>
		public void PlayConsecutiveAudioClips (SoundService.SoundType type, AudioClip[] audioClips) {
			switch (type) {
			case SoundService.SoundType.VoiceOver:
				StartCoroutine(PlayConsecutiveSounds(voiceOverSource, audioClips));
				break;
			case SoundService.SoundType.IP:
				for (int i = 0; i < ipSources.Length; i++) {
					if (!ipSources[i].isPlaying) {
						StartCoroutine(PlayConsecutiveSounds(ipSources[i], audioClips));
						break;
					}
				}
				break;
			default:
				break;
			}
		}

		public void PlaySound(AudioClip clip, SoundService.SoundType type, int sourceIndex, bool loop) {
			switch (type) {
			case SoundService.SoundType.Music:
				// A playing track is faded out and the new clip faded in, keeping the source's
				// existing loop setting; an idle source starts the clip at once with looping
				// forced on.
				if (musicSource.isPlaying) {
					if (musicSwitchEnumerator != null) {
						StopCoroutine(musicSwitchEnumerator);
					}
					musicSwitchEnumerator = SwitchSoundWithFading(musicSource, clip);
					StartCoroutine(musicSwitchEnumerator);
				} else {
					musicSource.clip = clip;
					musicSource.loop = true;
					musicSource.Play();
				}
				break;
			case SoundService.SoundType.IP:
				if (sourceIndex != -1) {
					ipSources[sourceIndex].Stop();
					ipSources[sourceIndex].clip = clip;
					// New pool sounds start at 0.3 while voice-over is talking, the same level
					// voice-over applies to sounds already playing.
					ipSources[sourceIndex].volume = SoundService.IsVoiceOverChannelFree() ? 1f : 0.3f;
					ipSources[sourceIndex].loop = loop;
					ipSources[sourceIndex].Play();
				} else {
					// With index -1 the first idle source is used. The warning fires only when the
					// last source is also busy, and the clip is then not played.
					for (int i = 0; i < ipSources.Length; i++) {
                        if (ipSources[i].isPlaying)
                        {
                            if (i == ipSources.Length - 1)
                            {
                                Debug.LogWarning("NOT ENOUGH AUDIO SOURCES!!! ADD MORE!!!");
                            }
                        }
                        else {
							ipSources[i].clip = clip;
							ipSources[i].volume = SoundService.IsVoiceOverChannelFree() ? 1f : 0.3f;
							ipSources[i].loop = loop;
							ipSources[i].Play();
							break;
						}
					}
				}
				break;
			case SoundService.SoundType.SFX:
				if (sourceIndex != -1) {
					sfxSources[sourceIndex].Stop();
					sfxSources[sourceIndex].clip = clip;
					sfxSources[sourceIndex].volume = SoundService.IsVoiceOverChannelFree() ? 1f : 0.3f;
					sfxSources[sourceIndex].loop = loop;
					sfxSources[sourceIndex].Play();
				} else {
					for (int i = 0; i < sfxSources.Length; i++) {
						if (sfxSources[i].isPlaying) {
							if (i == sfxSources.Length - 1) {
								Debug.LogWarning("NOT ENOUGH AUDIO SOURCES!!! ADD MORE!!!");
							}
						} else {
							sfxSources[i].clip = clip;
							sfxSources[i].volume = SoundService.IsVoiceOverChannelFree() ? 1f : 0.3f;
							sfxSources[i].loop = loop;
							sfxSources[i].Play();
							break;
						}
					}
				}
				break;
			case SoundService.SoundType.VoiceOver:
				voiceOverSource.clip = clip;
				voiceOverSource.Play();
				// Only sources playing right now are lowered; idle ones get their level when they
				// next start, from the check in the branches above.
				ChangeVolume(ipSources, 0.3f);
				ChangeVolume(sfxSources, 0.3f);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// A stop that is not immediate just clears looping, so the current pass of the clip plays
		/// to its end. A negative id throws and is caught and logged here.
		/// </summary>
		public void StopSFXSound (int id, bool stopImmediately){
			try {
				if (id < sfxSources.Length && sfxSources [id].isPlaying) {
					if (stopImmediately) {
						sfxSources [id].Stop ();
					} else {
						sfxSources [id].loop = false;
					}
				}

			} catch (System.Exception e) {
				ProfilerUtils.Log (e.Message);
			}
		}

		/// <summary>
		/// Same rule as StopSFXSound but without the try/catch, so an id below zero throws to the
		/// caller.
		/// </summary>
		public void StopIPSound(int id, bool stopImmediately){
			if (id < ipSources.Length && ipSources[id].isPlaying) {
				if (stopImmediately) {
					ipSources[id].Stop();
				} else {
					ipSources[id].loop = false;
				}
			}
		}

		public void StopVoAndSFX() {
			for (int i = 0; i < sfxSources.Length; i++) {
				StartCoroutine(FadeAndStopSound(sfxSources[i]));
			}
			StartCoroutine(FadeAndStopSound(voiceOverSource));
		}

		/// <summary>
		/// Fades music back up to full volume, for example after a switch fade was stopped part
		/// way.
		/// </summary>
		public void UpdateSounds() {
			StartCoroutine(FadeSound(musicSource, true));
		}

		#endregion

		#region IEnumerators

		/// <summary>
		/// Each 0.1 step waits 0.1 s, so going from full to silent and back takes about 2 s.
		/// AudioSource keeps volume within 0 to 1, which lets both loops end.
		/// </summary>
		IEnumerator SwitchSoundWithFading(AudioSource source, AudioClip newClip) {
			if (source.clip == newClip) {
				yield break;
			}
			while (source.volume > 0) {
				source.volume -= 0.1f;
				yield return new WaitForSeconds(0.1f);
			}

			source.clip = newClip;
			source.Play();

			while (source.volume < 1) {
				source.volume += 0.1f;
				yield return new WaitForSeconds(0.1f);
			}
		}

		/// <summary>
		/// Moves to the next clip when isPlaying turns false, checked every 0.02 s, so anything
		/// that stops the source, such as FadeAndStopSound, advances the sequence.
		/// </summary>
		IEnumerator PlayConsecutiveSounds(AudioSource source, AudioClip[] clips) {
			for (int i = 0; i < clips.Length; i++) {
				source.clip = clips[i];
				source.Play();
				while (source.isPlaying) {
					yield return new WaitForSeconds(0.02f);
				}
			}
		}

		/// <summary>
		/// Volume drops 0.1 every 0.03 s, about 0.3 s from full. The clip is then released and
		/// volume restored to 1 so the source is ready for its next sound.
		/// </summary>
		IEnumerator FadeAndStopSound(AudioSource source) {
			while (source.volume > 0) {
				source.volume -= 0.1f;
				yield return new WaitForSeconds(0.03f);
			}
			source.Stop();
			source.clip = null;
			source.volume = 1f;

			// Runs once per faded source, so StopVoAndSFX triggers it once for each SFX source
			// plus once for voice-over.
			Resources.UnloadUnusedAssets();
		}

		IEnumerator FadeSound(AudioSource source, bool active) {
			if (active) {
				while (source.volume < 1) {
					source.volume += 0.1f;
					yield return new WaitForSeconds(0.03f);
				}
			} else {
				while (source.volume > 0) {
					source.volume -= 0.1f;
					yield return new WaitForSeconds(0.03f);
				}
			}
		}

		#endregion

		#region Protected methods


		private void ChangeVolume(AudioSource[] sources, float volume) {
			for (int i = 0; i < sources.Length; i++) {
				if (sources[i].isPlaying) {
					sources[i].volume = volume;
				}
			}
		}

		#endregion
	}
}
