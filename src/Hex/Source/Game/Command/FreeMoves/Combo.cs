/*
 * Board indices of a combo plus a center starting at -1; the list constructor copies its argument.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class Combo
    {
        public Combo(IList<int> list)
        {
            center = -1;
			items = new List<int>(list);
        }
        public Combo() { center = -1; items = new List<int>(); }

		public int center { get; set; }
        public IList<int> items { get; private set; }
    }
}
