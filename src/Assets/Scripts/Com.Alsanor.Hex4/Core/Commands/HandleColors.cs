/*
 * Base command that gathers the positions of one colour and passes each to HandleColor in a
 * subclass. It fills a colour-to-positions map through FindSolvableColorsSignal and returns with
 * colorIndices empty if the map has none. If the requested colour is absent, it picks a random
 * colour that is present and writes it back into colorId.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{

	public abstract class HandleColors : Command
	{
		[Inject]
		public ReturnValue<ColorId> colorId{get;set;}
		
		[Inject]
		public List<int> colorIndices{get;set;}
		
		[Inject]
		public IBoard board {get;set;}

		[Inject]
		public FindSolvableColorsSignal findSolvableColors {get;set;}
		
		public override void Execute()
		{
			colorIndices.Clear();
			Dictionary<ColorId, IList<int>> map = new Dictionary<ColorId, IList<int>>();
			findSolvableColors.Dispatch(map, false);
			if (map.Count == 0)
			{
				return;
			}

			//if there's no gems of desired color, choose another randomly
			if (!map.ContainsKey(colorId.value))
			{
				colorId.value = map.RandomKey();
			}
			
			IList<int> indices = map[colorId.value];
			colorIndices.AddRange(indices);
			foreach (int index in colorIndices)
			{
				HandleColor(index);
			}
		}
		
		protected abstract void HandleColor(int index);
	}
}
