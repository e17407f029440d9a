// Working replacement for StrangeIoC's signals (StrangeIoC is not served by any registry here).
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.api
{
	public interface IBaseSignal
	{
		void Dispatch(object[] args);
		void AddListener(Action<IBaseSignal, object[]> callback);
		void RemoveListener(Action<IBaseSignal, object[]> callback);
		List<Type> GetTypes();
	}
}

namespace strange.extensions.signal.impl
{
	using strange.extensions.signal.api;

	/// <summary>Keeps listeners in the order they were added; each is added once. Typed listeners run first,
	/// then the ones added once, then the base listeners (the command bindings).</summary>
	public class BaseSignal : IBaseSignal
	{
		readonly List<Delegate> _listeners = new List<Delegate>();
		readonly List<Delegate> _onceListeners = new List<Delegate>();
		readonly List<Action<IBaseSignal, object[]>> _baseListeners = new List<Action<IBaseSignal, object[]>>();

		protected void Add(Delegate listener)
		{
			if (listener != null && !_listeners.Contains(listener)) _listeners.Add(listener);
		}

		protected void AddOnceListener(Delegate listener)
		{
			if (listener != null && !_onceListeners.Contains(listener)) _onceListeners.Add(listener);
		}

		protected void Remove(Delegate listener)
		{
			_listeners.Remove(listener);
			_onceListeners.Remove(listener);
		}

		protected void Invoke(params object[] args)
		{
			foreach (var listener in _listeners.ToArray())
				Call(listener, args);
			var once = _onceListeners.ToArray();
			_onceListeners.Clear();
			foreach (var listener in once)
				Call(listener, args);
			foreach (var listener in _baseListeners.ToArray())
				listener(this, args);
		}

		static void Call(Delegate listener, object[] args)
		{
			try
			{
				listener.DynamicInvoke(args);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>
		/// Unlike StrangeIoC, whose BaseSignal.Dispatch(object[]) calls only the base listeners,
		/// this stub also runs every typed and once listener through Invoke, passing the array to
		/// each by DynamicInvoke. If the array's length or element types do not fit a typed
		/// listener's parameters, DynamicInvoke throws before that listener runs, and Call does not
		/// unwrap that exception.
		/// </summary>
		public virtual void Dispatch(object[] args) { Invoke(args ?? new object[0]); }

		public void AddListener(Action<IBaseSignal, object[]> callback)
		{
			if (!_baseListeners.Contains(callback)) _baseListeners.Add(callback);
		}

		public void RemoveListener(Action<IBaseSignal, object[]> callback) { _baseListeners.Remove(callback); }

		public virtual List<Type> GetTypes() { return new List<Type>(); }
	}

	public class Signal : BaseSignal
	{
		public void AddListener(Action callback) { Add(callback); }
		public void AddOnce(Action callback) { AddOnceListener(callback); }
		public void RemoveListener(Action callback) { Remove(callback); }
		public void Dispatch() { Invoke(); }
	}

	public class Signal<T> : BaseSignal
	{
		public void AddListener(Action<T> callback) { Add(callback); }
		public void AddOnce(Action<T> callback) { AddOnceListener(callback); }
		public void RemoveListener(Action<T> callback) { Remove(callback); }
		public void Dispatch(T type1) { Invoke(type1); }
		public override List<Type> GetTypes() { return new List<Type> { typeof(T) }; }
	}

	public class Signal<T, U> : BaseSignal
	{
		public void AddListener(Action<T, U> callback) { Add(callback); }
		public void AddOnce(Action<T, U> callback) { AddOnceListener(callback); }
		public void RemoveListener(Action<T, U> callback) { Remove(callback); }
		public void Dispatch(T type1, U type2) { Invoke(type1, type2); }
		public override List<Type> GetTypes() { return new List<Type> { typeof(T), typeof(U) }; }
	}

	public class Signal<T, U, V> : BaseSignal
	{
		public void AddListener(Action<T, U, V> callback) { Add(callback); }
		public void AddOnce(Action<T, U, V> callback) { AddOnceListener(callback); }
		public void RemoveListener(Action<T, U, V> callback) { Remove(callback); }
		public void Dispatch(T type1, U type2, V type3) { Invoke(type1, type2, type3); }
		public override List<Type> GetTypes() { return new List<Type> { typeof(T), typeof(U), typeof(V) }; }
	}

	public class Signal<T, U, V, W> : BaseSignal
	{
		public void AddListener(Action<T, U, V, W> callback) { Add(callback); }
		public void AddOnce(Action<T, U, V, W> callback) { AddOnceListener(callback); }
		public void RemoveListener(Action<T, U, V, W> callback) { Remove(callback); }
		public void Dispatch(T type1, U type2, V type3, W type4) { Invoke(type1, type2, type3, type4); }
		public override List<Type> GetTypes() { return new List<Type> { typeof(T), typeof(U), typeof(V), typeof(W) }; }
	}
}
