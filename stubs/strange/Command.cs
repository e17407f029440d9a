// Working replacement for StrangeIoC's commands and signal command binder (StrangeIoC is not served by any registry here).
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.api;

namespace strange.extensions.command.api
{
	public interface ICommand
	{
		void Execute();
		void Retain();
		void Release();
		void Fail();
	}

	public interface ICommandBinding
	{
		ICommandBinding To<T>();
		ICommandBinding Once();
		ICommandBinding Pooled();
		ICommandBinding InSequence();
		ICommandBinding Weak();
	}

	public interface ICommandBinder
	{
		ICommandBinding Bind<T>();
		ICommandBinding Bind(object key);
		void Unbind(object key);
		void ReactTo(object trigger, object data);
	}
}

namespace strange.extensions.command.impl
{
	using strange.extensions.command.api;

	public class Command : ICommand
	{
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		[Inject]
		public ICommandBinder commandBinder { get; set; }

		public bool retain { get; private set; }

		internal Action<Command, bool> done;

		public virtual void Execute()
		{
			// This stub throws NotImplementedException when Execute is not overridden, whereas
			// StrangeIoC's Command throws its own CommandException.
			throw new NotImplementedException(GetType() + " must override Execute");
		}

		public virtual void Retain() { retain = true; }

		public virtual void Release()
		{
			retain = false;
			Finish(true);
		}

		public virtual void Fail()
		{
			retain = false;
			Finish(false);
		}

		internal void Finish(bool succeeded)
		{
			var callback = done;
			done = null;
			if (callback != null) callback(this, succeeded);
		}
	}

	public class CommandBinding : ICommandBinding
	{
		public readonly Type key;
		public readonly List<Type> commands = new List<Type>();
		public bool once, pooled, sequence, weak;

		public CommandBinding(Type key) { this.key = key; }

		public ICommandBinding To<T>()
		{
			commands.Add(typeof(T));
			return this;
		}

		public ICommandBinding Once() { once = true; return this; }
		public ICommandBinding Pooled() { pooled = true; return this; }
		public ICommandBinding InSequence() { sequence = true; return this; }
		public ICommandBinding Weak() { weak = true; return this; }
	}

	/// <summary>Binds signals to commands. A dispatched signal creates (or takes from the pool) its commands,
	/// injects them with the signal's arguments standing for their types, and executes them in order; in a
	/// sequence a retained command holds the next one back until it is released, and a failed one ends it.</summary>
	public class SignalCommandBinder : ICommandBinder
	{
		readonly Dictionary<Type, CommandBinding> _bindings = new Dictionary<Type, CommandBinding>();
		readonly Dictionary<Type, Stack<Command>> _pools = new Dictionary<Type, Stack<Command>>();

		public InjectionBinder injectionBinder { get; set; }

		public ICommandBinding Bind<T>() { return Bind(typeof(T)); }

		public ICommandBinding Bind(object key)
		{
			var type = KeyOf(key);
			CommandBinding binding;
			if (_bindings.TryGetValue(type, out binding) && !binding.weak) return binding;
			binding = new CommandBinding(type);
			_bindings[type] = binding;
			if (typeof(IBaseSignal).IsAssignableFrom(type))
			{
				if (injectionBinder.GetBinding(type, null) == null) injectionBinder.Bind(type).ToSingleton();
				((IBaseSignal)injectionBinder.GetInstance(type)).AddListener(ReactTo);
			}
			return binding;
		}

		static Type KeyOf(object key) { return key as Type ?? key.GetType(); }

		public void Unbind(object key)
		{
			var type = KeyOf(key);
			_bindings.Remove(type);
			var signal = key as IBaseSignal;
			if (signal == null && typeof(IBaseSignal).IsAssignableFrom(type) && injectionBinder.GetBinding(type, null) != null)
				signal = (IBaseSignal)injectionBinder.GetInstance(type);
			if (signal != null) signal.RemoveListener(ReactTo);
		}

		public void OnRemove()
		{
			foreach (var key in new List<Type>(_bindings.Keys)) Unbind(key);
		}

		public void ReactTo(object trigger, object data)
		{
			CommandBinding binding;
			if (trigger == null || !_bindings.TryGetValue(KeyOf(trigger), out binding)) return;
			if (binding.once) Unbind(trigger);
			var signal = trigger as IBaseSignal;
			var types = signal != null ? signal.GetTypes() : null;
			var values = data as object[];
			if (binding.sequence)
				Next(binding, 0, types, values);
			else
				foreach (var type in binding.commands)
					Run(binding, type, types, values, null);
		}

		void Next(CommandBinding binding, int index, IList<Type> types, object[] values)
		{
			if (index < binding.commands.Count)
				Run(binding, binding.commands[index], types, values, ok => { if (ok) Next(binding, index + 1, types, values); });
		}

		void Run(CommandBinding binding, Type type, IList<Type> types, object[] values, Action<bool> next)
		{
			var command = Take(binding, type);
			injectionBinder.Inject(command, types, values);
			bool finished = false, succeeded = true;
			command.done = (c, ok) =>
			{
				finished = true;
				succeeded = ok;
				if (binding.pooled) Pool(type).Push(c);
				if (next != null && !c.retain) next(ok);
			};
			command.Execute();
			if (!command.retain && !finished) command.Finish(succeeded);
		}

		Command Take(CommandBinding binding, Type type)
		{
			var pool = Pool(type);
			if (binding.pooled && pool.Count > 0) return pool.Pop();
			return (Command)Activator.CreateInstance(type);
		}

		Stack<Command> Pool(Type type)
		{
			Stack<Command> pool;
			if (!_pools.TryGetValue(type, out pool)) _pools[type] = pool = new Stack<Command>();
			return pool;
		}
	}
}
