/*
 * A component with a direction and a flag for whether the entity is rotating.
 */
namespace Alsanor.Hex4
{
	public class Rotating : Hex4Component
	{
		public int direction;
		public bool isRotating { get; set; }
	}
}
