/*
 * Stores one serialized JSON text per key through Update. GetSourceByLang returns the text for a
 * language code and falls back to the "en" entry when that language has no entry.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class LocalizationSource:ILocalizationSource
    {
        private Dictionary<string, string> _source = new Dictionary<string, string>();

        public LocalizationSource()
            
        {
        }
        #region ILocalizationSource implementation
        public Dictionary<string, string> source
        {
            get { return _source; }
        }

        public void Update(string key, Alsanor.Foundation.Json.JSONNode data)
        {
            source[key] = data.ToString();
        }

        public string GetSourceByLang(string lang)
        {
            if (source.ContainsKey(lang))
            {
                return source[lang];
            }
            // Throws KeyNotFoundException when neither the requested language nor "en" has been
            // stored.
            return source["en"];
        }
        #endregion
    }
}
