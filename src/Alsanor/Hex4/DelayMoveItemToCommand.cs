/*
 * Starts an animated move of an item from its current cell to a target index and updates its board
 * slot at once. A Moving record takes the start grid coordinates plus the injected duration and
 * delay. If the item is already moving, the record goes into a MovingQueue instead, so the moves
 * run one after another.
 */
using Entitas;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Alsanor.Hex4;


namespace Alsanor.Hex4 {
	public class DelayMoveItemTo : Command
	{
		[Inject]
		public Entity item { get; set; }

		[Inject]
		public int targetIndex { get; set; }

		[Inject]
		public IMoveTime moveTime { get; set; }

		[Inject]
		public bool shouldBounce { get; set; }

		[Inject]
		public IBoard board { get; set; }

		public override void Execute() 
		{
			var boardPosition = item.GetComponent<BoardPosition>( CId.BoardPosition );

			var moving = new Moving();
			moving.targetIndex = targetIndex;
			moving.startX = board.GetGridX(boardPosition.index);
			moving.startY = board.GetGridY(boardPosition.index);
			moving.duration = moveTime.duration;
			moving.delay = moveTime.delay;

			if (item.HasComponent(CId.Moving)) {
				var queue = item.EnsureComponent<MovingQueue>(CId.MovingQueue);
				queue.queue.Enqueue(moving);
			} else {
				item.AddComponent(CId.Moving, moving);
			}

			if ( shouldBounce ) {
				item.EnsureComponent( CId.Bounce );
			}

			item.EnsureComponent<ScreenPosition>( CId.ScreenPosition );
			item.EnsureComponent( CId.UpdateScreenPosition );

			// A target out of range still animates but leaves the board untouched. Because the
			// index changes here, a second move queued right after starts from this target.
			if ( targetIndex >= 0 && targetIndex < board.count ) {
				boardPosition.index = targetIndex;
				board.SetItemAt( boardPosition.layerId, item, targetIndex );
			}
		}
	}
}
