/*
 * Holds the suggested move and the hinted entities. Reset clears only the list.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class Hint : IHint
	{		
		public Hint ()
		{
			hintedItems = new List<Entity> ();
		}

		public PossibleMove suggestedMove { get; set; }
		
		public IList<Entity> hintedItems { get; set; }

		[PostConstruct]
		public void Reset ()
		{
			this.hintedItems.Clear ();
		}
	}
}
