/*
 * Resolves an activated color-solving item. After the item is hit, the solve signal is dispatched
 * with its color, and the lightning effect is shown using the color and indices the signal left
 * behind. The item is then given a sound and marked for destruction. Three bomb kinds undo that
 * marking: stone bombs re-arm and credit one objective each firing, and both countdown kinds
 * re-arm until their round counter reaches zero.
 */
using Entitas;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class ColorSolvingSystem : ColorHandlingSystem
	{
		[Inject]
		public SolveColorsSignal solveColors {get; set;}
		
		[Inject]
		public ISettings settings {get; set;}
		
		[Inject]
		public ShowLightningBoltEffectSignal showLightningBoltEffectSignal {get; set;}
		
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game {get; set;}
		
		[Inject]
        public IItemHelper itemHelper { get; set;}
		
		[Inject]
        public IObjectives objectives { get; set;}
     
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.BoardPosition, CId.ColorSolving, CId.Activated };
		}

		protected override void Process( Entity item )
		{
			HitItem(item);	// Let item be affected by colorsolving bomb first.
			
			item.RemoveComponent(CId.ColorSolving);
			
			ColorId colorId = GetColorId( item );
			List<int> processedIndices = new List<int>();
			// The color is wrapped so the signal can replace it. It is read back after dispatch,
			// so the effect uses whatever color the signal left.
			ReturnValue<ColorId> colorValue = new ReturnValue<ColorId>{ value = colorId };
			solveColors.Dispatch( colorValue, processedIndices );
			colorId = colorValue.value;
			// processedIndices is only read after dispatch, so it carries whatever indices the
			// solve signal added.
			showLightningBoltEffectSignal.Dispatch( ItemEventId.Activated, item, processedIndices, colorId );
			
			PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
			playSound.audioId = AudioId.Rainbow;
			
			item.EnsureComponent<Damage>(CId.Damage).destroy = true;
			
			// 进行未完成的objective
			if (itemHelper.IsStoneBomb(item))
            {
				// For a stone bomb, ColorSolving is restored and Activated and Damage are dropped,
				// so the item survives and can fire again. Each firing adds 1 to its type's
				// objective.
				item.EnsureComponent(CId.ColorSolving);
                item.RemoveComponent(CId.Activated);
                item.RemoveComponent(CId.Damage);
                ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
                objectives.AddType(itemType.id, 1);
            }else if (itemHelper.IsCountDownStoneBomb(item))
			{
				// The counter for this kind lives on the CountDownRoundEndBomb component.
				var roundCount = item.GetComponent<RoundCount>(CId.CountDownRoundEndBomb);
				
                // With a counter of 3, the first two firings leave it armed (3→2, then 2→1), and
                // the third takes it to 0 and finishes it.
                roundCount.roundCount--;
                AddCountDownEvent(item, roundCount.roundCount);
                if (roundCount.roundCount > 0)
                {
                    item.EnsureComponent(CId.ColorSolving);
                    item.RemoveComponent(CId.Activated);
                    item.RemoveComponent(CId.Damage);
                }
                else
                {
                    // At zero, hitpoints are forced to 0 and the destroying Damage set above stays
                    // attached.
                    Hitpoints hitpoints = item.EnsureComponent<Hitpoints>(CId.Hitpoints);
					hitpoints.amount = 0;
                    item.AddComponent(CId.Dissolvable);
                }
			}else if (itemHelper.IsCountDownBomb(item))
            {
                // The same countdown, read from CountDownBomb. At zero only Dissolvable is ensured
                // and hitpoints are left as they are.
                RoundCount roundCount = item.GetComponent<RoundCount>(CId.CountDownBomb);
                roundCount.roundCount--;
                AddCountDownEvent(item, roundCount.roundCount);
                if (roundCount.roundCount > 0)
                {
                    item.EnsureComponent(CId.ColorSolving);
                    item.RemoveComponent(CId.Activated);
                    item.RemoveComponent(CId.Damage);
                }
                else
                {
                    item.EnsureComponent(CId.Dissolvable);
                }
            }
		}
	}
}
