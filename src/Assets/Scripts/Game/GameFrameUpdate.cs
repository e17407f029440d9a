/*
 * On each game frame, drains the command queue until HasNext is false, then updates the game
 * phases, so phases see the state left by all executed commands.
 */
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class GameFrameUpdate : IGameFrameUpdate
    {
        public GameFrameUpdate()
        {
        }

        public IGamePhases phases { get; set; }

        public ICommandQueue commandQueue { get; set; }

        #region IGameFrameUpdate implementation

        public void OnGameFrameUpdate(float deltaTime)
        {
            while (commandQueue.HasNext())
            {
                commandQueue.ExecuteNext();
            }

            phases.Update();
        }

        #endregion
    }
}
