/*
 * Binds signals that get no command binding here as injection singletons, so whoever dispatches
 * one and whoever listens to it hold the same instance.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class BindGameSignals : Command
	{
		public BindGameSignals ()
		{}

		#region Command implementation
		public override void Execute ()
		{
			BindSignal<EmptySignal> ();


			//region UI commands
			BindSignal<AddViewComponentSignal> ();
			BindSignal<AddTouchColliderSignal> ();
			BindSignal<ShowTutorialStepSignal> ();
			BindSignal<HideTutorialSignal> ();
			BindSignal<ShowCompanionCharacterSignal> ();
			BindSignal<SetCompanionCharacterStateSignal> ();
			BindSignal<ShowBoostsBarSignal> ();
			BindSignal<LockBoardTapAndDrag> ();
			BindSignal<InitGameViews>();
		}

		#endregion

		/// <summary>
		/// Returns the binding so more options could be chained; Execute ignores the result.
		/// </summary>
		private strange.extensions.injector.api.IInjectionBinding BindSignal<T>(){
			return injectionBinder.Bind<T>().ToSingleton ();
		}
	}
}
