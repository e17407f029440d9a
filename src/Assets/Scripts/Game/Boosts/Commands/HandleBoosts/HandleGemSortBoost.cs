/*
 * Gem-sort boost handler whose IsSelectable always returns false, so the shared Execute in
 * HandleBoost never adds input, highlights a cell or accepts the action for a tap.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    internal class HandleGemSortBoost : HandleBoost
    {
        [Inject]
        public FindSolvableColorsSignal findSolvableColors { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        [Inject]
        public EnterRenderDissolvingSignal enterRenderDissolving { get; set; }
        [Inject]
        public ISettings settings { get; set; }
        [Inject]
        public IRound round { get; set; }

        protected override bool IsSelectable(int index)
        {
            return false;
        }
    }
}
