/*
 * Localized texts by key, filled in from a config string.
 */
namespace Alsanor.Hex4
{
	public interface ILocalizationService
	{
		string GetText(string key, params object[] values);
		void SetDataFromConfig(string config);
	}
}
