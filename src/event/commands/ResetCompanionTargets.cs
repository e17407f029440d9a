using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class ResetCompanionTargets : Command
	{
		[Inject]
		public IBoard board { get; set; }

		public ResetCompanionTargets()
		{
		}

		/// <summary>
		/// Undoes the target marking. Every tutorial overlay with Opacity fades to zero over a
		/// tween time of 0.2 and stops blocking input.
		/// </summary>
		public override void Execute()
		{
			for(int i = 0; i < board.count; i++)
			{
				var tutorial = board.GetItemAt(LayerId.Tutorial, i);
				if(tutorial.HasComponent(CId.Opacity))
				{
					// Set alpha to zero in order to get correct opacity values for faded targets.
					var opacity = tutorial.GetComponent<Opacity>(CId.Opacity);
					opacity.tweenTime = 0.2f;
					opacity.alpha = 0;
					tutorial.EnsureComponent(CId.UpdateOpacity);
					tutorial.PreventComponent(CId.InputBlocking);
				}
			}
		}
	}
}
