using Entitas;

namespace Alsanor.Hex4
{
	// the last hurrah sets off the special items left on the board
	public static class LastHurrahHelper
	{
		static readonly int[] SHOOTING = { CId.BombShooting, CId.BulletShooting, CId.StarShooting, CId.CrossShooting };

		// activates every special item that is not yet activated; false when there was none
		public static bool ActivateItems(IBoard board, ISettings settings)
		{
			bool activated = false;
			foreach (int cid in SHOOTING)
			{
				foreach (Entity item in board.FindItemsWithComponent(LayerId.Items, cid))
				{
					if (!item.HasComponent(CId.Activated))
					{
						item.AddComponent<Activated>(CId.Activated);
						activated = true;
					}
				}
			}
			return activated;
		}
	}
}
