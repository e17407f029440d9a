/*
 * Hits all layers at each color index handled by the base class. After base.Execute, it hits the
 * neighbours of the full colorIndices list in one dispatch.
 */
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using Entitas;

namespace Alsanor.Hex4
{
    public class SolveColors : HandleColors
    {
        [Inject]
        public HitNeighborsSignal hitNeighbors { get; set; }
        [Inject]
        public HitAllLayersSignal hitAllLayers { get; set; }

        public override void Execute()
        {
            base.Execute();
            hitNeighbors.Dispatch(colorIndices, false);
        }

        protected override void HandleColor(int index)
        {
            hitAllLayers.Dispatch(index, false);
        }
    }
}
