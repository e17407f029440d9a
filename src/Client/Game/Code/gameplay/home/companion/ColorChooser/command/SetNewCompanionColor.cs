/*
 * Chooses the companion's next color and writes it to companion.currentColor. It starts from
 * round.GetRandomColor(false), then draws instead from the colors of the level's color winning
 * conditions if there are any, or otherwise from the distinct colors of items on the Items layer.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class SetNewCompanionColor : Command
	{
		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IColors colors { get; set; }

		[Inject]
		public IRound round { get; set; }

		public SetNewCompanionColor()
		{
		}

		public override void Execute()
		{
			ColorId newColor = round.GetRandomColor(false);

			if(level.colorWinningConditions.Count > 0)
			{
				// Colors are appended per condition without deduplication, so conditions {Red,
				// Blue} and {Red} give the pool Red, Blue, Red.
				IList<ColorId> colorWinningConditionColors = new List<ColorId>();
				for(int i = 0; i < level.colorWinningConditions.Count; i++)
				{
					var conditionColors = level.colorWinningConditions[i].colors;
					for(int j = 0; j < conditionColors.Count; j++)
					{
						colorWinningConditionColors.Add(conditionColors[j]);
					}
				}
				newColor = colorWinningConditionColors.Random();
			}
			else
			{
				var colorsInLevel = new List<ColorId>();

				// Color Changer changes to a color in the board.
				var coloredItems = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
				foreach(var item in coloredItems)
				{
					var colorId = item.GetComponent<ItemColor>(CId.ItemColor).id;
					if(!colorsInLevel.Contains(colorId))
					{
						colorsInLevel.Add(colorId);
					}
				}
				// With no colored items on the board, the round's random color stays.
				if(colorsInLevel.Count > 0)
				{
					newColor = colorsInLevel.Random();
				}
			}
			
			companion.currentColor = newColor;
		}
	}
}
