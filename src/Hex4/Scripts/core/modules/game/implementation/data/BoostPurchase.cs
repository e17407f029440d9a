/*
 * Mutable record of a boost purchase holding x and y values, a skill and a boost type, all set by
 * callers.
 */
namespace Alsanor.Hex4
{
	public class BoostPurchase : IBoostPurchase
	{
		public BoostPurchase ()
		{
		}

		public int x {
			get;
			set;
		}

		public int y {
			get;
			set;
		}

		public ISkill skill {
			get;
			set;
		}

		public BoostType type {
			get;
			set;
		}
	}
}
