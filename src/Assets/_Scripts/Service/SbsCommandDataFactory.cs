using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>Makes the GM commands of the command bucket; null for an entry that is no command (no id).</summary>
	public class SbsCommandDataFactory
	{
		public SbsCommandData CreateData(JSONNode data)
		{
			if (data == null || !(data is JSONObject) || string.IsNullOrEmpty(data.GetString("id", null)))
			{
				return null;
			}
			return new SbsCommandData(data);
		}
	}
}
