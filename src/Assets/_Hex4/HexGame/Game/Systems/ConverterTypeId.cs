/*
 * Holds the one-letter option codes that converter covers use and maps each code to a name through
 * ConvterMap. The nine codes match the nine map entries one to one.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	// A converter cover's option in the level (the editor's converter brushes), and its view.
	public static class ConverterTypeId
	{
		public const string Bullet = "a";
		public const string Bomb = "b";
		public const string Rainbow = "c";
		public const string Ranbomb = "d";
		public const string Ice = "e";
		public const string Gem = "f";
		public const string Cannon = "g";
		public const string Question = "h";
		public const string RandomIce = "i";

		/// <summary>
		/// Keyed by the codes above. Indexing with any other code throws KeyNotFoundException, so
		/// unknown codes need TryGetValue or ContainsKey.
		/// </summary>
		public static readonly IDictionary<string, string> ConvterMap = new Dictionary<string, string>
		{
			{ Bullet, "Bullet" },
			{ Bomb, "Bomb" },
			{ Rainbow, "Rainbow" },
			{ Ranbomb, "Ranbomb" },
			{ Ice, "Ice" },
			{ Gem, "Gem" },
			{ Cannon, "Cannon" },
			{ Question, "Question" },
			{ RandomIce, "RandomIce" },
		};
	}
}
