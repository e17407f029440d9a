/*
 * A component that carries one Unity Color for its entity.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ScoreColor : Hex4Component
	{
		public Color color { get; set; }
	}
}
