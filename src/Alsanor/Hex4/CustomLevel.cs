using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A level's own settings of the levels_custom config: its energy and awards, its best avatar,
	// the items offered before it (on the first try, on a retry) and the boosts in it.
	public class CustomLevel : ICustomLevel
	{
		/// <summary>
		/// The lists are cleared and refilled by Update, never replaced, so references taken from
		/// the getters see reloads.
		/// </summary>
		private List<int> _starThresholds = new List<int>();
		private List<Custem_Level_Item> _prepareItem = new List<Custem_Level_Item>();
		private List<Custem_Level_Item> _prepareItemRetry = new List<Custem_Level_Item>();
		private List<Custem_Level_Item> _stageItem = new List<Custem_Level_Item>();

		// the level's index (its number less one)
		public int level { get; private set; }
		// set before Update: the buffs, to find the discounted items
		public IBuffDic buffDic { get; set; }
		// set before Update: the buff discount activity, null when there is none
		public IActivity activity { get; set; }
		public int energy { get; private set; }
		public int coin_award { get; private set; }
		// more coins the first time the level is won
		public int first_award { get; private set; }
		// gold when it is won with its best avatar (or any avatar when best_char is 0)
		public int best_award { get; private set; }
		public int energy_award { get; private set; }
		public int best_char { get; private set; }
		// more than 0: a hard level
		public int levelDifficulty { get; private set; }
		public string level_target { get; private set; }
		// a boss level's boss (its prefab's name ends with it)
		public string bossName { get; private set; }
		// three scores for one, two and three stars, none to keep the level's
		public IList<int> starThresholds { get { return _starThresholds; } }
		public List<Custem_Level_Item> prepareItem { get { return _prepareItem; } }
		public List<Custem_Level_Item> prepareItemRetry { get { return _prepareItemRetry; } }
		public List<Custem_Level_Item> stageItem { get { return _stageItem; } }
		// the bless of god corner: losing the level triggerBlessOfGodCornerTimes times gives the best lucky
		// bonus; it charges again blessOfGodCornerTime minutes later
		public bool isBlessOfGodCorner { get; private set; }
		public int blessOfGodCornerTime { get; private set; }
		public int triggerBlessOfGodCornerTimes { get; private set; }

		/// <summary>
		/// buffDic must be set before this when either prepare list has entries. Keys with defaults
		/// are optional; the others are read as required.
		/// </summary>
		public void Update(JSONNode data)
		{
			level = data.GetInt("level");
			energy = data.GetInt("energy");
			coin_award = data.GetInt("coin_award");
			first_award = data.GetInt("first_award");
			best_award = data.GetInt("best_award");
			energy_award = data.GetInt("energy_award");
			best_char = data.GetInt("best_char", 0);
			levelDifficulty = data.GetInt("level_difficulty", 0);
			level_target = data.GetString("level_target", string.Empty);
			bossName = data.GetString("boss_name", string.Empty);
			isBlessOfGodCorner = data.GetBoolean("is_bless_of_god_corner", false);
			blessOfGodCornerTime = data.GetInt("bless_of_god_corner_time", 0);
			triggerBlessOfGodCornerTimes = data.GetInt("trigger_bless_of_god_corner_times", 0);

			_starThresholds.Clear();
			// Without star_thresholds the list stays empty.
			foreach (JSONNode score in data.GetCollection("star_thresholds", new JSONArray()))
			{
				_starThresholds.Add(score.AsInt());
			}
			ReadItems(data.GetCollection("prepare_item"), _prepareItem, true);
			ReadItems(data.GetCollection("prepare_item_retry"), _prepareItemRetry, true);
			// Stage items get no discount, so buffDic is not used for them.
			ReadItems(data.GetCollection("stage_item"), _stageItem, false);
		}

		// buffs: the items are buffs, discounted with the buff discount activity (the boosts are skills)
		private void ReadItems(JSONArray array, List<Custem_Level_Item> items, bool buffs)
		{
			items.Clear();
			foreach (JSONNode node in array)
			{
				Custem_Level_Item item = new Custem_Level_Item();
				item.Update(node);
				IBuff buff = buffs ? buffDic.getBuffById(item.item_id) : null;
				if (buff != null && buff.discount_rate > 0)
				{
					item.item_cost_discount_rate = buff.discount_rate;
					item.activity = activity;
				}
				items.Add(item);
			}
		}
	}
}
