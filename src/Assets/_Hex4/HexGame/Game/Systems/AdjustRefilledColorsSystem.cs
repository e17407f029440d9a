/*
 * Gives items that were just refilled onto the board a fresh random color from the round, then
 * clears their Refilled marker. Items without a color or board position, or marked TutorialColor
 * or NoChangeColor, keep their color but still lose the marker. A changed color flags
 * UpdateViewColor so that UpdateViewColorSystem redraws it.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class AdjustRefilledColorsSystem : Hex4System
    {
        [Inject]
        public IBoard   board { get; set; }

        [Inject]
        public IRound  round { get; set; }

        [Inject]
        public ITutorial    tutorial { get; set; }

        [Inject]
        public IColors colors { get; set; }

        protected override int[] GetTypeIds()
        {
            return new int[] {CId.Refilled};
        }

        protected override void Process(Entity item)
        {
            if(item.HasComponent(CId.ItemColor) &&
            	item.HasComponent(CId.BoardPosition) &&
                	!item.HasComponent(CId.TutorialColor)  &&
                	!item.HasComponent(CId.NoChangeColor))
            {
                ColorId   originalColor = item.GetComponent<ItemColor>(CId.ItemColor).id;
                ColorId   newColor = round.GetRandomColor(false);
                // A draw equal to the current color changes nothing, and the view update is
                // skipped.
                if(originalColor != newColor)
                {
                    item.GetComponent<ItemColor>(CId.ItemColor).id = newColor;
                    item.EnsureComponent(CId.UpdateViewColor);
                }
            }
            item.RemoveComponent(CId.Refilled);
        }
    }
}
