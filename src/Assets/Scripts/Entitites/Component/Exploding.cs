/*
 * Component storing radius, amount and whether all layers are destroyed.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class Exploding : Hex4Component
    {
		public int radius { get; set; }
		public int amount { get; set; }
		public bool destroyAllLayers { get; set; }
    }
}
