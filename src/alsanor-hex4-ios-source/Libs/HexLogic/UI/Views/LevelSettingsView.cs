/*
 * Holds a level editor's settings in public auto-properties and exposes them to the
 * ILevelSettingsView interface through properties that read and write those same backing values.
 * Nine LevelSettingsIcon lists carry per-color and per-item values. Refresh or Reset replaces each
 * list with an empty one, the Add methods then append one icon per call, and the Get methods read
 * back an icon's amount by its position in that list, which is the order of the Add calls. Boss
 * and spawning-set selections map between names and stored indices, and three events hand close
 * and recalculation requests to listeners.
 */
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Alsanor.Hex4
{
	public class LevelSettingsView : WireableView, ILevelSettingsView
	{
		public event Action onClose;

		public event Action onCalculateMasteryValues;

		public event Action onCalculateObjectiveValues;

		#region View implementations

		public string __levelName { get; set;}

		public string __levelNum { get; set;}

		public string[] __companionSelectionList { get; set;}

		public int __companionSelectedIndex { get; set;}

		public bool __copyLevel { get; set;}

		public string[] __bossSelectionList { get; set;}

		public int __bossSelectedIndex { get; set;}

		public string[] __availableSpawningSetNames { get; set;}

		public int __spawningSetIndex { get; set;}

		public int __moves { get; set;}

		public int __companionCharge { get; set;}

		public int __acsMIN { get; set;}

		public int __acsMAX { get; set;}

		public int __climberAmount { get; set;}

		public bool __bombs { get; set;}

		public bool __bullets { get; set;}

		public bool __rainbows { get; set;}

		public bool __merging { get; set;}

		public int[] __mastery { get; set;}

		public bool __combineObjectives { get; set;}

		public int __minScore { get; set;}

		public bool movesOver { get; set;}

		/// <summary>
		/// Each list must be created by Refresh or Reset before any Add or Get call on it; until
		/// then it is null.
		/// </summary>
		public List<LevelSettingsIcon> __objectivesColors { get; set; }
		public List<LevelSettingsIcon> __objectivesItems { get; set; }
		public List<LevelSettingsIcon> __colorOrderItems { get; set; }
		public List<LevelSettingsIcon> __dirtSpawnRatioItems { get; set; }
		public List<LevelSettingsIcon> __minSpawnRationItems { get; set; }
		public List<LevelSettingsIcon> __maxSpawnRationItems { get; set; }
		public List<LevelSettingsIcon> __totalMinSpawnItems { get; set; }
		public List<LevelSettingsIcon> __totalMaxSpawnItems { get; set; }
		public List<LevelSettingsIcon> __objectivesSkills { get; set; }

		public string title {
			set{ __levelName = value;}
			get{ return __levelName;}
		}

		public int minScore {
			set{ __minScore = value; }
			get{ return __minScore;}
		}

		public string levelNum {
			set{ __levelNum = value;}
			get { return __levelNum; }
		} 

		public bool copyLevel
		{
			set{ __copyLevel = value; }
			get { return __copyLevel; }
		}

		public int selectedCompanion {
			set{ __companionSelectedIndex = value;}
			get { return __companionSelectedIndex; }
		}

		public int companionCharge {
			set{ __companionCharge = value; }
			get { return __companionCharge; }
		}

		public int moves {
			set{ __moves = value; }
			get { return __moves; }
		}

		public int acsMin {
			set{ __acsMIN = value; }
			get { return __acsMIN; }
		}

		public int acsMax {
			set{ __acsMAX = value; }
			get { return __acsMAX; }
		}

		public int amountClimbers {
			set{ __climberAmount = value; }
			get { return __climberAmount; }
		}

		public bool combinedColors {
			set{ __combineObjectives = value; }
			get { return __combineObjectives; }
		}

		public bool bombs {
			set{ __bombs = value; }
			get { return __bombs; }
		}

		public bool bullets {
			set { __bullets = value; }
			get { return __bullets; }
		}

		public bool rainbows {
			set { __rainbows = value; }
			get { return __rainbows; }
		}

		public bool merging {
			set { __merging = value; }
			get { return __merging; }
		}

		/// <summary>
		/// The setter always allocates three slots and copies the given values in order, so it
		/// accepts at most three entries; for example [100, 250] is stored as [100, 250, 0]. The
		/// getter returns a new list built from the array, so editing that list does not change the
		/// stored thresholds.
		/// </summary>
		public IList<int> starThresholds {
			set { 
				__mastery = new int[3];

				for (int i = 0; i < value.Count; i++) {
					__mastery [i] = value [i];
				}
			}
			get {
				return new List<int> (__mastery);
			}
		}

		public List<string> availableSpawningSetNames {
			set { 
				// The list is copied into an array, and it must be set before
				// selectedSpawningSetName is used, since both accessors of that property index
				// into this array.
				__availableSpawningSetNames = value.ToArray ();
			}
		}

		public string selectedSpawningSetName {
			set { 
				// A name not in the list gives -1 from Array.IndexOf and is stored as 0, so an
				// unknown name selects the first set.
				var i = Array.IndexOf (__availableSpawningSetNames, value);
				__spawningSetIndex = (i < 0) ? 0 : i;
			}
			get { 
				// Any index of zero or below returns the first entry.
				return (__spawningSetIndex <= 0) 
					? __availableSpawningSetNames [0]
					: __availableSpawningSetNames [__spawningSetIndex];
			}
		}

		public List<string> availableBossNames {
			set { 
				__bossSelectionList = value.ToArray ();
			}
		}

		public string selectedBossName {
			set { 
				// As with spawning sets, an unknown boss name is stored as index 0.
				int i = Array.IndexOf (__bossSelectionList, value);
				__bossSelectedIndex = (i < 0) ? 0 : i;
			}
			get { 
				// At index 0 the getter returns the literal string "0" rather than the first list
				// entry, so the boss at position 0 is never returned by name.
				return (__bossSelectedIndex <= 0) 
					? "0" 
						: __bossSelectionList [__bossSelectedIndex];
			}
		}

		/// <summary>
		/// Builds the same nine empty lists as Reset and also reloads the companion names, so any
		/// icons added before this call are discarded.
		/// </summary>
		public override void Refresh ()
		{
			//refresh all level parameters
			__objectivesItems = new List<LevelSettingsIcon>();
			__objectivesColors = new List<LevelSettingsIcon>();
			__colorOrderItems = new List<LevelSettingsIcon>();
			__dirtSpawnRatioItems = new List<LevelSettingsIcon>();
			__objectivesSkills = new List<LevelSettingsIcon>();
			__minSpawnRationItems = new List<LevelSettingsIcon>();
			__maxSpawnRationItems = new List<LevelSettingsIcon>();
			__totalMinSpawnItems = new List<LevelSettingsIcon>();
			__totalMaxSpawnItems = new List<LevelSettingsIcon> ();

			InitCompanionSelection ();
		}

		public void Reset ()
		{
			__objectivesItems = new List<LevelSettingsIcon>();
			__objectivesColors = new List<LevelSettingsIcon>();
			__colorOrderItems = new List<LevelSettingsIcon>();
			__dirtSpawnRatioItems = new List<LevelSettingsIcon>();
			__objectivesSkills = new List<LevelSettingsIcon>();
			__minSpawnRationItems = new List<LevelSettingsIcon>();
			__maxSpawnRationItems = new List<LevelSettingsIcon>();
			__totalMaxSpawnItems = new List<LevelSettingsIcon> ();
			__totalMinSpawnItems = new List<LevelSettingsIcon>();
		}

		public void Close ()
		{
			onClose ();
		}

		public void AddColorOrder (int index, string spriteId, int ratio, ColorId colorID)
		{
			// The color's enum name becomes the icon label and ratio becomes its amount; the icon
			// is appended, so its position for GetColorOrder is the number of icons added before
			// it.
			__colorOrderItems.Add (new LevelSettingsIcon(colorID.ToString (),ratio));
		}

		public void AddMinSpawnRatio (int index, string spriteId, int ratio, string typeID)
		{
			__minSpawnRationItems.Add (new LevelSettingsIcon(typeID.ToString (),ratio));
		}

		public void AddMaxSpawnRatio (int index, string spriteId, int ratio, string typeID)
		{
			__maxSpawnRationItems.Add (new LevelSettingsIcon(typeID.ToString (),ratio));
		}

		public void AddTotalMaxSpawnRatio (int index, string spriteId, int ratio, string typeID)
		{
			__totalMaxSpawnItems.Add (new LevelSettingsIcon(typeID.ToString (),ratio));
		}

		public void AddTotalMinSpawnRation (int index, string spriteId, int ration, string typeID)
		{
			__totalMinSpawnItems.Add (new LevelSettingsIcon (typeID.ToString(), ration));
		}

		public void AddDirtSpawnRatio (int index, string spriteId, int ratio, string typeID)
		{
			__dirtSpawnRatioItems.Add (new LevelSettingsIcon(typeID.ToString (), ratio));
		}

		public void AddColorObjective (int index, string spriteId, int count, ColorId colorID)
		{
			__objectivesColors.Add (new LevelSettingsIcon (colorID.ToString (), count));
		}

		public void AddItemObjective (int index, string spriteId, int count, ItemTypeId typeID)
		{
			__objectivesItems.Add(new LevelSettingsIcon(typeID.ToString (), count));
		}

		/// <summary>
		/// Skill objectives are labelled directly by the given string rather than by an enum name.
		/// </summary>
		public void AddSkillObjective (int index, string skillType, int count)
		{
			__objectivesSkills.Add (new LevelSettingsIcon(skillType,count));
		}

		/// <summary>
		/// Reads by list position; an index at or beyond the number of icons added since the last
		/// Refresh or Reset throws ArgumentOutOfRangeException.
		/// </summary>
		public int GetColorOrder (int index)
		{
			return __colorOrderItems [index]._amount;
		}

		public int GetDirtSpawnRatio (int index)
		{
			return __dirtSpawnRatioItems [index]._amount;
		}

		public int GetSpawnItemMin (int index)
		{
			return __minSpawnRationItems[index]._amount;
		}

		public int GetSpawnItemMax (int index)
		{
			return __maxSpawnRationItems [index]._amount;
		}

		public int GetSpawnTotalItemMax (int index)
		{
			return __totalMaxSpawnItems [index]._amount;
		}

		public int GetSpawnTotalItemMin (int index)
		{
			return __totalMinSpawnItems [index]._amount;
		}

		public int GetColorObjective (int index)
		{
			return __objectivesColors [index]._amount;
		}

		public int GetItemObjective (int index)
		{
			return __objectivesItems [index]._amount;
		}

		public int GetSkillObjective (int indx)
		{
			return __objectivesSkills [indx]._amount;
		}

		#endregion

		void InitCompanionSelection ()
		{
			// The companion list is rebuilt from the names EnumUtils gives for CompanionTypeId
			// each time Refresh runs.
			var companions = Alsanor.Utils.EnumUtils.EnumToStringList<CompanionTypeId> ();

			__companionSelectionList = companions.ToArray ();
		}

		public void OnCalculateMasteryValues ()
		{
			// With no subscriber the call does nothing instead of throwing.
			if (onCalculateMasteryValues != null) {
				onCalculateMasteryValues.Invoke ();
			}
		}

		public void OnCalculateObjectiveValues ()
		{
			if (onCalculateObjectiveValues != null) {
				onCalculateObjectiveValues.Invoke ();
			}
		}
	}
}
