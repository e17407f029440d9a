/*
 * A candidate swap with the combos it would yield and an always-swappable flag; it starts with an
 * empty list and a fresh Move.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class PossibleMove
    {
        public PossibleMove()
        {
            resultingCombos = new List<Combo>();
            move = new Move();
        }
      
        public bool isAlwaysSwappable { get; set; }
        public Move move { get; set; }
        public IList<Combo> resultingCombos { get; set; }
    }
}
