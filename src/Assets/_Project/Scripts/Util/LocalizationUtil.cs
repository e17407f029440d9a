/*
 * Maps an item type to the localization key for its objective text. The three drop types map to
 * coins, the listed bomb, bullet and rainbow types to collect, Boss to boss, and anything else to
 * clear.
 */
namespace Alsanor.Hex4
{
	public static class LocalizationUtil
	{
		
		public static string GetObjectiveTextKey(ItemTypeId key)
		{
			switch (key)
			{
				case ItemTypeId.Drop1:
				case ItemTypeId.Drop2:
				case ItemTypeId.Drop3:
					return "objective_coins";
					
				case ItemTypeId.Bomb:
				case ItemTypeId.Bullet:
				case ItemTypeId.BulletBomb:
				case ItemTypeId.BulletStar:
				case ItemTypeId.DoubleBomb:
				case ItemTypeId.DoubleRainbow:
				case ItemTypeId.RainBomb:
				case ItemTypeId.Rainbow:
				case ItemTypeId.RainBullet:
					return "objective_collect";
					
				case ItemTypeId.Boss:
					return "objective_boss";
					
				default:
					return "objective_clear";
			}
		}
	}
}
