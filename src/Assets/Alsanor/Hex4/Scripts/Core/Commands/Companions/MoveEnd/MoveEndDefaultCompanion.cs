/*
 * Default move-end command; Execute does nothing.
 */
namespace Alsanor.Hex4
{
    class MoveEndDefaultCompanion : strange.extensions.command.impl.Command
    {
        public override void Execute()
        {
        }
    }
}
