namespace Alsanor.Hex4
{
	public class AppContext : Hex4Context
	{
		public AppContext(IContextView view) : base(view)
		{}

		protected override void MapBindings()
		{
		}

		protected override void BindAsyncInitCommands()
		{
			BindAsyncInitContextSignal();
		}

		protected override void BindSyncInitCommands()
		{
			BindSyncInitContextSignal();
		}
	}
}
