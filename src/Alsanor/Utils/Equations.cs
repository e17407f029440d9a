/*
 * Easing curves that map elapsed time t of duration d to a value going from b at t = 0 to b + c at
 * t = d.
 */
namespace Alsanor.Utils
{
	/// <summary>Robert Penner's easing equations, in the form of EquationDelegate (t, d, b, c).</summary>
	public static class Equations
	{
		public static float Linear(float t, float d, float b, float c)
		{
			return c * t / d + b;
		}

		public static float QuadEaseIn(float t, float d, float b, float c)
		{
			t /= d;
			return c * t * t + b;
		}

		public static float QuadEaseOut(float t, float d, float b, float c)
		{
			t /= d;
			return -c * t * (t - 2) + b;
		}

		public static float QuadEaseInOut(float t, float d, float b, float c)
		{
			// Halves the duration. For t = 1 and d = 4, t becomes 0.5, which is under 1, so the
			// first branch gives b + c/8.
			t /= d / 2;
			if (t < 1)
			{
				return c / 2 * t * t + b;
			}
			t--;
			return -c / 2 * (t * (t - 2) - 1) + b;
		}

		public static float SineEaseOut(float t, float d, float b, float c)
		{
			return c * (float)System.Math.Sin(t / d * (System.Math.PI / 2)) + b;
		}
	}
}
