using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// An avatar item in a gacha pool (a theme) of the gachaconfig, with its chance in ten thousandths.
	public class GachaItem : IGachaItem
	{
		public int theme_id { get; private set; }
		public int item_id { get; private set; }
		/// <summary>
		/// Out of 10000 across the pool.
		/// </summary>
		public int percent { get; private set; }
		// it may come out of the pool's first draw
		public bool isFirst { get; private set; }
		// the pool's running sum of chances up to it, set by the dictionary
		public int endPercent { get; set; }

		public void Update(JSONNode data)
		{
			theme_id = data.GetInt("theme_id");
			item_id = data.GetInt("item_id");
			percent = data.GetInt("percent");
			isFirst = data.GetBoolean("is_first", false);
		}
	}
}
