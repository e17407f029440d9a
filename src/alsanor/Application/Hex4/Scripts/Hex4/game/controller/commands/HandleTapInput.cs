/*
 * Routes a tap on a board cell by phase: companion activation, boost input, or normal play; taps
 * in other phases are ignored. In normal play it drives a two-tap selection. The first tap selects
 * an origin, a tap on a neighbor swaps, a tap on the same cell deselects, and a tap elsewhere
 * reselects. Selection state lives in the shared move object inherited from HandleInput.
 */
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class HandleTapInput : HandleInput
    {
        /// <summary>
        /// Index of the tapped cell.
        /// </summary>
        [Inject] public int index { get; set; }
        [Inject] public ActivateCompanionSignal activateCompanion { get; set; }
        [Inject] public ITutorial tutorial { get; set; }
        [Inject] public ILevel level { get; set; }

        [Inject] public AdvanceTutorialSignal advanceTutorial { get; set; }
        [Inject] public TutorialGemSwapSignal tutorialGemSwapSignal { get; set; }
        [Inject] public IBoost boost { get; set; }
        [Inject] public MissionDoneSignal missionDone { get; set; }
        [Inject] public BoostInputSignal boostInputSignal { get; set; }
        [Inject] public CompanionSkilltInputSignal companionSkillInputSignal { get; set; }

        /// <summary>
        /// True when no item on the tapped cell blocks input.
        /// </summary>
        private bool shouldAcceptBoostInput
        {
            get {
                return !HasComponent(CId.InputBlocking);
            }
        }

        public override void Execute()
        {
            switch (phases.currentType) {
                case PhaseType.ActivatingCompanion:
                    HandleActivationInput();
                    break;

                case PhaseType.ActivatingBoost:
                    HandleBoostInput();
                    break;

                case PhaseType.ReceivingInput:
                    HandleNormalInput();
                    break;
            }
        }

        private void HandleActivationInput()
        {
            // ColorCollect companions accept taps even on cells that block input.
            bool activationPossible = level.companionType == CompanionTypeId.ColorCollect 
                || !HasComponent(CId.InputBlocking);

            if (activationPossible) {
                companionSkillInputSignal.Dispatch(index);
            }
        }

        private void HandleBoostInput()
        {
            if (!shouldAcceptBoostInput) {
                return;
            }

            boostInputSignal.Dispatch(boost, index, advanceTutorial);
        }

        private void HandleNormalInput()
        {
            // A tutorial waiting for a touch consumes the tap before any selection logic runs.
            if (tutorial.touchToContinue) {
                advanceTutorial.Dispatch();
            }
            else if (IsSwappable(index)) {
                // A target of -1 means an earlier tap selected an origin. After ResetSelection the
                // target is -2, so the next swappable tap starts a new selection.
                if (move.target == -1) {
                    // second input
                    bool isNeighbor = board.AreNeighbors(move.origin, index);

                    if (isNeighbor) {
                        // Both cells are deselected before the swap, and dragStarted is set to
                        // true here as well.
                        move.dragStarted = true;
                        SetSelectionLayer(move.origin, false);
                        SetSelectionLayer(index, false);
                        SwapItems(move.origin, index);
                    }
                    else if (move.origin == index) {
                        ResetSelection();
                    }
                    else {
                        // no neighbour position -> new first input
                        SelectOrigin();
                        
                    }
                }
                else {
                    // Marks the origin as selected, so the next tap is handled as the second
                    // input.
                    SelectOrigin();
                    move.target = -1;
                }
            }
        }

        /// <summary>
        /// A cell is swappable when it has a swappable item and no item that blocks swapping or
        /// input.
        /// </summary>
        protected bool IsSwappable(int index)
        {
            System.Collections.Generic.IList<Entitas.Entity> entitys = board.GetItemsAt(index);
            Entitas.Entity blocker = FindByComponent(entitys, CId.SwapBlocking) ??
                                     FindByComponent(entitys, CId.InputBlocking);
            Entitas.Entity swappable = FindByComponent(entitys, CId.Swappable);

            return blocker == null && swappable != null;
        }

        /// <summary>
        /// Checks only the items on the tapped cell.
        /// </summary>
        private bool HasComponent(int compId)
        {
            System.Collections.Generic.IList<Entitas.Entity> entitys = board.GetItemsAt(index);
            Entitas.Entity itemEntity = FindByComponent(entitys, compId);

            return itemEntity != null;
        }

        /// <summary>
        /// The previous origin is deselected before the new one is stored and highlighted.
        /// </summary>
        private void SelectOrigin()
        {
            SetSelectionLayer(move.origin, false);
            move.origin = index;
            SetSelectionLayer(move.origin, true);
        }

        private void ResetSelection()
        {
            SetSelectionLayer(move.origin, false);
            move.target = -2;
        }
    }
}
