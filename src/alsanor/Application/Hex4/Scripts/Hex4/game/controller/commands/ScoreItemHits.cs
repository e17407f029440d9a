/*
 * Scores the damage dealt to a layered item. Hits are counted from hitpoints and damage, and each
 * hit is valued by whether the item type is a level objective. The value may then be scaled, and
 * it is added to the score at the item's board position.
 */
using System;
using UnityEngine;
using Alsanor.Hex4;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ScoreItemHits : Command
    {
        [Inject] public Entitas.Entity item { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public ISettings settings { get; set; }
		[Inject] public ILevel level { get; set; }
        [Inject] public IColors colors { get; set; }
        [Inject] public IBoard board { get; set; }

        [Inject] public IPassiveSkillDataPerRound_Game passiveSkillDatarPer_Game { get; set; }

        [Inject] public IUIState uiState { get; set; }

        public override void Execute()
        {
            // Items missing any of the four required components are not scored.
            if (!HasRequiredComponents(item)) {
                return;
            }
            passiveSkillDatarPer_Game.UpdateLayerScore(item);

            Hitpoints hitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints);
            Damage damage = item.GetComponent<Damage>(CId.Damage);
            // A destroying hit counts all remaining hitpoints, otherwise one hit counts. Hitpoints
            // 3 gives 3 or 1, and hitpoints 0 gives 0.
            int hits = damage.destroy ? hitpoints.amount : Math.Min(1, hitpoints.amount);
            ItemTypeId itemTypeId = item.GetComponent<ItemType>(CId.ItemType).id;
            bool isObjective = level.IsObjectiveType(itemTypeId);
            int singleHitValue = isObjective ? settings.scoreObjectiveLayer : settings.scoreObstacleLayer;
            int value = singleHitValue * hits;

            BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);

            Score_Scale ss = item.GetComponent<Score_Scale>(CId.Score_Scale);
            if (ss != null) {
                if (ss.scale > 0) {
                    // Value 20 at scale 1.5 gives a delta of 10: the base score gains 20, the
                    // happiness score gains 10, and the item scores 30. The scale is then zeroed
                    // so it applies only once.
                    int deltaScore = (int)(value * ss.scale) - value;

                    uiState.victoryView.baseScore += value;
                    uiState.victoryView.happinessScore += deltaScore;
                    value += deltaScore;
                }
                ss.scale = 0;
            }
			BuffArg buff = item.GetComponent<BuffArg>(CId.Score_More);
            // Skill-sourced buffs credit the scaled value to amountBySkill and are then removed.
            if (buff != null && buff.isSkill) {
                score.amountBySkill += value;
				item.RemoveComponent(CId.Score_More);
            }

			score.AddScore(value,boardPosition.index);
        }

        private bool HasRequiredComponents(Entitas.Entity item)
        {
            return
                item.HasComponent(CId.LayerScoring) &&
                item.HasComponent(CId.ItemType) &&
                item.HasComponent(CId.Hitpoints) &&
                item.HasComponent(CId.Damage);
        }
    }
}
