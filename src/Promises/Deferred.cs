using System;

namespace Promises
{
	/// <summary>The maker of a promise: hands out the promise and settles it once.</summary>
	public class Deferred<T>
	{
		private readonly Promise<T> _promise = new Promise<T>();

		public Promise<T> promise
		{
			get { return _promise; }
		}

		public void Fulfill(T value)
		{
			_promise.Settle(value, null);
		}

		public void Reject(Exception error)
		{
			_promise.Settle(default(T), error ?? new Exception("rejected"));
		}
	}
}
