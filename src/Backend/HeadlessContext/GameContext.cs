namespace Alsanor.Hex4
{
	public class GameContext : Hex4Context
	{
		public GameContext (IContextView view) : base (view)
		{}

		protected override void BindAsyncInitCommands()
		{
			BindAsyncInitContextSignal ()
				.To<BindGameModels>()
				.To<BindGameCommands>()
				.To<BindCrossContextToGame>()
				.To<BindGameSignals>()
				.To<BindGameMediators>()
				.To<InitRound>()
				.To<InitCompanion>()
				.To<InitGamePhases>()
				.To<InitBoard>()
				.To<InitNeighborMap>()
				.To<InitAllBoardItems>()
				.To<InitRandomColors>()
				.To<InitConnections>()
				.To<InitBoostInfo>()
				.To<InitGame>();
		}

		protected override void BindSyncInitCommands()
		{
			BindSyncInitContextSignal ();
		}
	}
}
