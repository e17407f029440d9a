using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Sets up per-round state from the level and settings before the board is initialised.
	/// </summary>
	public class InitRound:Command
	{
		[Inject]
		public IRound round { get; set; }
		[Inject]
		public ILevel level { get; set; }
		[Inject]
		public ISettings settings { get; set; }
		[Inject]
		public IViralSpread viral { get; set; }
		[Inject]
		public IColors colors { get; set; }
		[Inject]
		public IPassiveSkillDataPerRound passiveSkillData { get; set; }
		
		public override void Execute ()
		{
			// A new dictionary, so changes to the round's percentages never modify the level's own
			// table.
			round.colorSpawnPercentages = new Dictionary<ColorId, int>(level.colorSpawnPercentages);
			round.maxMoves = level.maxMoves;
			round.comboMinLength = settings.comboMinLength;
			round.gameMode = GameMode.Init;
			round.showHint = true;


			viral.movesWithoutSpread = 1; //don't spread for a move at the beginning of the round.

			//add all the item special item length from either the settings or the preventItem setting.
			var specialItemLength = !level.preventItems.Contains(ItemTypeId.Bullet) ? settings.comboBulletLength : int.MaxValue;
			round.AddSpecialLength(ItemTypeId.Bullet, specialItemLength);
			
			specialItemLength = !level.preventItems.Contains(ItemTypeId.Bomb) ? settings.comboBombLength : int.MaxValue;
			round.AddSpecialLength(ItemTypeId.Bomb, specialItemLength);
			
			specialItemLength = !level.preventItems.Contains(ItemTypeId.Rainbow) ? settings.comboRainbowLength : int.MaxValue;
			round.AddSpecialLength(ItemTypeId.Rainbow, specialItemLength);

			round.colorOrder = GetColorList();
		}

		/// <summary>
		/// The colors from colorSpawningOrder come first, in that order, and the rest follow in
		/// random order. For example, with allColors A,B,C,D,E and order C,A, the result is C,A
		/// followed by B,D,E shuffled.
		/// </summary>
		private List<ColorId> GetColorList(){
			var remainingColors = new List<ColorId>(colors.allColors);
			var fullSortedList = new List<ColorId> ();
			
			//first add the colors that are in the spawn order
			for(int i=0; i< level.colorSpawningOrder.Count; i++){
				var color = level.colorSpawningOrder[i];
				remainingColors.Remove(color);
				fullSortedList.Add(color);
			}

			//add the rest of the colors randomly to the end
			for(int i=0, l = remainingColors.Count; i < l; i++){
				var color = remainingColors.Random();
				fullSortedList.Add(color);
				remainingColors.Remove(color);
			}

			return fullSortedList;
		}
	}
}
