/*
 * Runs one step of a color sweep. It finds the solvable board positions of the next sweep color,
 * hits them and their neighbours, shows the bolt effect and plays a sound that rises with
 * cascadeCount. Once no color is left, it hits the sweep origin's cell instead and clears origin.
 */
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class SweepNextColor : Command
	{
		[Inject]
		public IColorSweeps sweeps { get; set;}
		[Inject]
		public SolveColorsSignal solveColors{ get; set; }
		[Inject]
		public ILevel level{ get; set; }
		[Inject]
		public IAudioService audioService{ get; set; }
		[Inject]
		public EnterHandleItemsSignal enterHandleItems{ get; set; }
		[Inject]
		public HitAllLayersSignal hitAllLayers{ get; set; }
		[Inject]
		public HitNeighborsSignal hitNeighbors{ get; set; }
		[Inject]
		public ShowLightningBoltEffectSignal showLightningBoltEffectSignal{ get; set; }
		[Inject]
		public FindSolvableColorsSignal findSolvableColors{ get; set; }
		ColorId currentColor;
		public override void Execute()
		{
			var indices = GetNextAvailableColor ();
			// A null result means colorCount reached zero, so the origin's own cell is hit and
			// origin is cleared.
			if (indices == null) {
				var index = sweeps.origin.GetComponent<BoardPosition> (CId.BoardPosition).index;
				hitAllLayers.Dispatch (index, false);
				sweeps.origin = null;
				return;
			}

			foreach (var index in indices) {
				hitAllLayers.Dispatch (index, false);
			}

			hitNeighbors.Dispatch (indices, false);

			enterHandleItems.Dispatch ();
            showLightningBoltEffectSignal.Dispatch(ItemEventId.Burst, sweeps.origin, indices, currentColor);

            // A cascadeCount of 0 plays Match, 1 to 3 play the matching cascade sound, and 4 or
            // more play Cascade4. For example, the third step of a sweep reads 2, plays Cascade2
            // and leaves 3.
            switch (sweeps.cascadeCount) {
			case 0:
				audioService.Play (AudioId.Match, true);
				break;
			case 1:
				audioService.Play (AudioId.Cascade1, true);
				break;
			case 2:
				audioService.Play (AudioId.Cascade2, true);
				break;
			case 3:
				audioService.Play (AudioId.Cascade3, true);
				break;
			default:
				audioService.Play (AudioId.Cascade4, true);
				break;
			}

			sweeps.cascadeCount += 1;
		}

		/// <summary>
		/// Takes sweep colors one at a time and has findSolvableColors fill a map from color to
		/// indices. A color missing from the map is skipped by recursing to the next color.
		/// </summary>
		System.Collections.Generic.List<int> GetNextAvailableColor()
		{
			System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int> ();
			if (sweeps.colorCount == 0) {
				return null;
			}
            
			currentColor = sweeps.GetNextSweepColor ();
            System.Collections.Generic.Dictionary<ColorId, System.Collections.Generic.IList<int>> availableColors = new System.Collections.Generic.Dictionary<ColorId, System.Collections.Generic.IList<int>>();
            findSolvableColors.Dispatch(availableColors, false);
            if(!availableColors.ContainsKey(currentColor)) {
                return GetNextAvailableColor();
            }
			result.AddRange(availableColors[currentColor]);
			return result;
		}

	}
}
