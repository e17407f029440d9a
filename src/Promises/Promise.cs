using System;
using System.Collections.Generic;

namespace Promises
{
	/// <summary>A value that comes later: fulfilled with a value or failed with an error, once. Its
	/// callbacks run on the main thread (see QueueOnMainThread); its Deferred settles it.</summary>
	public class Promise<T>
	{
		public delegate void Fulfilled(T value);

		public delegate void Failed(Exception error);

		private readonly object _lock = new object();
		private readonly List<Action> _waiting = new List<Action>();
		private bool _settled;
		private T _value;
		private Exception _error;

		/// <summary>Runs onFulfilled or onFailed on the main thread once the promise is settled (at once
		/// queued when it already is), then always, when given.</summary>
		public void QueueOnMainThread(Fulfilled onFulfilled, Failed onFailed, Action always = null)
		{
			Action dispatch = delegate
			{
				MainThreadDispatcher.Dispatch(delegate
				{
					if (_error == null)
					{
						if (onFulfilled != null)
						{
							onFulfilled(_value);
						}
					}
					else if (onFailed != null)
					{
						onFailed(_error);
					}
					if (always != null)
					{
						always();
					}
				});
			};

			lock (_lock)
			{
				if (!_settled)
				{
					_waiting.Add(dispatch);
					return;
				}
			}
			dispatch();
		}

		internal void Settle(T value, Exception error)
		{
			List<Action> waiting;
			lock (_lock)
			{
				if (_settled)
				{
					throw new InvalidOperationException("The promise is already settled");
				}
				_settled = true;
				_value = value;
				_error = error;
				waiting = new List<Action>(_waiting);
				_waiting.Clear();
			}
			foreach (Action dispatch in waiting)
			{
				dispatch();
			}
		}
	}
}
