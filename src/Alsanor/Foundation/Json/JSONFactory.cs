namespace Alsanor.Foundation.Json
{
	/// <summary>Creates empty nodes to fill.</summary>
	public class JSONFactory
	{
		public JSONNode CreateObjectAsNode()
		{
			return new JSONObject();
		}

		public JSONArray CreateArray()
		{
			return new JSONArray();
		}
	}
}
