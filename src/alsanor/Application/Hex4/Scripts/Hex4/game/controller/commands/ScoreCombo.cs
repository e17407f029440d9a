/*
 * Gives a combo's whole score to its center item and keeps the other combo items from scoring.
 */
using UnityEngine;
using Alsanor.Hex4;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ScoreCombo : Command
    {
        [Inject] public Combo combo { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public IBoard board { get; set; }

        public override void Execute()
        {
            
            int cCount = combo.items.Count;
            // The score grows with the square of the combo size: 4 items with scoreComboItem 10
            // give 160.
            int score = cCount * cCount * settings.scoreComboItem;
            for (int i = 0; i < cCount; ++i) {
                int index = combo.items[i];
                Entitas.Entity item = board.GetItemAt(LayerId.Items, index);

                if (index == combo.center) {
                    ScoringValue scoringValue = item.EnsureComponent<ScoringValue>(CId.ScoringValue);
                    scoringValue.amount = score;
                }
                else {
                    // Non-center items are prevented from getting any scoring value or being
                    // scored.
                    item.PreventComponent(CId.ScoringValue);
                    item.PreventComponent(CId.ToBeScored);
                }
            }
        }
    }
}
