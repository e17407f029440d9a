using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A buff of the buff_config: a pre-level item, a lucky bonus or an avatar item's passive skill.
	// buff_type is a BuffTypeID; what param_1..param_3 mean depends on it.
	public class Buff : IBuff
	{
		public int id { get; private set; }
		// localization keys, the texts once the dictionary has localized them
		public string buff_name { get; set; }
		public string buff_desc { get; set; }
		public string icon { get; private set; }
		public int buff_type { get; private set; }
		public int param_1 { get; private set; }
		public int param_2 { get; private set; }
		public string param_3 { get; private set; }
		// what it adds to an avatar's score, skill and speed
		public int score_up { get; private set; }
		public int skill_up { get; private set; }
		public int speed_up { get; private set; }
		// the percent off its price while the buff discount activity runs (0: not discounted)
		public int discount_rate { get; private set; }
		public string tracking_name { get; private set; }

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			buff_name = data.GetString("buff_name");
			buff_desc = data.GetString("buff_desc");
			icon = data.GetString("icon");
			buff_type = data.GetInt("buff_type");
			param_1 = data.GetInt("param_1", 0);
			param_2 = data.GetInt("param_2", 0);
			param_3 = data.GetString("param_3", string.Empty);
			score_up = data.GetInt("score_up", 0);
			skill_up = data.GetInt("skill_up", 0);
			speed_up = data.GetInt("speed_up", 0);
			discount_rate = data.GetInt("discount_rate", 0);
			tracking_name = data.GetString("tracking_name", string.Empty);
		}
	}
}
