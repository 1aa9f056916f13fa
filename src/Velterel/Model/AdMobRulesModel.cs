/*
 * Keeps two persisted open counters, one for songs and one for piano, plus the counter values
 * recorded when an ad was last shown, all stored in PlayerPrefs. Init loads them and publishes the
 * instance to a static field, so the static check and mark methods work only after Init has run.
 */
using UnityEngine;

namespace Velterel.Model
{
	public class AdMobRulesModel : IAdMobRulesModel
	{
		private const string OpenSongKey = "AdMobRules_openSong";
		private const string OpenPianoKey = "AdMobRules_openPiano";
		
		private const string LastOpenSongTimesKey = "AdMobRules_LastOpenSongTimes";
		private const string LastOpenPianoTimesKey = "AdMobRules_LastOpenPianoTimes";
		
		private static AdMobRulesModel Instance;
		
		private int _openSongTimes;
		private int _openPianoTimes;
		
		private int _lastOpenSongTimes;
		private int _lastOpenPianoTimes;
		
		void IAdMobRulesModel.Init()
		{
			Instance = this;
			
			_openSongTimes = PlayerPrefs.GetInt(OpenSongKey, 0);
			_openPianoTimes = PlayerPrefs.GetInt(OpenPianoKey, 0);
			
			_lastOpenSongTimes = PlayerPrefs.GetInt(LastOpenSongTimesKey, 0);
			_lastOpenPianoTimes = PlayerPrefs.GetInt(LastOpenPianoTimesKey, 0);
		}
		
		void IAdMobRulesModel.IncrementOpenSong()
		{
			_openSongTimes++;

			ProfilerUtils.Log ("IncrementOpenSong - " + _openSongTimes);
			
			PlayerPrefs.SetInt(OpenSongKey, _openSongTimes);
			PlayerPrefs.Save();
		}
		
		void IAdMobRulesModel.IncrementOpenPiano()
		{
			_openPianoTimes++;

			ProfilerUtils.Log ("IncrementOpenPiano - " + _openPianoTimes);
			
			PlayerPrefs.SetInt(OpenPianoKey, _openPianoTimes);
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// True when either counter is even and has moved past its value at the last showing. For
		/// example, a song count of 4 with a last value of 2 gives true; after MarkAdMobAsShown
		/// sets the last value to 4, the result stays false until the count reaches 6.
		/// </summary>
		public static bool IsAdMobNeedShown()
		{
			return (Instance._openSongTimes % 2 == 0 && Instance._openSongTimes > Instance._lastOpenSongTimes) 
				|| (Instance._openPianoTimes % 2 == 0 && Instance._openPianoTimes > Instance._lastOpenPianoTimes);
		}
		
		public static void MarkAdMobAsShown()
		{
			Instance._lastOpenSongTimes = Instance._openSongTimes;
			Instance._lastOpenPianoTimes = Instance._openPianoTimes;
			
			PlayerPrefs.SetInt(LastOpenSongTimesKey, Instance._lastOpenSongTimes);
			PlayerPrefs.SetInt(LastOpenPianoTimesKey, Instance._lastOpenPianoTimes);
			PlayerPrefs.Save();
		}
	}
}
