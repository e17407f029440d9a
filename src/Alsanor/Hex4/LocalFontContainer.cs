using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	// The scene's holder of the language the texts are shown in ("jp", "en", ...): the device's language
	// until the player picks one in the settings, which is kept for the next starts.
	public class LocalFontContainer : MonoBehaviour
	{
		private const string LANGUAGE_KEY = "language";

		public static LocalFontContainer Instance { get; private set; }

		public string language {
			get {
				// Until a language is set, this falls back to the device's language on every read;
				// reading never stores anything.
				return PlayerPrefs.GetString(LANGUAGE_KEY, Language.SystemLanguageISOCode(Application.systemLanguage));
			}
			set {
				PlayerPrefs.SetString(LANGUAGE_KEY, value);
				// Written to disk at once, so the pick is kept even if the app never quits
				// normally.
				PlayerPrefs.Save();
			}
		}

		void Awake()
		{
			Instance = this;
		}
	}
}
