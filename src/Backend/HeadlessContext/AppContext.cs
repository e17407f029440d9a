/*
 * Binds the async init signal to eight commands, with binding steps for models, signals, commands,
 * mediators and services listed before InitUser, RefreshFromConfig and InitApp. The sync init
 * signal gets no commands.
 */
namespace Alsanor.Hex4
{
	public class AppContext : Hex4Context
	{
		public AppContext (IContextView view) : base (view)
		{}

		protected override void BindAsyncInitCommands()
		{
			BindAsyncInitContextSignal ()
				.To<BindAppModels>()
				.To<BindAppSignals>()
				.To<BindAppCommands>()
				.To<BindAppMediators>()
				.To<BindServices>()
				.To<InitUser>()
				.To<RefreshFromConfig>()
				.To<InitApp>();
		}

		protected override void BindSyncInitCommands()
		{
			BindSyncInitContextSignal ();
		}
	}
}
