/*
 * The boost a purchase is for, by type and skill, plus an x, y position.
 */
namespace Alsanor.Hex4
{
	public interface IBoostPurchase
	{
		int x { get; set; }
		int y { get; set; }
		ISkill skill { get; set; }
		BoostType type { get; set; }
	}
}
