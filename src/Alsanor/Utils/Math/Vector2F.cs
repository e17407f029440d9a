namespace Alsanor.Utils.Math
{
	/// <summary>A point or offset of two floats (tutorial hand positions on the board).</summary>
	public struct Vector2F
	{
		public float x;
		public float y;

		public static Vector2F operator +(Vector2F a, Vector2F b)
		{
			return new Vector2F { x = a.x + b.x, y = a.y + b.y };
		}

		public static Vector2F operator -(Vector2F a, Vector2F b)
		{
			return new Vector2F { x = a.x - b.x, y = a.y - b.y };
		}

		public static Vector2F operator *(Vector2F a, float d)
		{
			return new Vector2F { x = a.x * d, y = a.y * d };
		}
	}
}
