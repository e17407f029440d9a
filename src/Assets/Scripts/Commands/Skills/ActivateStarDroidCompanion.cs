/*
 * Places a bullet star on the chosen cell, marks it activated and records the companion type as
 * StarDroid.
 */
namespace Alsanor.Hex4
{
	public class ActivateStarDroidCompanion : ActivatePlaceSpecialCompanion
	{
		protected override void InitSpecial (Entitas.Entity item, int index) 
		{
			skillType = CompanionTypeId.StarDroid;
			itemFactory.InitBulletStar(item, index);
			item.AddComponent<Activated>(CId.Activated);
		}

	}
}
