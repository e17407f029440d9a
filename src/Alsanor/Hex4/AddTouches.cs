/*
 * Walks the board row by row, and column by column within each row. For every cell it dispatches a
 * touch-collider request with the cell's screen position and a running index that starts at zero.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class AddTouchesSignal : Signal
	{
		public AddTouchesSignal() : base() {	}
	}

	public class AddTouches : Command
	{
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public AddTouchColliderSignal addTouch { get; set; }

		public override void Execute()
		{
            int index = 0;
			for (int yIndex = 0; yIndex < board.height; yIndex++)
				for (int xIndex = 0; xIndex < board.width; xIndex++)
				{
					float screenX = board.GetScreenX(xIndex);
					float screenY = board.GetScreenY(yIndex, xIndex);
					
					addTouch.Dispatch(screenX, screenY, index);
                    index ++;
				}
		}
	}
}
