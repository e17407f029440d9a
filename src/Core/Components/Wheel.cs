/*
 * Tracks which colors a wheel still needs. Init fills the list with colors 0 to colorCount-1,
 * ActivateColor removes a color, and IsComplete turns true once none remain. For example, Init(3)
 * leaves 0, 1 and 2; activating 1 leaves 0 and 2.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class Wheel : Hex4Component
	{
		private readonly List<ColorId> _remainColors = new List<ColorId>();

		public int _colorCount;

		// The wheel needs one hit of each of the first colorCount colors.
		public void Init(int colorCount)
		{
			_colorCount = colorCount;
			_remainColors.Clear();
			for (int i = 0; i < colorCount; i++)
			{
				_remainColors.Add((ColorId)i);
			}
		}

		public bool IsNeededColor(ColorId color)
		{
			return _remainColors.Contains(color);
		}

		/// <summary>
		/// Activating a color that is not needed changes nothing and still returns that color.
		/// </summary>
		public ColorId ActivateColor(ColorId color)
		{
			_remainColors.Remove(color);
			return color;
		}

		public bool IsComplete
		{
			get { return _remainColors.Count == 0; }
		}

		/// <summary>
		/// Returns a copy, so a caller's changes to it never alter the remaining set.
		/// </summary>
		public List<ColorId> GetRemainColors()
		{
			return new List<ColorId>(_remainColors);
		}
	}
}
