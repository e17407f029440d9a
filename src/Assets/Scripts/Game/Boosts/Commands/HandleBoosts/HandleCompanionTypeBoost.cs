/*
 * Boost handler that accepts any cell whose Items-layer entity lacks the Invisible component.
 */
namespace Alsanor.Hex4
{
    public class HandleCompanionTypeBoost : HandleBoost
    {
        protected override bool IsSelectable(int index)
        {
            var item = board.GetItemAt(LayerId.Items, index);
            if (item.HasComponent(CId.Invisible)) return false;
            return true;
        }
    }
}
