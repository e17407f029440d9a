/*
 * Takes JSON data under a key and returns a source string for a language.
 */
namespace Alsanor.Hex4
{
	public interface ILocalizationSource
	{
		void Update(string key, Alsanor.Foundation.Json.JSONNode data);
		string GetSourceByLang(string lang);
	}
}
