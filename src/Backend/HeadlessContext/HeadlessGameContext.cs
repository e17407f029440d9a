/*
 * Game context that runs without a scene: its async init binds models, commands, cross-context
 * signals, signals and mediators, then initialises the round, companion, phases, board and its
 * items, colours, connections and the game, while its sync init only sets up headless views.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class HeadlessGameContext: Hex4Context, IHeadlessHex4Context
	{
		public HeadlessGameContext (IContextView view) : base (view)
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
				.To<InitGame>();
		}

		protected override void BindSyncInitCommands()
		{
			BindSyncInitContextSignal ()
				.To<InitHeadlessViews>();
		}

		/// <summary>
		/// Explicit implementation that exposes the context's command binder only to code holding
		/// it as IHeadlessHex4Context.
		/// </summary>
		strange.extensions.command.api.ICommandBinder IHeadlessHex4Context.commandBinder {
			get {
				return commandBinder;
			}
		}
	}
}
