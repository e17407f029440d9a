/*
 * A component with a buff number and whether that buff comes from a skill.
 */
namespace Alsanor.Hex4
{
	public class BuffArg : Hex4Component
	{
		public int buff { get; set; }
		public bool isSkill { get; set; }
	}
}
