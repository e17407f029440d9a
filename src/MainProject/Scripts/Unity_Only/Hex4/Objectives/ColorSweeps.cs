/*
 * Two queues of colors, both read from the front.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class ColorSweeps : IColorSweeps
	{
		private IList<ColorId> _sweeps = new List<ColorId> ();
		private IList<ColorId> _colors = new List<ColorId> ();

		[PostConstruct]
		public void Reset ()
		{
			this._sweeps.Clear ();
			this._colors.Clear ();
			this.cascadeCount = 0;
			this.origin = null;
		}

		public int sweepCount { get { return this._sweeps.Count; } }

		public int colorCount { get { return _colors.Count; } }

		public int cascadeCount { get; set; }

		public Entity origin { get; set; }

		public void AddSweep (ColorId colorId)
		{
			this._sweeps.Add (colorId);
		}

		public void SetColors (IList<ColorId> colors)
		{
			// Stores the caller's list itself, so each removal and each Reset clear also changes
			// that list.
			this._colors = colors;
		}

		public ColorId GetNextStartColor ()
		{
			// GetNextStartColor takes from the sweeps added by AddSweep, and GetNextSweepColor
			// takes from the colors given to SetColors. Each call removes the first entry, so a
			// list that is read once per sweep must hold an entry for every call.
			ColorId startColor = this._sweeps [0];
			this._sweeps.RemoveAt (0);

			return startColor;
		}

		public ColorId GetNextSweepColor ()
		{
			ColorId sweepColor = this._colors [0];
			this._colors.RemoveAt (0);

			return sweepColor;
		}
	}
}
