/*
 * When a tutorial gem swap happens, every tutorial overlay entity is set to fade to zero opacity
 * over 0.3 seconds. Each one is also given an UpdateOpacity component.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class TutorialGemSwapHappend : Command
	{
		[Inject]
		public IBoard board { get; set; }

		public override void Execute()
		{
			TweenCoverOpacity();
		}

		private void TweenCoverOpacity()
		{
			for(int i = 0; i < board.count; i++)
			{
				Entity gem = board.GetItemAt(LayerId.Tutorial, i)as Entity;

				if (gem != null)
				{
					Opacity opacity = gem.EnsureComponent<Opacity>(CId.Opacity);
					opacity.alpha = 0f;
					opacity.tweenTime = 0.3f;
					gem.EnsureComponent(CId.UpdateOpacity);
				}
			}
		}
	}
}
