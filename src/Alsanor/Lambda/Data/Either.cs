using System;

namespace Alsanor.Lambda.Data
{
	/// <summary>Holds either a left value or a right value.</summary>
	public sealed class Either<TLeft, TRight>
	{
		private readonly bool _isLeft;
		private readonly TLeft _left;
		private readonly TRight _right;

		private Either(bool isLeft, TLeft left, TRight right)
		{
			_isLeft = isLeft;
			_left = left;
			_right = right;
		}

		public static Either<TLeft, TRight> Left(TLeft value)
		{
			return new Either<TLeft, TRight>(true, value, default(TRight));
		}

		public static Either<TLeft, TRight> Right(TRight value)
		{
			return new Either<TLeft, TRight>(false, default(TLeft), value);
		}

		/// <summary>Applies the function for the side that is held.</summary>
		public T From<T>(Func<TLeft, T> left, Func<TRight, T> right)
		{
			return _isLeft ? left(_left) : right(_right);
		}
	}
}
