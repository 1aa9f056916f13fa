/*
 * Keeps a static table of translated strings, keyed by id cut to at most 50 characters, with one
 * entry per language, plus the current language. Init reads the saved language and loads the
 * table, from a JSON file in persistent data if one exists or otherwise from a bundled resource.
 * It then sets the language, either the saved one or one derived from the device.
 * SetCurrentLanguage raises OnLanguageChange, Save stores the choice, and GetStringFor returns the
 * current translation or the id itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;
using Com.Viperstudio.Utils;
using Velterel.Constants;

namespace Velterel.Model
{
	public class LocalizationModel : ILocalizationModel
	{
		#region Properties
		
		/// <summary>
		/// The language is static, so every instance and static caller sees the same value.
		/// </summary>
		public static LocalizationLanguage CurrentLanguage { get; private set; }
        
		public static string CurrentLanguageCode
		{
			get {
				return GetLanguageCode (CurrentLanguage);
			}
		}
		
		#endregion
		
		#region Public Methods
		
		static public void SetCurrentLanguage ( LocalizationLanguage language )
		{
			CurrentLanguage = language;
			OnLanguageChange();
		}
		
		static public string GetStringFor ( string localizationId )
		{
			// Truncating to 50 characters matches LoadLocalization, so ids that differ only after
			// the fiftieth character share one entry.
			string key_id = localizationId.Length < 50 ? localizationId : localizationId.Substring (0, 50);
			if ( LocalizationsByIds.ContainsKey(key_id) &&  LocalizationsByIds[key_id].ContainsKey( CurrentLanguage ) )
			{	
				// Escaped "\n" sequences in the data become real line breaks.
				return LocalizationsByIds [ key_id ] [ CurrentLanguage ].Replace("\\n", "\n");
			}
			// A missing id or language returns the id unchanged, so untranslated text still
			// appears.
			return localizationId;
		}
		
		static public string GetLanguageLocaleName( LocalizationLanguage language )
		{
			// Three values are mapped to fixed names and all others use the enum name; the result
			// is then looked up as a localization id.
			string language_name = language == LocalizationLanguage.English_UK ? "English_UK" : (language == LocalizationLanguage.English_US ? "English_US" : (language == LocalizationLanguage.SpanishLatam) ? "SpanishLatam" : language.ToString());
			return GetStringFor(language_name);
		}
		
		static public string GetLanguageCode ( LocalizationLanguage language ) 
		{
			string language_code = string.Empty;
			switch (language)
			{
			case LocalizationLanguage.English_US:
				language_code = "ENG";
				break;
			case LocalizationLanguage.English_UK:
				language_code = "ENG_UK";
				break;
			case LocalizationLanguage.French:
				language_code = "FR";
				break;
			case LocalizationLanguage.German:
				language_code = "GER";
				break;
			case LocalizationLanguage.Italian:
				language_code = "IT";
				break;
			case LocalizationLanguage.Portuguese:
				language_code = "POR";
				break;
			case LocalizationLanguage.Spanish:
				language_code = "SPA";
				break;
			case LocalizationLanguage.SpanishLatam:
				language_code = "SPA_LAT";
				break;
			// Any value not listed, including Unknown, maps to "ENG".
			default:
				language_code = "ENG";
				break;
			}
			return language_code;
		}
		
		#endregion
		
		#region Private Methods
		
		/// <summary>
		/// These codes are the per-language property names read from each JSON entry; an unlisted
		/// value reads "en_us".
		/// </summary>
		private string GetJsonCodeFor ( LocalizationLanguage language ) 
		{
			string language_code = string.Empty;
			switch (language)
			{
			case LocalizationLanguage.English_US:
				language_code = "en_us";
				break;
			case LocalizationLanguage.English_UK:
				language_code = "en_uk";
				break;
			case LocalizationLanguage.French:
				language_code = "fr";
				break;
			case LocalizationLanguage.German:
				language_code = "ge";
				break;
			case LocalizationLanguage.Italian:
				language_code = "it";
				break;
			case LocalizationLanguage.Portuguese:
				language_code = "po";
				break;
			case LocalizationLanguage.Spanish:
				language_code = "sp_1";
				break;
			case LocalizationLanguage.SpanishLatam:
				language_code = "sp_2";
				break;
			default:
				language_code = "en_us";
				break;
			}
			return language_code;
		}
		
		private void LoadLocalization ()
		{	
			// A localization file in persistent data, when present, is used instead of the bundled
			// resource.
			string path = Application.persistentDataPath + "/localization.json";
			string data;
            
			if (File.Exists(path))
			{
				var sr = File.OpenText(path);
				data = sr.ReadToEnd();
				sr.Close();
			}
			else
			{
				
				TextAsset textAsset = (TextAsset) Resources.Load (CommonPathes.Localization);
				data = textAsset.ToString();
			}				
			LoadLocalization (data);
		}
		
		private void LoadLocalization (string data)
		{
			var r = new StringReader (data);
            var root = Json.Deserialize(r) as Dictionary<string, object>;
			// The data must be an object with a "localization" array whose entries hold an "id"
			// and one property per language code.
			var localization = root["localization"] as List<object>;
			
			for (var i = 0; i < localization.Count; i++) 
			{
				var entry = localization[i] as Dictionary<string, object>;
				var id = entry["id"].ToString();
				id = id.Length < 50 ? id : id.Substring (0, 50);
				// A repeated id, after truncation, replaces the earlier entry.
				LocalizationsByIds[id] = new Dictionary<LocalizationLanguage, string>();
				
				// Covers every integer from English_US up to the number of enum names, casting
				// each one back to the enum.
				for (var languageIndex = (int)LocalizationLanguage.English_US; languageIndex < NumLanguages; languageIndex++ ) 
				{
					LocalizationLanguage language = (LocalizationLanguage)languageIndex;
					string lang_code = GetJsonCodeFor(language);
					// When a language property is missing, the full untruncated id is stored as
					// its text.
					string translation = entry.ContainsKey(lang_code) ? entry[lang_code].ToString() : entry["id"].ToString();
					LocalizationsByIds[id][language] = translation;	
				}
			}
		}
		
		#endregion
		
		#region ILocalization
		
		/// <summary>
		/// Starts as an empty delegate so SetCurrentLanguage can invoke it without a null check.
		/// </summary>
		static public Action OnLanguageChange = () => {};
		private const string LanguageKey = "language";
        
		void ILocalizationModel.Init ()
		{
			// Unknown is returned when no language was saved, and it triggers device-based
			// detection.
			LocalizationLanguage language = (LocalizationLanguage)PlayerPrefs.GetInt (LanguageKey, (int)LocalizationLanguage.Unknown);
			LoadLocalization ();
			InitCurrentLanguage (language);
		}
		
		void ILocalizationModel.Save ()
		{
			PlayerPrefs.SetInt (LanguageKey, (int)CurrentLanguage);
			PlayerPrefs.Save();
		}
		
		#endregion
		
		#region Data
        
		private static Dictionary<string, Dictionary<LocalizationLanguage, string>> LocalizationsByIds = new Dictionary<string, Dictionary<LocalizationLanguage, string>>();
		private static int NumLanguages = Enum.GetNames(typeof(LocalizationLanguage)).Length;
		#endregion
        
		private void InitCurrentLanguage(LocalizationLanguage language)
		{	
			// Only Spanish and English ask the native locale: "es_US" selects SpanishLatam and
			// "en_GB" selects English_UK. System languages not listed fall back to English_UK.
			if (language == LocalizationLanguage.Unknown)
			{
				SystemLanguage systemLanguage = Application.systemLanguage;
				string culture = string.Empty;
				
				switch (systemLanguage)
				{
				case SystemLanguage.Portuguese:
					SetCurrentLanguage(LocalizationLanguage.Portuguese);
					break;
				case SystemLanguage.Spanish:
					culture = NativeLanguageCultureWrapper.GetCurrentLanguageCulture();
					SetCurrentLanguage(culture == "es_US" ? LocalizationLanguage.SpanishLatam :  LocalizationLanguage.Spanish);
					break;
				case SystemLanguage.English:
					culture = NativeLanguageCultureWrapper.GetCurrentLanguageCulture();
					SetCurrentLanguage(culture == "en_GB" ? LocalizationLanguage.English_UK : LocalizationLanguage.English_US);
					break;
				case SystemLanguage.Italian:
					SetCurrentLanguage( LocalizationLanguage.Italian );
					break;
				case SystemLanguage.French:
					SetCurrentLanguage(LocalizationLanguage.French);
					break;
				case SystemLanguage.German:
					SetCurrentLanguage(LocalizationLanguage.German);
					break;
				default:
					SetCurrentLanguage( LocalizationLanguage.English_UK );
					break;
				}
			}
			else
			{		
				SetCurrentLanguage(language);
			}
		}
	}
}
