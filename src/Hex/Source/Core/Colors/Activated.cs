/*
 * Component naming the partner cell and its color; these stay -1 and ColorId.None until
 * CheckSwapping fills them.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class Activated : Hex4Component
	{
		public Activated()
		{
			fromIndex = -1;
			color = ColorId.None;
		}

		public int fromIndex { get; set; }
		public ColorId color { get; set; }
	}
}
