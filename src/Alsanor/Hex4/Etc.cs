/*
 * Reads the gacha cost from the "content" node, falling back to 0 when the key is absent.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class Etc : IEtc, IUpdateable
	{
		private const string GACHA_COST_KEY = "GACHA_COST_KEY";

		public int gacha_cost {get;set;}

		public Etc ()
		{
		}

		public void Update (JSONNode data)
		{
			JSONNode content = data.GetNode("content");
			gacha_cost = content.GetInt(GACHA_COST_KEY,0);
		}
	}
}
