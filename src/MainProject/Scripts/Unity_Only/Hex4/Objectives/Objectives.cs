/*
 * Counts what was cleared during a level: totals per color, item type and companion skill, and
 * fractional item amounts. The "omc" tables hold counts for the current move only.
 * CountOneMoveClear folds them into per-key maxima and then empties them, so the maxima hold the
 * best single move. AddType also reports bombs and event drops to the injected user while an event
 * map with an open ranking is running.
 */
using System.Collections.Generic;
using Alsanor.Utils;


namespace Alsanor.Hex4
{
	public class Objectives : IObjectives
	{
		private IDictionary<ColorId, int> _colors = new Dictionary<ColorId, int> ();
		private IDictionary<ItemTypeId, int> _types = new Dictionary<ItemTypeId, int> ();
		private IDictionary<ItemTypeId, float> _types_float = new Dictionary<ItemTypeId, float> ();
		private IDictionary<CompanionTypeId, int> skills = new Dictionary<CompanionTypeId, int> ();
		private IDictionary<ColorId, int> _omc_colors = new Dictionary<ColorId, int> ();
		private IDictionary<ItemTypeId, int> _omc_types = new Dictionary<ItemTypeId, int> ();
		private IDictionary<ColorId, int> _omc_colors_max = new Dictionary<ColorId, int> ();
		private IDictionary<ItemTypeId, int> _omc_types_max = new Dictionary<ItemTypeId, int> ();

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IActivityConfig activityConfig { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[PostConstruct]
		public void Reset ()
		{
			_colors.Clear ();
			_types.Clear ();
			_types_float.Clear ();
			skills.Clear ();

			_omc_colors.Clear ();
			_omc_colors_max.Clear ();
			_omc_types.Clear ();
			_omc_types_max.Clear ();
            count = 0;
		}

		public IDictionary<ColorId, int> colors { get { return _colors; } }

		public IDictionary<ItemTypeId, int> types { get { return _types; } }

        private static int count=0;
		public void AddSkill (CompanionTypeId skillType, int num = 1)
		{
			skills.EnsureValue (skillType, 0);
			skills [skillType] += num;
		}

		public void AddType (ItemTypeId type, int num = 1)
		{
			// These user counters go up by 1 for each call, whatever num is.
			if (activityConfig.openOfficialRank && levelList.isInEventMap) {


				if (IsBomb (type)) {
					user.AddEventBombTimes (activityConfig.eventMapId, 1);
				}
				if (type == ItemTypeId.EventDrop1) {
					
					user.AddEventDropTimes (activityConfig.eventMapId, 1);
				}
			}

			// Each type goes into both the level total and the current-move table, and AddColor
			// does the same for colors.
			AddCount (this._types, type, num);
			AddCount (this._omc_types, type, num);
		}

		private bool IsBomb (ItemTypeId type)
		{
			// Nine ordinary special types count as bombs here; the stone-bomb types are not
			// included.
			return type == ItemTypeId.Bullet || type == ItemTypeId.BulletBomb || type == ItemTypeId.BulletStar || type == ItemTypeId.DoubleBomb || type == ItemTypeId.DoubleRainbow || type == ItemTypeId.RainBomb || type == ItemTypeId.Rainbow || type == ItemTypeId.RainBullet || type == ItemTypeId.Bomb;
		}

		public void AddTypeFloat (ItemTypeId type, float num = 0f)
		{
			// The key goes through EnsureValue with a default of 0 before the addition, so the
			// first call starts from that default.
			_types_float.EnsureValue (type, 0f);
			_types_float [type] += num;
		}

		public float GetTypeFloat (ItemTypeId type)
		{
			_types_float.EnsureValue (type, 0f);
			return _types_float [type];
		}

		public int GetTypeCount (ItemTypeId type)
		{
			int num = GetCount (_types, type);
			// The float part is truncated before it is added: 3 whole plus 2.7 fractional gives 3
			// + 2 = 5.
			num += (int)(GetTypeFloat (type));
			return num;
		}

		public void AddColor (ColorId color, int num = 1)
		{
			AddCount (this._colors, color, num);
			AddCount (this._omc_colors, color, num);
		}

		public int GetColorCount (ColorId color)
		{
			return GetCount (_colors, color);
		}

		public int GetColorCount (IList<ColorId> colors)
		{
			int num = 0;
			// A color listed twice is counted twice.
			foreach (var color in colors) {
				num += GetColorCount (color);
			}
			return num;
		}

		public int GetSkillCount (CompanionTypeId skillType)
		{
			skills.EnsureValue (skillType, 0);
			return skills [skillType];
		}

		public int GetTotalSkillCount ()
		{
			int num = 0;

			foreach (var skill in skills) {
				num += skill.Value;
			}

			return num;
		}

		public int GetOMCTypeCount (ItemTypeId type)
		{
			// Reads the best single-move count, not the move in progress, so a move only counts
			// here after CountOneMoveClear has run.
			return GetCount (_omc_types_max, type);
		}

		public int GetOMCColorCount (ColorId color)
		{
			return GetCount (_omc_colors_max, color);
		}

		public void CountOneMoveClear ()
		{
			foreach (var pair in _omc_colors) {
				// A key is updated when it is new or when this move beat the old maximum. With Red
				// at 4, a move clearing 6 Red sets 6; a later move clearing 3 Red leaves it at 6.
				if (!this._omc_colors_max.ContainsKey (pair.Key) || this._omc_colors_max [pair.Key] < pair.Value) {
					this._omc_colors_max [pair.Key] = pair.Value;
				}
			}

			this._omc_colors.Clear ();

			foreach (var pair in _omc_types) {
				if (!this._omc_types_max.ContainsKey (pair.Key) || this._omc_types_max [pair.Key] < pair.Value) {
					this._omc_types_max [pair.Key] = pair.Value;
				}
			}

			this._omc_types.Clear ();
		}

		private void AddCount<T> (IDictionary<T, int> dict, T key, int value)
		{
			dict.EnsureValue (key, 0);
			dict [key] += value;
		}

		private int GetCount<T> (IDictionary<T, int> dict, T key)
		{
			dict.EnsureValue (key, 0);
			return dict [key];
		}

		public int GetTypeBaseCount (ItemTypeId typeID)
		{
			// Unlike GetTypeCount, this leaves out the fractional amounts.
			return GetCount (_types, typeID);
		}
	}
}
