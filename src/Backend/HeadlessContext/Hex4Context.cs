using strange.extensions.command.api;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public abstract class Hex4Context : CrossContext, IHex4Context
	{
		class AsyncInitContextSignal : Signal {}

		class SyncInitContextSignal : Signal {}

		public Hex4Context(IContextView view) : base(view)
		{
			injectionBinder.Bind<IContextView>().ToValue(view);
			injectionBinder.Bind<Hex4Context>().ToValue(this);
		}

		// the init commands that run in order as the context starts, each waiting for a retained one before it
		protected abstract void BindAsyncInitCommands();

		// the init commands that run when the context view calls StartSync
		protected abstract void BindSyncInitCommands();

		protected ICommandBinding BindAsyncInitContextSignal()
		{
			return commandBinder.Bind<AsyncInitContextSignal>().InSequence().Once();
		}

		protected ICommandBinding BindSyncInitContextSignal()
		{
			return commandBinder.Bind<SyncInitContextSignal>().InSequence().Once();
		}

		public override void Launch()
		{
			BindAsyncInitCommands();
			BindSyncInitCommands();
			injectionBinder.GetInstance<AsyncInitContextSignal>().Dispatch();
		}

		public void StartSync()
		{
			injectionBinder.GetInstance<SyncInitContextSignal>().Dispatch();
		}
	}
}
