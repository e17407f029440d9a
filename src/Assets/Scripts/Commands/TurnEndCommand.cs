/*
 * Drains the command queue by executing turn-end entries until HasNextTE reports none left. After
 * that it counts one move for the objectives.
 */
using UnityEngine;
using Alsanor.Hex4;
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
    public class TurnEndCommand : Command {
        public TurnEndCommand() {
            
        }

        [Inject]
        public ICommandQueue commandQueue {get;set;}
        [Inject]
        public IObjectives objectives {get;set;}

        public override void Execute() {
            while (commandQueue.HasNextTE()) {
                commandQueue.ExecuteNextTE();
            }
            objectives.CountOneMoveClear();
        }
            
    }
}
