/*
 * Command that is injected with the board and a DissolveItemSignal; its Execute body performs no
 * actions.
 */
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4
{
	public class CleanUpScrollingDown : Command
	{
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public DissolveItemSignal dissolveItem { get; set; }

		public override void Execute()
		{
		}
	}
}
