/*
 * Hailstorm boost handler that treats every cell as selectable.
 */
namespace Alsanor.Hex4
{
    public class HandleHailstormBoost : HandleBoost
    {
        protected override bool IsSelectable(int index)
        {
            return true;
        }
    }
}
