/*
 * Handles a drag between two board cells. During the input phase, once a drag has started, it
 * swaps the items of two neighboring cells if neither cell blocks swapping or input and both hold
 * a swappable item. Outside the input phase it only logs drags that arrive in unexpected phases.
 * It uses the selection and swap helpers inherited from HandleInput and clears the drag flag at
 * the end.
 */
using Alsanor.Hex4;
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{

    public class HandleDragInputSignal:Signal<PairData>
    {
    }
    public class HandleDragInput : HandleInput
    {
        /// <summary>
        /// The injected payload of HandleDragInputSignal, giving the origin and target cell
        /// indices.
        /// </summary>
        [Inject] public PairData pair { get; set; }

        public override void Execute()
        {
			if (phases.currentType == PhaseType.ReceivingInput && move.dragStarted) {
                int origin = pair.originIndex;
                int target = pair.targetIndex;
                // Non-neighbors return early. Like the blocked case below, this skips the reset of
                // move.dragStarted at the end, so the flag stays set.
                bool isNeighbor = board.AreNeighbors(origin, target);

                if (!isNeighbor) {
                    return;
                }

                System.Collections.Generic.IList<Entitas.Entity> originItems = board.GetItemsAt(origin);
                System.Collections.Generic.IList<Entitas.Entity> targetItems = board.GetItemsAt(target);
                bool swapBlocked = HasBlocker(originItems, targetItems, CId.SwapBlocking);
                bool inputBlocked = HasBlocker(originItems, targetItems, CId.InputBlocking);

                if (swapBlocked || inputBlocked) {
                    return;
                }

                // Both cells must hold a swappable item; otherwise nothing is swapped and the drag
                // flag is cleared.
                Entitas.Entity originSwappable = FindByComponent(originItems, CId.Swappable);
                Entitas.Entity targetSwappable = FindByComponent(targetItems, CId.Swappable);
                bool hasSwappables = originSwappable != null && targetSwappable != null;

                if (hasSwappables) {
                    // The origin's selection highlight is cleared before the swap.
                    SetSelectionLayer(move.origin, false);
                    SwapItems(origin, target);
                }
            }
			else if (
				phases.currentType != PhaseType.RenderSnappingIn
				&& phases.currentType != PhaseType.RenderSnappingBack
				&& phases.currentType != PhaseType.RenderRefilling
				&& phases.currentType != PhaseType.RenderDissolving
				&& phases.currentType != PhaseType.HandleItems
				&& phases.currentType != PhaseType.ReceivingInput
				&& phases.currentType != PhaseType.RenderResultingBoard
				&& phases.currentType != PhaseType.ActivatingCompanion
				&& phases.currentType != PhaseType.TurnEndActions
				&& phases.currentType != PhaseType.CleaningUp
				&& phases.currentType != PhaseType.Scoring
				&& phases.currentType != PhaseType.RenderInitialBoard
				&& phases.currentType != PhaseType.AdjustRefilledColors
				&& phases.currentType != PhaseType.Pausing
                && phases.currentType != PhaseType.Losing
				&& phases.currentType != PhaseType.Winning
				&& phases.currentType != PhaseType.ActivatingBoost
				&& phases.currentType != PhaseType.RenderBoostAnimation
				&& phases.currentType != PhaseType.BossAction
				&& phases.currentType != PhaseType.LastHurrahRenderItemPlacing
				&& phases.currentType != PhaseType.LastHurrahRenderFireworks
				&& phases.currentType != PhaseType.LastHurrahHandleItems
				&& phases.currentType != PhaseType.LastHurrahScoring
				&& phases.currentType != PhaseType.LastHurrahCleanUp) {
                
				// Reached only when the current phase is none of the listed ones; the listed
				// phases ignore the drag silently.
				Log.Warning("HandleDragInput drag error " + phases.currentType, string.Empty);
			}
            move.dragStarted = false;

        }

        /// <summary>
        /// Origin items are searched first; the target list is searched only when the origin has no
        /// blocker.
        /// </summary>
        private bool HasBlocker(IList<Entitas.Entity> origins, IList<Entitas.Entity> targets, int compId)
        {
            Entitas.Entity blocker = FindByComponent(origins, compId) ?? FindByComponent(targets, compId);

            return blocker != null;
        }
    }
}
