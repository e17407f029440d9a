/*
 * Looks up display text by key in a string-to-string map parsed from JSON. When the key has no
 * entry, the key itself is returned. Placeholders are then filled with string.Format, and literal
 * backslash-n pairs become newlines. SetDataFromConfig replaces the whole map only when parsing
 * succeeds and yields a map, so a bad config keeps the previous texts. The nested LocalizationKey
 * chooses a singular or plural key from a count, and the count-taking GetText passes that count as
 * placeholder {0}.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class LocalizationService : MonoBehaviour, ILocalizationService
	{
		const string LOCALIZATION_FILES_PATH = "Configuration/";
		const string DEFAULT_LANG = "en";
		IDictionary<string, string> _map = new Dictionary<string, string> ();
	
		public LocalizationService ()
		{	
		
		}

		public string GetText (string key, params object[] values)
		{	
			return GetTextValue(key, values);
		}
		
		public string GetText (LocalizationKey key, int amount, params object[] values)
		{		
			// The amount goes first so format strings refer to it as {0} and the other values
			// shift up by one; for amount 3 and values ["Bob"], the array is {3, "Bob"} and the
			// plural key is used.
			var allValues = new object[values.Length + 1];
			allValues [0] = amount;         
			Array.Copy (values, 0, allValues, 1, values.Length);
			return GetTextValue(key.GetKey(amount), allValues);
		}

		private string GetTextValue (string key, object[] values)
		{
			string val;         
			lock (_map) {
				// An untranslated key is shown as it stands rather than failing.
				val = !_map.ContainsKey (key) ? key : _map [key];
			}
			if (values != null && values.Length > 0) {         
				// Formatting runs only when values exist, so a text containing braces is returned
				// untouched when called without values.
				val = string.Format (val, values);
			}
			// Runs after formatting, so a literal backslash-n inside a substituted value also
			// becomes a line break.
			val = val.Replace ("\\n", "\n");
			return val;			
		}

		public void SetDataFromConfig (string config)
		{
			var map = new Dictionary<string, string> ();
			try {
				var newMap = JsonMapper.ToObject<Dictionary<string,string>> (config);
				if (newMap != null) {
					map = newMap;
					_map = map;	
					Log.Info ("LOCALIZATION : SUCCESS");
				}
			} catch (Exception ex) {
				Log.Error ("LOCALIZATION : FAILED TO READ DATA (PARSING FAILED)", ex.Message);
			}
		}

		private IDictionary<string, string> GetData (string lang)
		{
			var map = new Dictionary<string, string> ();
			var dataPath = LOCALIZATION_FILES_PATH + lang;
			Log.Info ("LOCALIZATION : TRY TO READ DATA FROM " + dataPath);
			// The requested language resource is tried first; if it can't be loaded as a
			// TextAsset, the "en" resource is loaded instead.
			var textAsset = shaco.ResourcesEx.LoadResourcesOrLocal (dataPath) as TextAsset;
			if (textAsset == null) {
				Log.Info ("LOCALIZATION : USING DEFAULT LANGUAGE en");
				dataPath = LOCALIZATION_FILES_PATH + "en";
				textAsset = shaco.ResourcesEx.LoadResourcesOrLocal (dataPath) as TextAsset;
			}
			if (textAsset != null) {
				try {
					var mapData = JsonMapper.ToObject<Dictionary<string,string>> (textAsset.text);
					if (map != null) {
						map = mapData;
						Log.Info ("LOCALIZATION : SUCCESS");
					}
				} catch (Exception ex) {
					Log.Error ("LOCALIZATION : FAILED TO READ DATA (PARSING FAILED)", ex.Message);
				}
			} else {
				Log.Info ("LOCALIZATION : FAILED TO READ DATA (DATA NOT FOUND)");
			}
			return map;	
		}
			



		public class LocalizationKey
		{
			private readonly string _singular;
			private readonly string _plural;

			public LocalizationKey(string key){
				_singular = key;
			}

			public LocalizationKey(string singular, string plural){
				_singular = singular;	
				_plural = plural;
			}

			public string GetKey(int num)
			{
				// Any count other than 1, including 0 and negatives, selects the plural key; a key
				// built from one string always returns the singular.
				var hasPlural = num != 1 && _plural != null;
				return hasPlural ? _plural : _singular;
			}
		}
	}
}
