/*
 * Game-side calls into the per-round passive skill state, made as combos, scores, item updates,
 * charges and boss hits occur. The interface fixes only the call shapes; items arrive as Entitas
 * entities.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public interface IPassiveSkillDataPerRound_Game
	{
		void ResetAtCombo();
		void InitPassiveSkills();
		void FreezeMove(IRound round, IRoundStats roundStats);
		void FreezeMoveByCompanion();
		void UpdateFirstCombo(Combo combo);
		void UpdateCombo(Combo combo);
		void UpdateNormalScore(Entity item);
		void UpdateLayerScore(Entity item);
		void UpdateItemComponent(Entity item, List<int> affectedIndices);
		void InitGame();
		float AddCharge(float chargeNum);
		void UpdateBoss(IBoss boss, ItemEvents.Event itemEvent, IObjectives objectives, int damage);
		void UpdateBombFlag();
		void UpdateCompanionFlag();
		void UpdateCompanionFlagSp();
	}
}
