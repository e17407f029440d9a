/*
 * Shared tap handling for boosts, where subclasses only decide which cells are selectable. Execute
 * toggles the tapped cell in the boost's input, highlights or un-highlights it through the
 * selection signal, and accepts the action once the input is complete.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public abstract class HandleBoost : Command
    {
        [Inject]
        public int index { get; set; }

        [Inject]
        public IBoost boost { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public SetSelectionSignal setSelection { get; set; }

        public override void Execute()
        {
            // Negative indices are ignored outright.
            if (index < 0)
                return;

            if (IsSelectable(index))
            {
                if (boost.IsSelected(index))
                {
                    AddSelectionLayer(index);
                    boost.RemoveInput(index);
                }
                else
                {
                    SelectInput();
                    // This is checked right after AddInput, so the tap that fills the last slot
                    // triggers AcceptAction.
                    if (boost.isInputComplete)
                    {
                        boost.AcceptAction();
                    }
                }
            }
        }

        private void SelectInput()
        {
            boost.AddInput(index);
            AddSelectionLayer(index, true);
        }

        protected void AddSelectionLayer(int itemIndex, bool selected = false)
        {
            setSelection.Dispatch(itemIndex, selected);
        }

        protected abstract bool IsSelectable(int index);
    }
}
