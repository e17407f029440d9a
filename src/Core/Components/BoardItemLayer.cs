/*
 * An Entitas component for one layer of a board item: layer id, sprite id, color, culling layer
 * and the useSpreteId flag.
 */
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	public class BoardItemLayer : Hex4Component
	{
		public LayerId id { get; set; }
		public string spriteId { get; set; }
		public Vector4<float> color { get; set; }
		public int cullingLayer { get; set; }
		public bool useSpreteId { get; set; }
	}
}
