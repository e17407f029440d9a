/*
 * Recolors items of the tapped item's color to the companion's current color across the board, and
 * flags each changed item's scoring layers for the skill bonus effect. Nothing happens when the
 * tapped cell has no item, has no color, or already has the companion's color. Otherwise the
 * command signals a new companion color, marks the companion activated and enters the
 * item-handling phase.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    public class ActivateColorChangerCompanion : ActivateCompanion
    {
        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public SetNewCompanionColorSignal setNewCompanionColor { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        public override void Execute()
        {
            skillType = CompanionTypeId.ColorChanger;

            Entity target = board.GetItemAt(LayerId.Items, activatedIndex);

            if (target != null)
            {
                ItemColor newColor = target.GetComponent<ItemColor>(CId.ItemColor);

                if (newColor != null)
                {
                    // The color is copied before the loop because the loop overwrites newColor.id
                    // when it reaches the target's own index, since color and newColor are then
                    // the same component.
                    ColorId colorToReplace = newColor.id;

                    if (newColor.id != companion.currentColor)
                    {

                        for (int i = 0; i < board.allIndices.Count; i++)
                        {
                            // Cells the helper reports as stop-destroying or no-change-color keep
                            // their color even when it matches.
                            if (itemHelper.IsStopDestroying(i) || itemHelper.IsNoChangeColor(i))
                            {
                                continue;
                            }


                            Entity currentItem = board.GetItemAt(LayerId.Items, i);
                            ItemColor color = currentItem.GetComponent<ItemColor>(CId.ItemColor);
                            if (color != null && color.id == colorToReplace)
                            {
                                color.id = companion.currentColor;
                                currentItem.EnsureComponent(CId.UpdateViewColor);

                                //加分特效
                                AddScoreSkillAdd(currentItem);
                            }
                        }
                        // Recolors the target again, so it changes even when the helper checks
                        // skipped its own index. If the loop already changed it, this only repeats
                        // the same value.
                        newColor.id = companion.currentColor;
                        target.EnsureComponent(CId.UpdateViewColor);

                        //加分特效
                        AddScoreSkillAdd(target);

                        setNewCompanionColor.Dispatch();

                        ActivatedCompanion();
                        EnterHandleItemsPhase();
                    }
                }
            }
        }

        /// <summary>
        /// Ensures Companion_Skill_Add on every entity stacked at the item's board position that
        /// carries LayerScoring or ScoringValue. Items without a BoardPosition get nothing.
        /// </summary>
        private void AddScoreSkillAdd(Entity targetItem)
        {

            BoardPosition boardPosition = targetItem.GetComponent<BoardPosition>(CId.BoardPosition);
            if (boardPosition != null)
            {
                List<Entity> entities = board.GetItemsAt(boardPosition.index) as List<Entity>;
                for (int i = 0; i < entities.Count; i++)
                {
                    Entity each = entities[i];
                    if (each.HasComponent(CId.LayerScoring) || each.HasComponent(CId.ScoringValue))
                    {
                        each.EnsureComponent(CId.Companion_Skill_Add);
                    }
                }
            }
        }
    }
}
