/*
 * Builds a new stack of four entities for the injected board index, one each for the field, item,
 * cover and tutorial layers, and places each one with SetItemAt, passing false as its last
 * argument. It then dispatches InitBoardItemStackSignal with the index, the layer-to-entity map
 * and an animate-in flag, which is true unless the board reports the cell as invisible.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class AddNewItemStack : Command
    {
        [Inject]
        public int index { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IEntityCache repo { get; set; }

        [Inject]
        public InitBoardItemStackSignal initBoardItemStack { get; set; }

        public override void Execute()
        {
            var stack = new Dictionary<LayerId, Entity>();
            AddToBoard(stack, LayerId.Fields);
            AddToBoard(stack, LayerId.Items);
            AddToBoard(stack, LayerId.Covers);
            AddToBoard(stack, LayerId.Tutorial);

            var animateIn = !board.IsInvisible(index);
            initBoardItemStack.Dispatch(index, stack, animateIn);
        }

        private void AddToBoard(IDictionary<LayerId, Entity> map, LayerId layer)
        {
            var item = repo.CreateEntity();
            map[layer] = item;
            board.SetItemAt(layer, item, index, false);
        }
    }
}
