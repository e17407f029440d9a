/*
 * Binds a fixed set of game signals to pooled commands in this context and records each signal
 * instance in the shared ICrossContextSignalCache, so code holding that cache can reach these game
 * commands through the same signal objects.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class BindCrossContextToGame : Command
	{
		#region implemented abstract members of Command

		/// <summary>
		/// ICrossContextSignalCache must already be bound when this runs; BindGameModels binds it
		/// as a singleton and is listed ahead of this command in HeadlessGameContext.
		/// </summary>
		[Inject]
		public ICrossContextSignalCache crossContextSignalCache { get; set; }
		
		public override void Execute ()
		{
			BindCommand<StartGameSignal,StartGame> ();
			BindCommand<ResumeGameSignal,ResumeGame> ();
			BindCommand<ResumeGameSafelySignal,ResumeGameSafely>();
			BindCommand<CancelGameSignal,CancelGame> ();
			BindCommand<RemoveGameSignal,RemoveGame> ();
			BindCommand<MissionStageCleanSignal, MissionStageClean>();
			BindCommand<PuzzleMissionDoneSignal, PuzzleMissionDone>();
			BindCommand<PauseGameSignal,PauseGame>();
			BindCommand<AddMovesSignal,AddMoves>();
			BindCommand<ClearFinishedClimbersSignal,ClearFinishedClimbers>();
			// StartLastHurrahSignal runs the same command that LastHurrahHandleItemPlacingSignal
			// runs in BindGameCommands.
			BindCommand<StartLastHurrahSignal,LastHurrahHandleItemPlacing>();
			BindCommand<CalculateObjectiveHitpointsSignal,CalculateObjectiveHitpoints>();
			BindCommand<ActivateEditorInputSignal,ActivateEditorInput>();
		}
		#endregion

        /// <summary>
        /// For each pair, binds TSignal to TCommand as pooled and weak, then fetches the TSignal
        /// instance from the injection binder and adds it to the cache's signal collection.
        /// </summary>
        private void BindCommand<TSignal,TCommand>() where TCommand:strange.extensions.command.impl.Command where TSignal:BaseSignal
		{
			commandBinder.Bind<TSignal>().To<TCommand>().Pooled().Weak();
			var signal = (BaseSignal)injectionBinder.GetInstance<TSignal> ();
			crossContextSignalCache.signals.Add (signal);
		}
    }
}
