/*
 * Pushes the stored screen coordinates to the entity's view for entities flagged for a position
 * update, then clears that flag.
 */
namespace Alsanor.Hex4
{
    public class RenderPositionSystem : Hex4System
    {
        [Inject]
        public IBoard board{ get;set;}

        protected override int[] GetTypeIds()
        {
            return new[] {CId.ViewComponent, CId.ScreenPosition, CId.UpdateScreenPosition};
        }

        protected override void Process(Entitas.Entity item)
        {
            var screen = item.GetComponent<ScreenPosition>(CId.ScreenPosition);
            var x = screen.x;
            var y = screen.y;

            var viewContainer = item.GetComponent<ViewComponent>(CId.ViewComponent);
            if (viewContainer.view != null)
            {
                viewContainer.view.UpdatePosition(x, y);
            }
            // Cleared even without a view, so a view attached later gets no position until the
            // flag is set again.
            item.RemoveComponent(CId.UpdateScreenPosition);
        }
    }
}
