namespace Alsanor.Hex4
{
    // Items a boss attack throws onto the board: how many, of which type, on which layer, with which hitpoints.
    public class AmmoData
    {
        /// <summary>
        /// Each of the amount items gets the same type, layer and hitpoints.
        /// </summary>
        public int amount;
        public int hitpoints;
        public string type;
        public LayerId layer;
    }
}
