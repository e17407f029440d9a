using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	// Orders a frame animation's sprites by name: the numbered layers first, by number, then the others
	// (the shadows) by name.
	public class LayerCompare : IComparer<UISprite>
	{
		public int Compare(UISprite x, UISprite y)
		{
			int a, b;
			bool aIsNumber = int.TryParse(x.name.Trim(), out a);
			bool bIsNumber = int.TryParse(y.name.Trim(), out b);
			if (aIsNumber && bIsNumber)
			{
				return a.CompareTo(b);
			}
			if (aIsNumber != bIsNumber)
			{
				return aIsNumber ? -1 : 1;
			}
			return string.CompareOrdinal(x.name, y.name);
		}
	}
}
