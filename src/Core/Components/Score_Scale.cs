/*
 * A component that holds one float scale value.
 */
namespace Alsanor.Hex4
{
	public class Score_Scale : Hex4Component
	{
		public float scale { get; set; }
	}
}
