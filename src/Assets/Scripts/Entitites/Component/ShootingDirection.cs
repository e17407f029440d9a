/*
 * Component storing an integer direction, which RevertSwapping resets to zero.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ShootingDirection: Hex4Component
	{

		public int direction { get; set; }
		
	}
}
