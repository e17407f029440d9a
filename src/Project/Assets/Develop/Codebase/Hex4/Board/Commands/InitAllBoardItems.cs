/*
 * Spawns the initial item stack on every board index from 0 to count - 1 via
 * AddNewItemStackSignal, then dispatches RespawnMagnetsSignal once, after all stacks exist.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class InitAllBoardItems : Command
    {
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public AddNewItemStackSignal addNewItemStack { get; set; }
        [Inject]
        public RespawnMagnetsSignal respawnMagnets { get; set; }

        public override void Execute()
        {
            for (var i = 0; i < board.count; i++)
            {
                addNewItemStack.Dispatch(i);
            }

            respawnMagnets.Dispatch();
        }
    }
}
