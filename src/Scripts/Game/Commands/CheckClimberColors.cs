/*
 * Re-rolls climber colors so that no climber starts inside a combo. For each climber index (the
 * injected list, or every climber on the board when none is injected), it runs the combo finder on
 * that single index. While a combo is found, it clears the list, takes a random color from the
 * round, reinitializes the climber with that color and checks again.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    public class CheckClimberColors : Command 
    {
        public CheckClimberColors()
        {
        }

        [Inject]
        public List<int> climberIndices { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IFindCombosHelper findCombosHelper { get; set; }

        public override void Execute()
        {
            if (climberIndices == null)
            {
                climberIndices = itemHelper.GetIndices(ItemTypeId.Climber);
            }

            List<Combo> combos = new List<Combo>();
            foreach(int climberIndex in climberIndices)
            {
                Entity climber = board.GetItemAt(LayerId.Items, climberIndex);

                var indices = new List<int>() { climberIndex };
                findCombosHelper.Execute(combos, indices, true);
                // Capped at 20 re-rolls per climber, so if a combo still exists after the last try
                // the climber keeps its last random color.
                for (var i = 20; i > 0 && combos.Count > 0; i--)
                {
                    combos.Clear();
                    var newClimberColor = round.GetRandomColor(false);
                    itemFactory.InitClimber(climber, climberIndex, newClimberColor);
                    findCombosHelper.Execute(combos, indices, true);
                }
            }
        }
    }
}
