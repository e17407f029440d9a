/*
 * Marks the companion activated and enters the item-handling phase without changing the board.
 */
namespace Alsanor.Hex4
{
    public class ActivateDefaultCompanion : ActivateCompanion
    {
        public override void Execute()
        {
            ActivatedCompanion();
            EnterHandleItemsPhase();
        }
    }
}
