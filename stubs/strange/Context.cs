// Working replacement for StrangeIoC's contexts (StrangeIoC is not served by any registry here).
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace strange.extensions.context.api
{
	public interface IContext
	{
		IContext Start();
		void OnRemove();
		object contextView { get; }
	}
}

namespace strange.extensions.context.impl
{
	using strange.extensions.context.api;

	/// <summary>A context with its own injection and command binders. The first context made holds the
	/// cross-context bindings; every later one (a game started by the app) shares them.</summary>
	public class CrossContext : IContext
	{
		public static CrossContext firstContext;

		readonly InjectionBinder _injectionBinder = new InjectionBinder();
		readonly SignalCommandBinder _commandBinder = new SignalCommandBinder();

		public object contextView { get; private set; }

		public IInjectionBinder injectionBinder { get { return _injectionBinder; } }

		public ICommandBinder commandBinder { get { return _commandBinder; } }

		public CrossContext(object view)
		{
			if (firstContext == null) firstContext = this;
			contextView = view;
			_injectionBinder.crossContextBinder = firstContext == this ? new InjectionBinder() : firstContext._injectionBinder.crossContextBinder;
			_commandBinder.injectionBinder = _injectionBinder;
			_injectionBinder.Bind<IInjectionBinder>().ToValue(_injectionBinder);
			_injectionBinder.Bind<ICommandBinder>().ToValue(_commandBinder);
			_injectionBinder.Bind<IContext>().ToValue(this);
		}

		public virtual IContext Start()
		{
			MapBindings();
			Launch();
			return this;
		}

		protected virtual void MapBindings() { }

		public virtual void Launch() { }

		// as StrangeIoC's contexts: the command binder takes its commands off the signals (the cross-context ones among them)
		public virtual void OnRemove()
		{
			_commandBinder.OnRemove();
			if (firstContext == this) firstContext = null;
		}
	}
}
