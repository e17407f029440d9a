/*
 * Gives the climber continue prices, full and discounted, and post-game packages by index.
 */
namespace Alsanor.Hex4
{
	public interface IBoostsConfig : IUpdateable
	{
		int climberContinuePrice { get; }
		int climberDiscountContinuePrice { get; }
		PostGamePackage GetDiscountPackage(int index);
		PostGamePackage GetPackage(int index);
	}
}
