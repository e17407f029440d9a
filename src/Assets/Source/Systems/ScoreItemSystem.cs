/*
 * Scores an item flagged ToBeScored. The passive skill data first updates the item's normal score.
 * The scoring value times a multiplier is then added at the item's board index, the value is reset
 * if requested, and the flag is removed.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ScoreItemSystem : Hex4System
	{		
		[Inject]
	  	public IScore score {get; set;}
		
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDatarPer_Game {get; set;}
		
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.ScoringValue, CId.ToBeScored };
		}

		protected override void Process(Entity item)
		{
			// 计分需要判断
			passiveSkillDatarPer_Game.UpdateNormalScore(item);
			
			// The item must also carry a BoardPosition, which the matching set does not require.
			int boardIndex = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
			
			ScoringValue scoringValue = item.GetComponent<ScoringValue>(CId.ScoringValue);
			ToBeScored toBeScored = item.GetComponent<ToBeScored>(CId.ToBeScored);
			
			// The multiplier is the ToBeScored amount clamped to 1..2, so 0 scores once and 5
			// scores twice.
			int scoringMultiplier = UnityEngine.Mathf.Clamp(toBeScored.amount, 1, 2);
			score.AddScore( scoringValue.amount * scoringMultiplier, boardIndex );
			if (scoringValue.needResetAmount)
            {
                scoringValue.amount = scoringValue.resetAmount;
            }
			item.RemoveComponent( CId.ToBeScored );
		}
	}
}
