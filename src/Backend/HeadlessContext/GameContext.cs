namespace Alsanor.Hex4
{
	// the game as the player sees it: the headless game's init commands, then the boosts the player can use
	public class GameContext : HeadlessGameContext
	{
		public GameContext (IContextView view) : base (view)
		{}

		protected override void BindSyncInitCommands()
		{
			BindSyncInitContextSignal ()
				.To<InitBoostInfo>();
		}
	}
}
