using System;

namespace Alsanor.Lambda.Control.Monad
{
	/// <summary>A value that may be missing.</summary>
	public sealed class Maybe<T>
	{
		private static readonly Maybe<T> _nothing = new Maybe<T>(false, default(T));

		private readonly bool _hasValue;
		private readonly T _value;

		private Maybe(bool hasValue, T value)
		{
			_hasValue = hasValue;
			_value = value;
		}

		public static Maybe<T> Just(T value)
		{
			return new Maybe<T>(true, value);
		}

		public static Maybe<T> Nothing()
		{
			return _nothing;
		}

		/// <summary>Applies just to the value, or calls nothing when there is none.</summary>
		public TResult From<TResult>(Func<T, TResult> just, Func<TResult> nothing)
		{
			return _hasValue ? just(_value) : nothing();
		}
	}
}
