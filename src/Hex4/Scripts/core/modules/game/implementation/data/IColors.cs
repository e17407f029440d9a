/*
 * Maps each ColorId to a display color, level code and sprite id, maps a code back to its id,
 * lists all colors or those from a start id, and picks random colors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IColors
	{
		IList<ColorId> allColors { get; }
		Color GetColor(ColorId id);
		string GetColorCode(ColorId id);
		ColorId GetColorId(string code);
		string GetSpriteId(ColorId id);
		IList<ColorId> GetColorIds(ColorId startId);
		ColorId GetRandColor();
		ColorId GetRandomColor();
	}
}
