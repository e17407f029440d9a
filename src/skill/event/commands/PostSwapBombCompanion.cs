/*
 * After each swap, counts down every Items entity with DelayMovesShooting; at zero it drops that
 * component and adds Triggered plus the interaction components ReplaceSkillBombCompanion_RS
 * removed, so a bomb placed with deltaMoves 3 is restored on the third swap.
 */
using Entitas;

namespace Alsanor.Hex4
{
	class PostSwapBombCompanion : PostSwapCompanion
	{

		public PostSwapBombCompanion()
		{
		}

		public override void Execute()
		{
			base.Execute();
			foreach (var bombItem in board.FindItemsWithComponent(LayerId.Items, CId.DelayMovesShooting))
			{
				if (bombItem != null)
				{
					var delayShooting = bombItem.GetComponent<DelayMovesShooting>(CId.DelayMovesShooting);
					if (delayShooting.deltaMoves > 0)
					{
						delayShooting.deltaMoves -= 1;
					}

					// An entry already at zero also triggers here.
					if (delayShooting.deltaMoves == 0)
					{
						bombItem.RemoveComponent(CId.DelayMovesShooting);
						bombItem.AddComponent(CId.Triggered);
						bombItem.AddComponent(CId.Swappable);
						bombItem.AddComponent(CId.AlwaysSwappable);
						bombItem.AddComponent(CId.Eatable);
						bombItem.AddComponent(CId.Activatable);
						bombItem.AddComponent(CId.AutoMerging);
						bombItem.AddComponent(CId.BulletShooting);
						bombItem.AddComponent(CId.Dissolvable);
						bombItem.AddComponent(CId.ActivateOnceOnHit);
						bombItem.AddComponent(CId.ToActivateOnceOnHit);
						bombItem.AddComponent(CId.DissolveAfterActivation);
					}
				}
			}
		}
	}
}
