/*
 * Clears tiles that ResolveBossDamageSystem marked DeadBoss. Each tile becomes an empty item at
 * its own board index and is written back to the items layer. PreventComponent is then called for
 * DeadBoss on it.
 */
using Entitas;

namespace Alsanor.Hex4
{
	class RemoveDeadBossSystem : Hex4System
	{
		[Inject]
		public IItemFactory factory { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IEntityCache entityCache { get; set; }

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.DeadBoss };
		}
		protected override void Process(Entity item)
		{
            int boardPos = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
			factory.InitEmptyItem(item, boardPos, LayerId.Items);
			board.SetItemAt(LayerId.Items, item, boardPos, false);
			item.PreventComponent(CId.DeadBoss);
		}

	}
}
