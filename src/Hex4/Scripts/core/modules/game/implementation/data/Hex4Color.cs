/*
 * Named RGB colors for the game, kept as static readonly fields because Unity's Color is a struct
 * and a C# const cannot hold one. The three-argument constructor leaves each color's alpha at 1.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public static class Hex4Color
	{
		public static readonly Color LIGHT_BLUE = new Color(0.35f, 0.8f, 1f);
		public static readonly Color PINK = new Color(1f, 0.45f, 0.75f);
		public static readonly Color YELLOW = new Color(1f, 0.85f, 0.1f);
		public static readonly Color RED = new Color(0.95f, 0.2f, 0.15f);
		public static readonly Color BLUE = new Color(0.15f, 0.35f, 0.95f);
		public static readonly Color GREEN = new Color(0.3f, 0.85f, 0.25f);
		public static readonly Color ORANGE = new Color(1f, 0.55f, 0.1f);
		public static readonly Color PURPLE = new Color(0.6f, 0.3f, 0.85f);
		public static readonly Color WHITE = new Color(1f, 1f, 1f);
	}
}
