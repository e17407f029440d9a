/*
 * Language helpers built on Unity's Application.systemLanguage. They provide a cached check for
 * Japanese and a switch that turns each SystemLanguage value into a short code string.
 */
using UnityEngine;

namespace Alsanor.Utils
{
    public static class Language
    {
        /// <summary>
        /// -1 means not yet checked. The getter fills it once with 1 or 0 and reuses it afterwards,
        /// so a change of system language while running is not seen.
        /// </summary>
        static int japaneseFlag = -1;
        public static bool IsJapanese {
            get {
                if( japaneseFlag < 0 ) {
                    japaneseFlag = (Application.systemLanguage == SystemLanguage.Japanese ) ? 1 : 0;
                }

                return japaneseFlag == 1;
            }
        }

		/// <summary>
		/// Returns a fixed code per language. Chinese and ChineseSimplified both give "zh", and any
		/// language without a case, including Unknown, falls back to "en".
		/// </summary>
		public static string SystemLanguageISOCode(SystemLanguage language)
		{
			switch (language)
			{
			
			case SystemLanguage.Afrikaans: return "af";
			case SystemLanguage.Arabic: return "ar";
			case SystemLanguage.Basque: return "eu";
			case SystemLanguage.Belarusian: return "be";
			case SystemLanguage.Bulgarian: return "bg";
			case SystemLanguage.Catalan: return "ca";
			case SystemLanguage.Chinese: return "zh";
			case SystemLanguage.Czech: return "cs";
			case SystemLanguage.Danish: return "da";
			case SystemLanguage.Dutch: return "nl";
			case SystemLanguage.English: return "en";
			case SystemLanguage.Estonian: return "et";
			case SystemLanguage.Faroese: return "fo";
			case SystemLanguage.Finnish: return "fi";
			case SystemLanguage.French: return "fr";
			case SystemLanguage.German: return "de";
			case SystemLanguage.Greek: return "el";
			case SystemLanguage.Hebrew: return "he";
			case SystemLanguage.Hungarian: return "hu";
			case SystemLanguage.Icelandic: return "is";
			case SystemLanguage.Indonesian: return "id";
			case SystemLanguage.Italian: return "it";
			case SystemLanguage.Japanese: return "jp";
			case SystemLanguage.Korean: return "kr";
			case SystemLanguage.Latvian: return "lv";
			case SystemLanguage.Lithuanian: return "lt";
			case SystemLanguage.Norwegian: return "nb";
			case SystemLanguage.Polish: return "pl";
			case SystemLanguage.Portuguese: return "pt";
			case SystemLanguage.Romanian: return "ro";
			case SystemLanguage.Russian: return "ru";
			case SystemLanguage.SerboCroatian: return "sr";
			case SystemLanguage.Slovak: return "sk";
			case SystemLanguage.Slovenian: return "sl";
			case SystemLanguage.Spanish: return "es";
			case SystemLanguage.Swedish: return "sv";
			case SystemLanguage.Thai: return "th";
			case SystemLanguage.Turkish: return "tr";
			case SystemLanguage.Ukrainian: return "uk";
			case SystemLanguage.Vietnamese: return "vi";
			case SystemLanguage.ChineseSimplified: return "zh";
			case SystemLanguage.ChineseTraditional: return "zh_hant";
			default: return "en";
			}
		}
}
}
