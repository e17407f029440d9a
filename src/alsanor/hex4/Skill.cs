using System;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A skill of the skillconfig: a companion's skill (skill_type a CompanionTypeId) or a boost's
	// (skill_type a BoostType). What param_1..param_3 mean depends on the type.
	public class Skill : ISkill
	{
		private int _cost1;
		private int _cost3;

		public int id { get; private set; }
		// the localization key, the text once the dictionary has localized it
		public string name { get; set; }
		public string detailKey { get; private set; }
		// the text of detailKey, set by the mediators that show it
		public string detail { get; set; }
		public string icon { get; private set; }
		public string user_guide_key { get; private set; }
		public int skill_type { get; private set; }
		// the charge a companion needs to use it
		public int charge { get; private set; }
		// more than 0: the player picks the skill's target
		public int selection { get; private set; }
		public int param_1 { get; private set; }
		public int param_2 { get; private set; }
		public string param_3 { get; private set; }
		public int bossDamage { get; private set; }
		// the prices of one and of three, less the discount while it runs
		public int cost_1 { get { return Discounted(_cost1); } }
		public int cost_3 { get { return Discounted(_cost3); } }
		// the percent off while the skill discount activity runs
		public int discount_rate { get; private set; }
		// the skill discount activity, null when there is none
		public IActivity activity { get; set; }

		public bool IsDiscount
		{
			get
			{
				if (activity == null)
				{
					return false;
				}
				DateTime now = DateTime.Now;
				return activity.start_time <= now && now <= activity.over_time;
			}
		}

		private int Discounted(int cost)
		{
			if (IsDiscount && discount_rate > 0)
			{
				return cost * (100 - discount_rate) / 100;
			}
			return cost;
		}

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			name = data.GetString("name");
			detailKey = data.GetString("detail_key");
			icon = data.GetString("icon");
			user_guide_key = data.GetString("user_guide_key");
			skill_type = data.GetInt("skill_type");
			charge = data.GetInt("charge", 0);
			selection = data.GetInt("selection", 0);
			param_1 = data.GetInt("param_1", 0);
			param_2 = data.GetInt("param_2", 0);
			param_3 = data.GetString("param_3", string.Empty);
			bossDamage = data.GetInt("boss_damage", 0);
			_cost1 = data.GetInt("cost_1", 0);
			_cost3 = data.GetInt("cost_3", 0);
			discount_rate = data.GetInt("discount_rate", 0);
		}
	}
}
