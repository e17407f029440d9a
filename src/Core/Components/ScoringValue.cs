/*
 * A component with a scoring amount and an optional amount to reset it to.
 */
namespace Alsanor.Hex4
{
	public class ScoringValue : Hex4Component
	{
		public int amount { get; set; }
		public bool needResetAmount { get; set; }
		public int resetAmount { get; set; }
	}
}
