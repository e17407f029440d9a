/*
 * Handles entities marked Converted by reading their ConverterType component. The conversion
 * itself is carried out by MoveSystem.ProcessConverter once the item reaches the converter
 * position.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ConverterSystem : Hex4System
    {
        [Inject]
        public IItemFactory     itemFactory { get; set; }

        [Inject]
        public IColors          colors      { get; set; }

        [Inject]
        public ITimeTicker      timeTicker  { get; set; }

        protected override int[] GetTypeIds()
        {
            return new int[] {CId.Converted};
        }

        protected override void Process(Entity item)
        {
            ConverterType   converter = item.GetComponent<ConverterType>(CId.ConverterType);
        }
    }
}
