/*
 * Starts a new color sweep: it stores a color order led by the sweep's start color and resets
 * cascadeCount, so SweepNextColor plays the Match sound first.
 */
using System;
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4
{
	public class StartNextSweep : Command
	{
		[Inject]
		public IColorSweeps colorSweeps{ get; set; }
		[Inject]
		public ILevel level{ get; set; }
		[Inject]
		public IColors colors { get; set; }

		public override void Execute()
		{
			var startColor = colorSweeps.GetNextStartColor ();
			var colors = GetColorOrder (startColor);
			colorSweeps.SetColors (colors);
			colorSweeps.cascadeCount = 0;
		}

		/// <summary>
		/// The start color comes first unless it is None, followed by the GetColorIds entries not
		/// yet present. For example, start Color2 with Color0, Color1, Color2 gives Color2, Color0,
		/// Color1.
		/// </summary>
		System.Collections.Generic.List<ColorId> GetColorOrder(ColorId startColor)
		{
			var order = new System.Collections.Generic.List<ColorId> ();
			if (startColor != ColorId.None) {
				order.Add (startColor);
			}
			var cids = colors.GetColorIds (ColorId.Color0);
            foreach (var cid in cids) {
				if (order.Contains (cid)) {
					continue;
				}
				order.Add (cid);
			}
			return order;
		}
		
	}
}
