/*
 * The two kinds of projectile: Hand and Rocket.
 */
namespace Alsanor.Hex4
{
	public enum ProjectileType
	{
		Hand,
		Rocket
	}
}
